/*
 * Builds the notifications page around the view model it is given and defines, in code, a list
 * cell template for service update items. Each cell stacks a relative date, a header row (icon,
 * title and description, fixed spacer) and a horizontal strip of affected services. Converters and
 * item templates come from FindResource, which checks the page's resources before the
 * application's.
 */
using System.Collections.Generic;
using Dralenix.App.Controls;
using Dralenix.App.Services;
using Dralenix.PassengerApp.Interfaces;
using Dralenix.PassengerApp.ViewModels.Notifications;
using Rise.App.Models;
using Rise.App.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Notifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsPage : ContentPage
    {
        public NotificationsPage(NotificationsPageViewModel notificationsPageViewModel)
        {
            // The XAML-defined content is loaded first, so its bindings resolve against the view
            // model once it is assigned as the context.
            InitializeComponent();
            BindingContext = notificationsPageViewModel;
        }

        private DataTemplate CreateServiceUpdateTemplate()
        {
            // The factory runs for each cell created, so each item gets its own views, with
            // bindings resolving against that item.
            return new DataTemplate(() =>
            {
                // The negative bottom margin pulls the header row 10 units up under the
                // right-aligned date.
                var dateLabel = new Label
                {
                    Margin = new Thickness(0, 0, 0, -10),
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.End,
                    HorizontalTextAlignment = TextAlignment.End,
                    StyleClass = new List<string> { "Small", "Muted", "NoWrap" }
                };
                // If "HumanizeConverter" is in neither dictionary, the application indexer lookup
                // in FindResource fails before the cell is built.
                dateLabel.SetBinding(Label.TextProperty,
                    new Binding("Date", converter: (IValueConverter)FindResource("HumanizeConverter")));

                var icon = new Image
                {
                    Source = "ic_service_update_48_colour",
                    WidthRequest = 48,
                    HeightRequest = 48,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start
                };

                var titleLabel = new Label
                {
                    StyleClass = new List<string> { "ListTitle" }
                };
                titleLabel.SetBinding(Label.TextProperty, "Title");

                var descriptionLabel = new Label
                {
                    StyleClass = new List<string> { "ListText", "NoWrap" }
                };
                descriptionLabel.SetBinding(Label.TextProperty, "Description");

                var textStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 2
                };
                // Only this stack's context narrows to Details.ServiceUpdate, so Title and
                // Description resolve on that nested object rather than on the item.
                textStack.SetBinding(BindableObject.BindingContextProperty, "Details.ServiceUpdate");
                textStack.Children.Add(titleLabel);
                textStack.Children.Add(descriptionLabel);

                // Keeps 75 units free at the right end of the header row.
                var spacer = new BoxView
                {
                    BackgroundColor = Color.Transparent,
                    WidthRequest = 75
                };

                var headerStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 15
                };
                headerStack.Children.Add(icon);
                headerStack.Children.Add(textStack);
                headerStack.Children.Add(spacer);

                var affectedServices = new HVScrollGridView
                {
                    ListOrientation = StackOrientation.Horizontal
                };
                // AffectedServices is bound on the item itself, because the narrowed context
                // applies only inside textStack.
                affectedServices.SetBinding(HVScrollGridView.ItemsSourceProperty, "AffectedServices");
                affectedServices.ItemTemplate = (DataTemplate)FindResource("AffectedServicesTemplate");

                var content = new StackLayout
                {
                    BackgroundColor = Color.White,
                    Padding = new Thickness(15),
                    Spacing = 0
                };
                content.Children.Add(dateLabel);
                content.Children.Add(headerStack);
                content.Children.Add(affectedServices);

                return new ViewCell { View = content };
            });
        }

        /// <summary>
        /// A key defined on the page shadows an application resource with the same key.
        /// </summary>
        private object FindResource(string key)
        {
            // The null check lets pages without their own dictionary fall through to the
            // application's resources.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
