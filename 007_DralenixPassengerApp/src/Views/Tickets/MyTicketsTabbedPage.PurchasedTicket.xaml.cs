/*
 * Builds, in code, the list cell for one purchased ticket on the tabbed tickets page. Shared
 * colours, fonts and converters come from resource lookups. CreateTicketCell nests a bordered card
 * of grids and stacks, and its labels, images and triggers bind to whatever binding context the
 * cell receives. The gift and activate taps take their commands from the element named
 * "CurrentPage" and pass the ticket itself as the parameter. Visibility, texts and colours change
 * through data triggers on ticket properties such as IsRecent, IsMultiTrip, ActivationsRemaining
 * and DateCanActivateState.
 */
#pragma warning disable RECS0165 // Asynchronous methods should return a Task instead of void
#pragma warning disable CS1591

using System.Collections.Generic;
using Dralenix.App.Converters;
using Dralenix.App.Resources;
using Dralenix.PassengerApp.Views.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Tickets {
    [XamlFilePath("Views/Tickets/MyTicketsTabbedPage.xaml")]
    public partial class MyTicketsTabbedPage : global::Dralenix.App.Controls.CustomTabbedPage {

        /// <summary>
        /// Checks the page's own Resources before Application.Current.Resources, so a page-level
        /// entry wins over an application entry with the same key. Returns null when neither holds
        /// the key or no application exists; the casts in CreateTicketCell to value types such as
        /// Color would then throw.
        /// </summary>
        private object GetStaticResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The out variable from the first lookup is reused here; TryGetValue overwrites it
            // whatever the first result was.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private ViewCell CreateTicketCell() {
            // The element found here becomes the binding source for both tap commands, so the
            // commands resolve on it rather than on the ticket item the rest of the cell binds to.
            var currentPage = FindByName("CurrentPage");
            var upperCaseConverter = (IValueConverter)GetStaticResource("stringToUpperCaseStringConverter");
            var fontAwesomeConverter = (IValueConverter)GetStaticResource("FontAwesomeConverter");
            var colorPrimary = (Color)GetStaticResource("ColorPrimary");
            var colorSeperator = (Color)GetStaticResource("ColorSeperator");
            // The resource is stored as OnPlatform<string>, and the explicit cast to string goes
            // through its conversion to pick the value for the running platform.
            var fontDefaultBold = (string)(OnPlatform<string>)GetStaticResource("FontDefaultBold");

            var cell = new ViewCell();
            var container = new StackLayout { Spacing = 0 };

            var ticketGrid = new Grid { BackgroundColor = Color.Transparent };
            // Recent tickets get a white backdrop behind the card, while all others stay
            // transparent.
            var recentTrigger = new DataTrigger(typeof(Grid)) { Binding = new Binding("IsRecent"), Value = "true" };
            recentTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            ticketGrid.Triggers.Add(recentTrigger);

            // The outer frame is filled with the separator colour and padded by 1, so that colour
            // shows only as a 1-unit border around the inner frame. The inner corner radius of 7
            // against the outer 8 keeps the inner curve inside that border.
            var outerFrame = new Frame {
                Margin = new Thickness(15, 0, 15, 15),
                BorderColor = Color.Transparent,
                HasShadow = false,
                CornerRadius = 8f,
                Padding = new Thickness(1),
                BackgroundColor = colorSeperator
            };
            var innerFrame = new Frame {
                HasShadow = false,
                Padding = new Thickness(0),
                CornerRadius = 7f,
                BorderColor = Color.Transparent
            };

            // The columns are Auto for the image and price and Star for the details. The rows are
            // the summary, the activated tickets, and the actions overlaid by the state message.
            var contentGrid = new Grid();
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Ticket image and price
            var priceStack = new StackLayout { Margin = new Thickness(20, 20, 0, 20) };
            Grid.SetRow(priceStack, 0);
            Grid.SetColumn(priceStack, 0);

            var ticketImage = new Image {
                WidthRequest = 54,
                HeightRequest = 54,
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Center
            };
            ticketImage.SetBinding(Image.SourceProperty, new Binding("Image"));
            priceStack.Children.Add(ticketImage);

            var priceLabel = new Label { StyleClass = new List<string> { "TicketText", "Center", "Bold" } };
            // PriceToGBPConverter formats the price in pounds. The trigger below replaces that
            // text when Price matches "0".
            priceLabel.SetBinding(Label.TextProperty, new Binding("Price", converter: new PriceToGBPConverter()));
            var freeTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("Price"), Value = "0" };
            freeTrigger.Setters.Add(new Setter {
                Property = Label.TextProperty,
                Value = new Binding(".", converter: upperCaseConverter, source: AppResources.Free)
            });
            priceLabel.Triggers.Add(freeTrigger);
            priceStack.Children.Add(priceLabel);
            contentGrid.Children.Add(priceStack);

            // Ticket details
            var detailsStack = new StackLayout { Spacing = 5, Margin = new Thickness(20) };
            Grid.SetRow(detailsStack, 0);
            Grid.SetColumn(detailsStack, 1);

            var nameLabel = new Label { StyleClass = new List<string> { "TicketTitle" } };
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            detailsStack.Children.Add(nameLabel);

            var codeLabel = new Label { StyleClass = new List<string> { "TicketText" } };
            codeLabel.SetBinding(Label.TextProperty, new Binding("TicketCode", stringFormat: AppResources.TicketIdTitleStringFormat));
            detailsStack.Children.Add(codeLabel);

            var purchasedLabel = new Label { StyleClass = new List<string> { "TicketText" } };
            purchasedLabel.SetBinding(Label.TextProperty, new Binding("PurchasedDate", stringFormat: AppResources.PurchasedTitleStringFormat));
            detailsStack.Children.Add(purchasedLabel);

            // The label starts hidden. The MultiTrigger shows it only while both IsMultiTrip and
            // HasActivationsRemaining match "True", because all of its conditions must hold
            // together.
            var tripsLabel = new Label {
                FontAttributes = FontAttributes.Bold,
                StyleClass = new List<string> { "TicketTitle" },
                IsVisible = false
            };
            tripsLabel.SetBinding(Label.TextProperty, new Binding("ActivationsRemaining", converter: new TripsRemainingConverter()));
            var tripsTrigger = new MultiTrigger(typeof(Label));
            tripsTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsMultiTrip"), Value = "True" });
            tripsTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("HasActivationsRemaining"), Value = "True" });
            tripsTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            tripsLabel.Triggers.Add(tripsTrigger);
            detailsStack.Children.Add(tripsLabel);
            contentGrid.Children.Add(detailsStack);

            // The activated-tickets view takes the middle row across both columns, between the
            // summary and the actions.
            var activatedTickets = new ActivatedBookedTickets();
            Grid.SetRow(activatedTickets, 1);
            Grid.SetColumnSpan(activatedTickets, 2);
            contentGrid.Children.Add(activatedTickets);

            // Gift and activate actions
            var actionsGrid = new Grid { IsVisible = false };
            Grid.SetRow(actionsGrid, 2);
            Grid.SetColumnSpan(actionsGrid, 2);
            // The first row is fixed at 1 unit high and holds only the separator line drawn across
            // the top of the buttons.
            actionsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            actionsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var canActivateTrigger = new DataTrigger(typeof(Grid)) { Binding = new Binding("DateCanActivateState"), Value = "OK" };
            canActivateTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            actionsGrid.Triggers.Add(canActivateTrigger);

            var noTripsTrigger = new MultiTrigger(typeof(Grid));
            noTripsTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsMultiTrip"), Value = "true" });
            noTripsTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("ActivationsRemaining"), Value = "0" });
            noTripsTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            actionsGrid.Triggers.Add(noTripsTrigger);

            var actionsRecentTrigger = new DataTrigger(typeof(Grid)) { Binding = new Binding("IsRecent"), Value = "true" };
            // On recent tickets the whole action strip takes the primary colour, which is why the
            // gift icon and label below switch to white.
            actionsRecentTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = colorPrimary });
            actionsGrid.Triggers.Add(actionsRecentTrigger);

            var actionsSeparator = new BoxView { BackgroundColor = colorSeperator };
            Grid.SetRow(actionsSeparator, 0);
            actionsGrid.Children.Add(actionsSeparator);

            var buttonsGrid = new Grid();
            Grid.SetRow(buttonsGrid, 1);
            buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var giftStack = new StackLayout {
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(15),
                Orientation = StackOrientation.Horizontal,
                Spacing = 10
            };
            Grid.SetColumn(giftStack, 0);
            // Bound straight to CanGift, so the gift button disappears for tickets that cannot be
            // gifted while the activate button stays.
            giftStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanGift"));
            var giftTap = new TapGestureRecognizer();
            giftTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("GiftTicket_Command", source: currentPage));
            // Path "." passes the ticket item, the cell's binding context, as the command
            // parameter.
            giftTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            giftStack.GestureRecognizers.Add(giftTap);

            var giftImage = new Image { WidthRequest = 24, HeightRequest = 24 };
            // The icon string goes to the Font Awesome converter with the primary colour as
            // parameter. The recent trigger swaps the parameter to "White" so the icon stays
            // visible on the primary-coloured strip.
            giftImage.SetBinding(Image.SourceProperty, new Binding(".", converter: fontAwesomeConverter, converterParameter: colorPrimary, source: "fas, gift"));
            var giftImageTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("IsRecent"), Value = "true" };
            giftImageTrigger.Setters.Add(new Setter {
                Property = Image.SourceProperty,
                Value = new Binding(".", converter: fontAwesomeConverter, converterParameter: "White", source: "fas, gift")
            });
            giftImage.Triggers.Add(giftImageTrigger);
            giftStack.Children.Add(giftImage);

            // This text is a literal, unlike the activate label, which comes from localized
            // resources.
            var giftLabel = new Label {
                Text = "GIFT",
                TextColor = colorPrimary,
                CharacterSpacing = 1,
                FontFamily = fontDefaultBold
            };
            var giftLabelTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("IsRecent"), Value = "true" };
            giftLabelTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
            giftLabel.Triggers.Add(giftLabelTrigger);
            giftStack.Children.Add(giftLabel);
            buttonsGrid.Children.Add(giftStack);

            // The activate button fills the star column with the primary colour, so its icon and
            // text are always white.
            var activateStack = new StackLayout {
                Padding = new Thickness(15),
                BackgroundColor = colorPrimary
            };
            Grid.SetColumn(activateStack, 1);
            var activateTap = new TapGestureRecognizer();
            // Activation runs through the page's TicketTapped_Command, which receives the ticket
            // as its parameter.
            activateTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("TicketTapped_Command", source: currentPage));
            activateTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            activateStack.GestureRecognizers.Add(activateTap);

            var activateContent = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                HorizontalOptions = LayoutOptions.Center
            };

            var activateImage = new Image { WidthRequest = 24, HeightRequest = 24 };
            activateImage.SetBinding(Image.SourceProperty, new Binding(".", converter: fontAwesomeConverter, converterParameter: "White", source: "fas, check-circle"));
            activateContent.Children.Add(activateImage);

            var activateLabel = new Label {
                TextColor = Color.White,
                CharacterSpacing = 1,
                FontFamily = fontDefaultBold
            };
            // Defaults to the upper-cased ActivateTicket text. For multi-trip tickets the trigger
            // swaps in ActivateTrip, since each activation then uses one trip.
            activateLabel.SetBinding(Label.TextProperty, new Binding(".", converter: upperCaseConverter, source: AppResources.ActivateTicket));
            var activateTripTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("IsMultiTrip"), Value = "True" };
            activateTripTrigger.Setters.Add(new Setter {
                Property = Label.TextProperty,
                Value = new Binding(".", converter: upperCaseConverter, source: AppResources.ActivateTrip)
            });
            activateLabel.Triggers.Add(activateTripTrigger);
            activateContent.Children.Add(activateLabel);

            activateStack.Children.Add(activateContent);
            buttonsGrid.Children.Add(activateStack);
            actionsGrid.Children.Add(buttonsGrid);
            contentGrid.Children.Add(actionsGrid);

            // The state message shares row 2 with the actions grid and is added after it, so it is
            // laid over the buttons. InputTransparent lets taps reach the gift and activate
            // buttons underneath.
            var stateMessage = new DateCanActivateStateMessage { InputTransparent = true };
            Grid.SetRow(stateMessage, 2);
            Grid.SetColumnSpan(stateMessage, 2);
            contentGrid.Children.Add(stateMessage);

            // Nesting order from inside out: content grid, inner frame, bordered outer frame,
            // trigger-coloured ticket grid, then the cell's stack.
            innerFrame.Content = contentGrid;
            outerFrame.Content = innerFrame;
            ticketGrid.Children.Add(outerFrame);
            container.Children.Add(ticketGrid);

            // The 1-unit divider under the card is bound to IsRecent, so it appears only below
            // recent tickets.
            var divider = new BoxView { HeightRequest = 1, BackgroundColor = colorSeperator };
            divider.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsRecent"));
            container.Children.Add(divider);

            // The cell owns the whole tree, and every binding resolves once it receives a ticket
            // as binding context.
            cell.View = container;
            return cell;
        }
    }
}
