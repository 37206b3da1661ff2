/*
 * Lets XAML bind a collection of purchased-ticket view models and get back what
 * TicketPurchasedViewModel.Active returns for it. ProvideValue hands out a fresh converter so it
 * can be written inline as a markup extension. Converting back always throws.
 */
using System;
using System.Globalization;
using System.Linq;
using Dralenix.App.ViewModels.Tickets;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.App.Converters
{
    [ContentProperty("Text")]
    public class TicketsActiveConverter : IMarkupExtension, IValueConverter
    {
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return new TicketsActiveConverter();
        }

        /// <summary>
        /// Null gives null. Any other value must be an
        /// ObservableCollection&lt;TicketPurchasedViewModel&gt;, or the cast throws
        /// InvalidCastException. The collection is copied into a List before the call.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            var tickets = ((System.Collections.ObjectModel.ObservableCollection<TicketPurchasedViewModel>)value)?.ToList();
            if (tickets == null)
            {
                return null;
            }
            return TicketPurchasedViewModel.Active(tickets);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new InvalidOperationException("Cannot convert back from type 'bool' to type 'object'!");
        }
    }
}
