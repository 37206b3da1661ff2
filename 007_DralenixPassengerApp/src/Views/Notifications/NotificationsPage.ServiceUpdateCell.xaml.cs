/*
 * Builds the list-cell template for a service-update notification: a white card with a humanized
 * date at the top right, a row holding a fixed icon, a title and a two-line description, and a
 * horizontal strip of affected services. Calling the template's factory builds a fresh view tree
 * each time. Every binding resolves against the notification item, except the title and
 * description, which resolve against the item's Details.ServiceUpdate. The HumanizeConverter and
 * AffectedServicesTemplate static resources must be findable when a cell is created.
 */
using Dralenix.App.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Notifications {
    public partial class NotificationsPage : ContentPage {

        private DataTemplate CreateServiceUpdateTemplate() {
            // The lambda runs for each cell created, so no control instance is shared between
            // rows.
            return new DataTemplate(() => {
                var container = new StackLayout {
                    BackgroundColor = Color.White,
                    Padding = new Thickness(15),
                    Spacing = 0
                };

                // The -10 bottom margin lets the row below start 10 units higher, so the
                // right-aligned date overlaps the row's top space instead of pushing it down.
                var dateLabel = new Label {
                    Margin = new Thickness(0, 0, 0, -10),
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.End,
                    HorizontalTextAlignment = TextAlignment.End,
                    StyleClass = new List<string> { "Small", "Muted", "NoWrap" }
                };
                dateLabel.SetBinding(Label.TextProperty, new Binding("Date", converter: (IValueConverter)FindStaticResource("HumanizeConverter")));
                container.Children.Add(dateLabel);

                var row = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 15
                };

                var icon = new Image {
                    Source = "ic_service_update_48_colour",
                    WidthRequest = 48,
                    HeightRequest = 48,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start
                };
                row.Children.Add(icon);

                var details = new StackLayout {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 2
                };
                // Title and Description are therefore read from Details.ServiceUpdate, not from
                // the item itself.
                details.SetBinding(BindableObject.BindingContextProperty, new Binding("Details.ServiceUpdate"));

                var titleLabel = new Label {
                    StyleClass = new List<string> { "ListTitle" }
                };
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
                details.Children.Add(titleLabel);

                var descriptionLabel = new Label {
                    StyleClass = new List<string> { "ListText" },
                    MaxLines = 2,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
                details.Children.Add(descriptionLabel);

                row.Children.Add(details);

                // This transparent 75-unit spacer keeps the text column short of the card's right
                // edge.
                row.Children.Add(new BoxView {
                    BackgroundColor = Color.Transparent,
                    WidthRequest = 75
                });

                container.Children.Add(row);

                var affectedServices = new HVScrollGridView {
                    ListOrientation = StackOrientation.Horizontal
                };
                // This binds against the notification item, because only the details stack has its
                // context changed.
                affectedServices.SetBinding(HVScrollGridView.ItemsSourceProperty, new Binding("AffectedServices"));
                affectedServices.ItemTemplate = (DataTemplate)FindStaticResource("AffectedServicesTemplate");
                container.Children.Add(affectedServices);

                return new ViewCell { View = container };
            });
        }

    }
}
