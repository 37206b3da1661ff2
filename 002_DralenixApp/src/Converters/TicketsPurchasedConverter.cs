/*
 * Lets XAML bind a collection of purchased-ticket view models and obtain what
 * TicketPurchasedViewModel.Purchased returns for it. ProvideValue returns a new converter so it
 * can be used inline as a markup extension. ConvertBack always throws.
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
    public class TicketsPurchasedConverter : IMarkupExtension, IValueConverter
    {
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return new TicketsPurchasedConverter();
        }

        /// <summary>
        /// Returns null for null input. Anything other than an
        /// ObservableCollection&lt;TicketPurchasedViewModel&gt; fails the cast with
        /// InvalidCastException. The collection is copied into a List before Purchased is called.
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
            return TicketPurchasedViewModel.Purchased(tickets);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new InvalidOperationException("Cannot convert back from type 'bool' to type 'object'!");
        }
    }
}
