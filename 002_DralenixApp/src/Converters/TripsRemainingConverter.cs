/*
 * Turns a trip count into a label for XAML bindings and can be used inline as a markup extension.
 * Converting back always throws.
 */
using System;
using System.Globalization;
using Dralenix.App.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.App.Converters
{
    [ContentProperty("Text")]
    public class TripsRemainingConverter : IMarkupExtension, IValueConverter
    {
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return new TripsRemainingConverter();
        }

        /// <summary>
        /// Null or any non-int value, including long or a numeric string, gives an empty string. 0
        /// gives "No trips remaining". Any other int, negatives included, gives the count, then
        /// "trip".ToPlural of that count, then "remaining"; for example, 3 becomes "3 " +
        /// "trip".ToPlural(3) + " remaining".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (value is int tripsRemaining)
            {
                if (tripsRemaining == 0)
                {
                    return "No trips remaining";
                }
                return $"{tripsRemaining} {"trip".ToPlural(tripsRemaining)} remaining";
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new InvalidOperationException("Cannot convert back from type 'bool' to type 'object'!");
        }
    }
}
