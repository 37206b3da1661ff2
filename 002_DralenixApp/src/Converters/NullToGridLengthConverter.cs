using System;
using System.Globalization;
using Xamarin.Forms;

namespace Dralenix.App.Converters
{
    /// <summary>
    /// ValueConverter used to determine the <see cref="GridLength"/> of a value
    /// Used as a workaround for the issue at https://github.com/xamarin/Xamarin.Forms/issues/3841
    /// </summary>
    public class NullToGridLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only null collapses the row or column to zero height or width. Any other value,
            // including an empty string or false, lets it size to its content.
            return value == null ? new GridLength(0) : new GridLength(1, GridUnitType.Auto);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
