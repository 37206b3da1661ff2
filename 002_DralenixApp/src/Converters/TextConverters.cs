/*
 * Value converters that turn bound values into display text: upper case, relative times through
 * Humanizer, https-prefixed image addresses and prices in pounds. Each works one way, and
 * ConvertBack always throws. PriceToGBPConverter is also a markup extension, so XAML can create it
 * inline without a resource entry.
 */
using System;
using System.Globalization;
using Humanizer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.App.Converters
{
    public class StringToUpperCaseStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values that are not strings, null included, give null. The binding's culture is
            // used, or the current culture when none is passed.
            return (value as string)?.ToUpper(culture ?? CultureInfo.CurrentCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A date as "2 hours ago", a time span as "2 hours", anything else as its text.
    /// </summary>
    public class HumanizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case DateTime date:
                    // utcDate false tells Humanizer the date is local time, so it is measured
                    // against the local clock.
                    return date.Humanize(utcDate: false);
                case TimeSpan span:
                    return span.Humanize();
                default:
                    // Null stays null, and any other type shows its ToString text.
                    return value?.ToString();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// An image address without a scheme ("//host/x.png" or "host/x.png") gets https.
    /// </summary>
    public class EnsureHttpConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var url = value as string;
            if (string.IsNullOrEmpty(url) || url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return url;
            }
            return "https://" + url.TrimStart('/');
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A price as pounds sterling, e.g. 2.2 as "£2.20".
    /// </summary>
    public class PriceToGBPConverter : IMarkupExtension, IValueConverter
    {
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return new PriceToGBPConverter();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // The invariant culture for both parsing and formatting gives a dot decimal and comma
            // grouping whatever the device locale, so 1234.5 becomes "£1,234.50". A string that is
            // not a number throws.
            return "£" + System.Convert.ToDecimal(value, CultureInfo.InvariantCulture).ToString("N2", CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
