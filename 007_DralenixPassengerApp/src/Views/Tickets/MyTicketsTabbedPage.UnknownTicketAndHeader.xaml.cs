/*
 * Builds two list-cell templates for the tickets page: a fixed text cell for tickets of an
 * unrecognised type, and a header cell bound to a Heading property. When Heading equals the
 * localized "purchased just now" text, triggers make the header grid white and its label the
 * primary colour.
 */
using System.Collections.Generic;
using Dralenix.App.Controls;
using Dralenix.App.Resources;
using Dralenix.App.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Tickets
{
    public partial class MyTicketsTabbedPage : CustomTabbedPage
    {
        private static DataTemplate CreateUnknownTicketTemplate()
        {
            // The lambda runs for each cell, giving every cell its own TextCell with the same
            // localized text and no binding.
            return new DataTemplate(() => new TextCell
            {
                Text = AppResources.UnknownTicketType
            });
        }

        private static DataTemplate CreateTicketHeaderTemplate()
        {
            return new DataTemplate(() =>
            {
                var headerGrid = new Grid
                {
                    StyleClass = new List<string> { "ListHeader" }
                };

                // Matches only on an exact string match with Heading; any other heading keeps the
                // ListHeader style.
                var gridTrigger = new DataTrigger(typeof(Grid))
                {
                    Binding = new Binding("Heading"),
                    Value = AppResources.PurchasedJustNow
                };
                gridTrigger.Setters.Add(new Setter
                {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = Color.White
                });
                headerGrid.Triggers.Add(gridTrigger);

                var headerLabel = new Label
                {
                    StyleClass = new List<string> { "ListHeader" }
                };
                headerLabel.SetBinding(Label.TextProperty, new Binding("Heading"));

                var labelTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Heading"),
                    Value = AppResources.PurchasedJustNow
                };
                labelTrigger.Setters.Add(new Setter
                {
                    Property = Label.TextColorProperty,
                    Value = Application.Current.Resources["ColorPrimary"]
                });
                headerLabel.Triggers.Add(labelTrigger);

                headerGrid.Children.Add(headerLabel);

                return new ViewCell
                {
                    View = headerGrid
                };
            });
        }
    }
}
