/*
 * Builds the notification list's row cells in code. Each Load method returns the content for one
 * kind of notification. Most go through MessageCell, which binds the item's Subject and Content,
 * and every row built here ends in NotificationCell. That method adds the icon, the text stack and
 * a date label run through the HumanizeConverter resource. Bindings are set by path, so a cell
 * reads whatever item the list gives it.
 */
using System.Collections.Generic;
using Dralenix.PassengerApp.Views.Components;
using Dralenix.PassengerApp.Views.Templates;
using Xamarin.Forms;

namespace Dralenix.PassengerApp.Views.Notifications
{
    /// <summary>
    /// The cells the page's InitializeComponent (NotificationsPage.Layout) builds its list from, one per
    /// kind of notification: the pieces' cells where they hold one, else a row with the kind's
    /// icon, the notification's subject and text, and its date.
    /// </summary>
    public partial class NotificationsPage : ContentPage
    {
        private ContentPage CurrentPage;
        private ModalComponent Modal;

        /// <summary>
        /// Scan-on rows come from CreateScanNotificationCell rather than from NotificationCell.
        /// </summary>
        private object LoadBusScanOnTemplate() => CreateScanNotificationCell();

        /// <summary>
        /// CreateContent makes new content on each call, so no two rows share views.
        /// </summary>
        private object LoadServiceUpdateTemplate() => CreateServiceUpdateTemplate().CreateContent();

        private object LoadAffectedServicesTemplate() => new AffectedServiceTemplate();

        /// <summary>
        /// The scanned-off row of NotificationsPage.xaml.
        /// </summary>
        private object LoadBusScanOffTemplate()
        {
            // Three spans let the name and the stop bind separately around the fixed middle text.
            // For FirstName "A" and stop "B", the title reads "A has scanned off at B".
            var title = new FormattedString();
            var nameSpan = new Span();
            nameSpan.SetBinding(Span.TextProperty, "Details.User.FirstName");
            title.Spans.Add(nameSpan);
            title.Spans.Add(new Span { Text = " has scanned off at " });
            var stopSpan = new Span();
            stopSpan.SetBinding(Span.TextProperty, "Details.Stop.Name");
            title.Spans.Add(stopSpan);
            // The title is passed as the only text view, so this row has no content line.
            return NotificationCell("ic_dropoff_48_colour", new Label { StyleClass = new List<string> { "ListTitle" }, FormattedText = title });
        }

        private object LoadBookingTemplate() => MessageCell("ic_booking_48_colour");

        private object LoadTicketTemplate() => MessageCell("ic_mticket_48_colour");

        private object LoadGenericContactTemplate() => MessageCell("ic_chat_48_colour");

        private object LoadBookACoachContactTemplate() => MessageCell("ic_book_coach_48_colour");

        private object LoadRegionUpdateTemplate() => MessageCell("ic_service_update_48_colour");

        private object LoadJourneyStartedTemplate() => MessageCell("ic_bus_48_colour");

        private object LoadGeneralTemplate() => MessageCell("settings_icon");

        private object LoadUnknownTemplate() => MessageCell("settings_icon");

        private ViewCell MessageCell(string icon)
        {
            var subject = new Label { StyleClass = new List<string> { "ListTitle" } };
            subject.SetBinding(Label.TextProperty, "Subject");
            // The content shows at most two lines and is cut at the end, so long messages keep
            // rows short.
            var content = new Label { StyleClass = new List<string> { "ListText" }, MaxLines = 2, LineBreakMode = LineBreakMode.TailTruncation };
            content.SetBinding(Label.TextProperty, "Content");
            return NotificationCell(icon, subject, content);
        }

        private ViewCell NotificationCell(string icon, params View[] text)
        {
            var date = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.End,
                StyleClass = new List<string> { "Small", "Muted", "NoWrap" }
            };
            // The converter is looked up each time a cell is built. An object under that key that
            // is not an IValueConverter makes the cast throw.
            date.SetBinding(Label.TextProperty, new Binding("Date", converter: (IValueConverter)FindStaticResource("HumanizeConverter")));

            var textStack = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center, Spacing = 2 };
            // Views are stacked top to bottom in the order given, for example subject then content
            // from MessageCell.
            foreach (var view in text)
                textStack.Children.Add(view);

            var row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 15 };
            row.Children.Add(new Image { Source = icon, WidthRequest = 48, HeightRequest = 48, VerticalOptions = LayoutOptions.Center });
            row.Children.Add(textStack);

            var cell = new StackLayout { BackgroundColor = Color.White, Padding = 15, Spacing = 0 };
            // The date is added before the icon row, so it sits above it, aligned to the right.
            cell.Children.Add(date);
            cell.Children.Add(row);
            return new ViewCell { View = cell };
        }
    }
}
