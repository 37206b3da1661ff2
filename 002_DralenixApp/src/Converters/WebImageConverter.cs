/*
 * Maps a bound value to a web image path by passing its string form to ImagePathHelper.WebImage.
 * It can be written inline in XAML as a markup extension.
 */
using System;
using System.Globalization;
using Dralenix.App.Services.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.App.Converters
{
    [ContentProperty("Text")]
    public class WebImageConverter : IMarkupExtension, IValueConverter
    {
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return new WebImageConverter();
        }

        /// <summary>
        /// Null returns an empty string without calling the helper, and ConvertBack is unsupported.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return ImagePathHelper.WebImage(value.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
