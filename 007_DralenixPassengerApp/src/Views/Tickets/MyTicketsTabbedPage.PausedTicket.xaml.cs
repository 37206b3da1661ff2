/*
 * Builds in code the list cell for a paused ticket. The cell is a rounded card with a dimmed
 * image, price and details, a two-bar pause symbol over the top row, and a footer with a paused
 * message and a resume hint. LoadDataTemplate makes a new ViewCell on each call, and its labels
 * bind to properties of the ticket item that becomes the cell's BindingContext. Static resources
 * and named elements are looked up through parentValues first, so that array must be filled before
 * LoadDataTemplate runs. Tapping the card sends the ticket item to TicketTapped_Command on the
 * element named CurrentPage.
 */
using System.Collections.Generic;
using Dralenix.App.Converters;
using Dralenix.App.Resources;
using Xamarin.Forms;

namespace Dralenix.PassengerApp.Views.Tickets
{
    public partial class MyTicketsTabbedPage : Dralenix.App.Controls.CustomTabbedPage
    {
        private sealed partial class PausedTicketTemplate
        {
            /// <summary>
            /// Ancestors searched in array order by FindResource and FindByName. It must not be
            /// null, since both helpers enumerate it. Entries that are not VisualElement or Element
            /// are skipped.
            /// </summary>
            internal object[] parentValues;
            internal MyTicketsTabbedPage root;

            /// <summary>
            /// Returns a fresh cell tree on every call, so no two rows share controls. The tree is
            /// built inside-out and attached to viewCell only at the end.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var viewCell = new ViewCell();

                var rootLayout = new StackLayout
                {
                    Spacing = 0
                };

                var tapGesture = new TapGestureRecognizer();
                // The command's source is found by name once, when the cell is built. The
                // parameter binding "." passes the whole bound ticket item rather than one
                // property.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("TicketTapped_Command", source: FindByName("CurrentPage")));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                rootLayout.GestureRecognizers.Add(tapGesture);

                var outerGrid = new Grid
                {
                    BackgroundColor = Color.Transparent
                };

                // With a Padding of 1 and the separator colour as its background, this frame shows
                // as a 1-unit border around contentFrame. Its CornerRadius is 8 against the inner
                // 7, so the inner corners sit 1 unit inside the outer ones.
                var borderFrame = new Frame
                {
                    Margin = new Thickness(15, 0, 15, 15),
                    BorderColor = Color.Transparent,
                    HasShadow = false,
                    CornerRadius = 8,
                    Padding = new Thickness(1)
                };
                borderFrame.BackgroundColor = (Color)FindResource("ColorSeperator");

                var contentFrame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0),
                    CornerRadius = 7,
                    BorderColor = Color.Transparent
                };

                // Column 0 sizes to the image stack and column 1 takes the remaining width. Row 0
                // holds the ticket content and row 1 the paused footer.
                var cardGrid = new Grid();
                cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // At Opacity 0.3 the image and price show faded beneath the full-opacity pause
                // bars, which are added later into the same row.
                var imageLayout = new StackLayout
                {
                    Margin = new Thickness(20, 20, 0, 20),
                    Opacity = 0.3
                };
                Grid.SetRow(imageLayout, 0);
                Grid.SetColumn(imageLayout, 0);

                var ticketImage = new Image
                {
                    WidthRequest = 54,
                    HeightRequest = 54,
                    Aspect = Aspect.AspectFill,
                    HorizontalOptions = LayoutOptions.Center
                };
                ticketImage.SetBinding(Image.SourceProperty, new Binding("Image"));
                imageLayout.Children.Add(ticketImage);

                var priceLabel = new Label();
                priceLabel.SetBinding(Label.TextProperty, new Binding("Price", converter: new PriceToGBPConverter()));
                priceLabel.StyleClass = new List<string> { "TicketText", "Center", "Bold" };

