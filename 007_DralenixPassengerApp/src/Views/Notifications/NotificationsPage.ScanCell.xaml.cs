/*
 * Builds, in code, the list cell for a scan notification. The cell shows a right-aligned humanized
 * date above a horizontal row holding a drop-off icon, a title and a fixed-width spacer. The title
 * is built from spans bound to the user's first name and the stop name. FindStaticResource looks
 * up the date converter, checking page resources before application resources, so building a cell
 * throws if neither holds "HumanizeConverter".
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Dralenix.PassengerApp.Views.Notifications
{
    public partial class NotificationsPage : ContentPage
    {
        /// <summary>
        /// All bindings here resolve against whatever binding context the list gives the cell:
        /// Date, Details.User.FirstName and Details.Stop.Name.
        /// </summary>
        private ViewCell CreateScanNotificationCell()
        {
            var container = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(15),
                Spacing = 0
            };

            var dateLabel = new Label();
            // The converter is fetched once per created cell, and a missing key throws
            // KeyNotFoundException here.
            dateLabel.SetBinding(Label.TextProperty, new Binding("Date", converter: (IValueConverter)FindStaticResource("HumanizeConverter")));
            // The negative bottom margin of 10 pulls the row below up, so the date overlaps the
            // row's top edge.
            dateLabel.Margin = new Thickness(0, 0, 0, -10);
            dateLabel.VerticalOptions = LayoutOptions.Start;
            dateLabel.HorizontalOptions = LayoutOptions.End;
            dateLabel.HorizontalTextAlignment = TextAlignment.End;
            dateLabel.StyleClass = new List<string> { "Small", "Muted", "NoWrap" };
            container.Children.Add(dateLabel);

            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 15
            };

            var icon = new Image
            {
                Source = "ic_dropoff_48_colour",
                WidthRequest = 48,
                HeightRequest = 48,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            row.Children.Add(icon);

            var details = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 2
            };

            var titleLabel = new Label
            {
                StyleClass = new List<string> { "ListTitle" }
            };

            // The result reads as "<FirstName> has scanned on at <Stop.Name>", with each bound
            // part updating on its own.
            var title = new FormattedString();
            var nameSpan = new Span();
            nameSpan.SetBinding(Span.TextProperty, new Binding("Details.User.FirstName"));
            title.Spans.Add(nameSpan);
            title.Spans.Add(new Span { Text = " has scanned on at " });
            var stopSpan = new Span();
            stopSpan.SetBinding(Span.TextProperty, new Binding("Details.Stop.Name"));
            title.Spans.Add(stopSpan);
            titleLabel.FormattedText = title;

            details.Children.Add(titleLabel);
            row.Children.Add(details);

            // The spacer takes 75 units at the row's right end, so the expanding details column
            // stops short of the edge.
            var spacer = new BoxView
            {
                BackgroundColor = Color.Transparent,
                WidthRequest = 75
            };
            row.Children.Add(spacer);

            container.Children.Add(row);

            return new ViewCell { View = container };
        }

        private object FindStaticResource(string key)
        {
            // Page resources are checked first, so a page key shadows an application key of the
            // same name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The null-conditional guards against Application.Current being null, and the out
            // variable from the first lookup is reused.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
