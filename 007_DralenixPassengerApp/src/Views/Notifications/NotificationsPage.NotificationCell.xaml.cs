/*
 * Builds, in code, the list cell that shows one notification, and the page's constructor only
 * loads its XAML. The cell has a humanized date aligned to the right at the top, then a row with a
 * fixed icon, a subject and a two-line message. The date binds to the item itself. The subject and
 * message bind to the item's nested Content object.
 */
using System.Collections.Generic;
using Dralenix.App.Messages;
using Dralenix.App.Notifications.Models;
using Dralenix.App.Services;
using Dralenix.PassengerApp.ViewModels.NotificationsPage;
using Dralenix.App;
using GalroZo.Connectivity;
using GalroZo.Native;
using Dralenix.App.Notifications;
using Dralenix.App.Theme;
using Dralenix.PassengerApp.Views.Coupons;
using Dralenix.PassengerApp.Views.Notifications;
using Dralenix.PassengerApp.Views.Notifications.Messages;
using Dralenix.PassengerApp.Views.Trips;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.TextToSpeech;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Notifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsPage : ContentPage
    {
        #region Public Methods

        public NotificationsPage()
        {
            InitializeComponent();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Each call returns a new cell. Its bindings resolve against whatever item the list
        /// assigns as the cell's BindingContext.
        /// </summary>
        private ViewCell CreateNotificationCell()
        {
            var container = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(15),
                Spacing = 0
            };

            // Checks the page's resources first and falls back to the application's. If neither
            // has the key, the application indexer throws.
            var humanizeConverter = (IValueConverter)(Resources.TryGetValue("HumanizeConverter", out var resource)
                ? resource
                : Application.Current.Resources["HumanizeConverter"]);

            // The -10 bottom margin pulls the row up under the date, so the date overlaps the
            // row's top edge instead of taking a full line of its own.
            var dateLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, -10),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                StyleClass = new List<string> { "Small", "Muted", "NoWrap" }
            };
            dateLabel.SetBinding(Label.TextProperty, new Binding("Date", converter: humanizeConverter));
            container.Children.Add(dateLabel);

            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 15
            };

            // The icon source is a fixed file rather than a binding, so every notification shows
            // the same image.
            var icon = new Image
            {
                Source = ImageSource.FromFile("settings_icon"),
                WidthRequest = 48,
                HeightRequest = 48,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            row.Children.Add(icon);

            var content = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 2
            };
            // Rebinding this layout's context to the item's Content makes Subject and Message
            // below resolve on that nested object. The date label keeps the item itself as its
            // context.
            content.SetBinding(BindingContextProperty, new Binding("Content"));

            var subjectLabel = new Label
            {
                StyleClass = new List<string> { "ListTitle" }
            };
            subjectLabel.SetBinding(Label.TextProperty, new Binding("Subject"));
            content.Children.Add(subjectLabel);

            // Long messages stop at two lines and end with an ellipsis.
            var messageLabel = new Label
            {
                StyleClass = new List<string> { "ListText" },
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            messageLabel.SetBinding(Label.TextProperty, new Binding("Message"));
            content.Children.Add(messageLabel);

            row.Children.Add(content);

            // Reserves 75 units at the end of the row, so the text area stops short of the right
            // edge.
            var spacer = new BoxView
            {
                BackgroundColor = Color.Transparent,
                WidthRequest = 75
            };
            row.Children.Add(spacer);

            container.Children.Add(row);

            return new ViewCell { View = container };
        }

        #endregion
    }
}