                // When the bound Price equals the trigger value "0", the setter replaces the
                // GBP-converted text. The replacement is AppResources.Free, bound with path "." so
                // the string itself passes through the upper-case converter. Any other price keeps
                // the PriceToGBPConverter output.
                var freeTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Price"),
                    Value = "0"
                };
                freeTrigger.Setters.Add(new Setter
                {
                    Property = Label.TextProperty,
                    Value = new Binding(".", converter: (IValueConverter)FindResource("stringToUpperCaseStringConverter"), source: AppResources.Free)
                });
                priceLabel.Triggers.Add(freeTrigger);
                imageLayout.Children.Add(priceLabel);

                cardGrid.Children.Add(imageLayout);

                var detailsLayout = new StackLayout
                {
                    Spacing = 5,
                    Margin = new Thickness(20),
                    Opacity = 0.3
                };
                Grid.SetRow(detailsLayout, 0);
                Grid.SetColumn(detailsLayout, 1);

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                nameLabel.StyleClass = new List<string> { "TicketTitle" };
                detailsLayout.Children.Add(nameLabel);

                var ticketCodeLabel = new Label();
                // Each detail label wraps its value in a format string from AppResources, so the
                // label text and the value appear together from a single binding.
                ticketCodeLabel.SetBinding(Label.TextProperty, new Binding("TicketCode", stringFormat: AppResources.TicketIdTitleStringFormat));
                ticketCodeLabel.StyleClass = new List<string> { "TicketText" };
                detailsLayout.Children.Add(ticketCodeLabel);

                var purchasedLabel = new Label();
                purchasedLabel.SetBinding(Label.TextProperty, new Binding("PurchasedDate", stringFormat: AppResources.PurchasedTitleStringFormat));
                purchasedLabel.StyleClass = new List<string> { "TicketText" };
                detailsLayout.Children.Add(purchasedLabel);

                var tripsRemainingLabel = new Label();
                tripsRemainingLabel.SetBinding(Label.TextProperty, new Binding("ActivationsRemaining", converter: new TripsRemainingConverter()));
                tripsRemainingLabel.FontAttributes = FontAttributes.Bold;
                tripsRemainingLabel.StyleClass = new List<string> { "TicketTitle" };
                // The trips-remaining line appears only while IsMultiTrip is true, so single-trip
                // tickets show no remaining count.
                tripsRemainingLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsMultiTrip"));
                detailsLayout.Children.Add(tripsRemainingLabel);

                var activatedLabel = new Label();
                activatedLabel.SetBinding(Label.TextProperty, new Binding("ActivatedDate", stringFormat: AppResources.ActivatedDateTitleStringFormat));
                activatedLabel.StyleClass = new List<string> { "TicketText" };
                // Both the text and the visibility of this label follow ActivatedDate. Visibility
                // comes through NullToBoolConverter, found by the same resource lookup as the
                // colours.
                activatedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ActivatedDate", converter: (IValueConverter)FindResource("NullToBoolConverter")));
                detailsLayout.Children.Add(activatedLabel);

                cardGrid.Children.Add(detailsLayout);

                var pauseLayout = new StackLayout
                {
                    Spacing = 10,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Horizontal
                };
                // Placed in row 0 across both columns and centred. It is added after imageLayout
                // and detailsLayout, so it draws above those dimmed children.
                Grid.SetRow(pauseLayout, 0);
                Grid.SetColumnSpan(pauseLayout, 2);

                // Two 10×30 bars with Spacing 10 form the pause symbol, 10 + 10 + 10 = 30 units
                // wide in total.
                var leftPauseBar = new BoxView();
                leftPauseBar.BackgroundColor = (Color)FindResource("ColorPrimary");
                leftPauseBar.WidthRequest = 10;
                leftPauseBar.HeightRequest = 30;
                pauseLayout.Children.Add(leftPauseBar);

                var rightPauseBar = new BoxView();
                rightPauseBar.BackgroundColor = (Color)FindResource("ColorPrimary");
                rightPauseBar.WidthRequest = 10;
                rightPauseBar.HeightRequest = 30;
                pauseLayout.Children.Add(rightPauseBar);

                cardGrid.Children.Add(pauseLayout);

                var footerGrid = new Grid();
                Grid.SetRow(footerGrid, 1);
                Grid.SetColumnSpan(footerGrid, 2);
                // The fixed 1-unit first row holds the separator line, and the Auto second row
                // sizes to the paused message and resume hint.
                footerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
                footerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var separator = new BoxView();
                Grid.SetRow(separator, 0);
                separator.BackgroundColor = (Color)FindResource("ColorSeperator");
                footerGrid.Children.Add(separator);

                var pausedLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(10),
                    Orientation = StackOrientation.Vertical,
                    Spacing = 10
                };
                Grid.SetRow(pausedLayout, 1);

                var pausedLabel = new Label
                {
                    Text = AppResources.YourTicketIsPaused,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                pausedLayout.Children.Add(pausedLabel);

                var resumeLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center
                };

                var resumeImage = new Image();
                // Path "." makes the source string itself the bound value. FontAwesomeConverter
                // turns that value into the image, using the ColorPrimary resource as its
                // converter parameter.
                resumeImage.SetBinding(Image.SourceProperty, new Binding(".", converter: (IValueConverter)FindResource("FontAwesomeConverter"), converterParameter: FindResource("ColorPrimary"), source: "fas, sync-alt"));
                resumeImage.WidthRequest = 16;
                resumeImage.HeightRequest = 16;
                resumeLayout.Children.Add(resumeImage);

                var resumeLabel = new Label
                {
                    Text = AppResources.Resume,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                resumeLayout.Children.Add(resumeLabel);

                pausedLayout.Children.Add(resumeLayout);
                footerGrid.Children.Add(pausedLayout);
                cardGrid.Children.Add(footerGrid);

                // The tree nests cardGrid inside contentFrame, borderFrame, outerGrid and
                // rootLayout. Because the tap recognizer sits on rootLayout, taps anywhere on the
                // card reach the command, including the frame margins.
                contentFrame.Content = cardGrid;
                borderFrame.Content = contentFrame;
                outerGrid.Children.Add(borderFrame);
                rootLayout.Children.Add(outerGrid);
                viewCell.View = rootLayout;
                return viewCell;
            }

            /// <summary>
            /// Returns the value from the first VisualElement in parentValues whose Resources
            /// contains the key. Otherwise it falls back to Application.Current.Resources. A key
            /// found nowhere throws KeyNotFoundException, which stops LoadDataTemplate. Callers
            /// also cast the result with (Color) or (IValueConverter), so a value of the wrong type
            /// throws at that cast.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                    {
                        return value;
                    }
                }
                // Application-level resources are consulted only after every ancestor has missed,
                // so a key defined on an ancestor takes precedence over the same key defined
                // app-wide.
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                {
                    return applicationValue;
                }
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }

            /// <summary>
            /// Asks each Element in parentValues in order and returns the first non-null match.
            /// Unlike FindResource, a name found nowhere yields null instead of throwing.
            /// </summary>
            private object FindByName(string name)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is Element element)
                    {
                        var found = element.FindByName(name);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
                return null;
            }
        }
    }
}
