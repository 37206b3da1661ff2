/*
 * Builds the list cell for an expired ticket in code. The cell is a card with the price on the
 * left and an expired badge and ticket details on the right. A one-unit separator follows, then a
 * "buy again" row whose tap runs a command on the element named CurrentPage, passing the ticket as
 * the parameter. LoadDataTemplate assembles the views and uses FindResource and FindByName to
 * resolve static resources and named elements. Both helpers walk parentValues in array order, so
 * parentValues must be non-null before LoadDataTemplate runs. A key or name that cannot be
 * resolved throws KeyNotFoundException.
 */
using System.Collections.Generic;
using Dralenix.App.Converters;
using Dralenix.App.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Dralenix.PassengerApp.Views.Tickets
{
    public partial class MyTicketsTabbedPage : Dralenix.App.Controls.CustomTabbedPage
    {
        private sealed partial class ExpiredTicketTemplate
        {
            /// <summary>
            /// Ancestors searched in array order by both lookups; the first entry that supplies a
            /// key or name wins.
            /// </summary>
            internal object[] parentValues;
            internal MyTicketsTabbedPage root;

            /// <summary>
            /// Each call creates new views and converters, so no cell shares instances with
            /// another. Bindings without an explicit source resolve against the cell's
            /// BindingContext, the ticket item.
            /// </summary>
            internal object LoadDataTemplate ()
            {
                var priceImage = new Image
                {
                    WidthRequest = 54d,
                    HeightRequest = 54d,
                    Aspect = Aspect.AspectFill,
                    HorizontalOptions = LayoutOptions.Center
                };
                priceImage.SetBinding (Image.SourceProperty, new Binding ("Image"));

                var priceLabel = new Label
                {
                    StyleClass = new List<string> { "TicketText", "Center", "Bold" }
                };
                // Shows the converted Price until the trigger below overrides the text.
                priceLabel.SetBinding (Label.TextProperty, new Binding ("Price", converter: new PriceToGBPConverter ()));

                // While the bound Price compares equal to the value "0", the setter replaces the
                // price text with the upper-cased Free string. When Price changes to anything
                // else, the text binding on the label applies again.
                var freeTrigger = new DataTrigger (typeof (Label))
                {
                    Binding = new Binding ("Price"),
                    Value = "0"
                };
                freeTrigger.Setters.Add (new Setter
                {
                    Property = Label.TextProperty,
                    Value = new Binding (".", converter: (IValueConverter)FindResource ("stringToUpperCaseStringConverter"), source: AppResources.Free)
                });
                priceLabel.Triggers.Add (freeTrigger);

                var priceLayout = new StackLayout
                {
                    Margin = new Thickness (20, 20, 0, 20)
                };
                priceLayout.Children.Add (priceImage);
                priceLayout.Children.Add (priceLabel);
                // Row and column are attached properties, so they can be set here, before the
                // layout is added to the grid further down.
                Grid.SetRow (priceLayout, 0);
                Grid.SetColumn (priceLayout, 0);

                var statusLabel = new Label
                {
                    Text = AppResources.Expired,
                    StyleClass = new List<string> { "TicketStatus" }
                };
                // The muted background colour, together with the fixed Expired text, marks every
                // ticket from this template the same way.
                var statusFrame = new Frame
                {
                    StyleClass = new List<string> { "TicketStatus" },
                    BackgroundColor = (Color)FindResource ("ColorTextMuted"),
                    Content = statusLabel
                };

                var nameLabel = new Label
                {
                    StyleClass = new List<string> { "TicketTitle" }
                };
                nameLabel.SetBinding (Label.TextProperty, new Binding ("Name"));

                var codeLabel = new Label
                {
                    StyleClass = new List<string> { "TicketText" }
                };
                // The format string comes from resources and wraps the code, so the label shows
                // more than the bare TicketCode.
                codeLabel.SetBinding (Label.TextProperty, new Binding ("TicketCode", stringFormat: AppResources.TicketIdTitleStringFormat));

                var purchasedLabel = new Label
                {
                    StyleClass = new List<string> { "TicketText" }
                };
                purchasedLabel.SetBinding (Label.TextProperty, new Binding ("PurchasedDate", stringFormat: AppResources.PurchasedTitleStringFormat));

                var detailsLayout = new StackLayout
                {
                    Spacing = 5d,
                    Margin = new Thickness (20)
                };
                detailsLayout.Children.Add (statusFrame);
                detailsLayout.Children.Add (nameLabel);
                detailsLayout.Children.Add (codeLabel);
                detailsLayout.Children.Add (purchasedLabel);
                Grid.SetRow (detailsLayout, 0);
                Grid.SetColumn (detailsLayout, 1);

                var separator = new BoxView
                {
                    BackgroundColor = (Color)FindResource ("ColorSeperator")
                };
                Grid.SetRow (separator, 1);
                Grid.SetColumnSpan (separator, 2);

                var buyAgainTap = new TapGestureRecognizer ();
                // CurrentPage is resolved once, when the cell is built. If no name scope in
                // parentValues knows that name, FindByName throws and the cell is not created.
                buyAgainTap.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("TicketTapped_Command", source: FindByName ("CurrentPage")));
                // "." passes the whole ticket item as the command parameter.
                buyAgainTap.SetBinding (TapGestureRecognizer.CommandParameterProperty, new Binding ("."));

                var basketImage = new Image
                {
                    WidthRequest = 24d,
                    HeightRequest = 24d
                };
                // The converter receives the icon descriptor as its value and ColorPrimary as its
                // parameter to produce the basket image.
                basketImage.SetBinding (Image.SourceProperty, new Binding (".",
                    converter: (IValueConverter)FindResource ("FontAwesomeConverter"),
                    converterParameter: FindResource ("ColorPrimary"),
                    source: "fas, shopping-basket"));

                var buyAgainLabel = new Label
                {
                    TextColor = (Color)FindResource ("ColorPrimary"),
                    CharacterSpacing = 1d,
                    FontFamily = (OnPlatform<string>)FindResource ("FontDefaultBold")
                };
                buyAgainLabel.SetBinding (Label.TextProperty, new Binding (".", converter: (IValueConverter)FindResource ("stringToUpperCaseStringConverter"), source: AppResources.BuyTicketAgain));

                var buyAgainLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness (15),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 10d
                };
                buyAgainLayout.GestureRecognizers.Add (buyAgainTap);
                buyAgainLayout.Children.Add (basketImage);
                buyAgainLayout.Children.Add (buyAgainLabel);
                Grid.SetRow (buyAgainLayout, 2);
                Grid.SetColumnSpan (buyAgainLayout, 2);

                // Column 0 sizes to the price block and column 1 takes the remaining width. Row 1
                // is fixed at height 1, which is the separator line.
                var grid = new Grid ();
                grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
                grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1) });
                grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
                grid.Children.Add (priceLayout);
                grid.Children.Add (detailsLayout);
                grid.Children.Add (separator);
                grid.Children.Add (buyAgainLayout);

                var innerFrame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness (0),
                    CornerRadius = 7f,
                    BorderColor = Color.Transparent,
                    Content = grid
                };

                // The outer frame is painted in the separator colour with padding 1, and it holds
                // the inner frame. Together they draw a one-unit border around the card. The
                // corner radii of 8 and 7 differ by that one unit, so the inner rounding sits
                // inside the outer edge.
                var outerFrame = new Frame
                {
                    Margin = new Thickness (15, 0, 15, 15),
                    BorderColor = Color.Transparent,
                    CornerRadius = 8f,
                    Padding = new Thickness (1),
                    BackgroundColor = (Color)FindResource ("ColorSeperator"),
                    HasShadow = false,
                    Content = innerFrame
                };

                return new ViewCell { View = outerFrame };
            }

            /// <summary>
            /// For each parent, checks a VisualElement's Resources, or an Application's Resources,
            /// and returns the first hit. Only after all parents does it fall back to
            /// Application.Current. For example, a page in parentValues that defines ColorPrimary
            /// overrides the app-level ColorPrimary. It throws instead of returning null, so
            /// callers can cast without a null check.
            /// </summary>
            private object FindResource (string key)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue (key, out var elementValue))
                        return elementValue;
                    if (parent is Application application && application.Resources != null && application.Resources.TryGetValue (key, out var applicationValue))
                        return applicationValue;
                }
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue (key, out var currentValue))
                    return currentValue;
                throw new KeyNotFoundException ($"StaticResource not found for key {key}");
            }

            /// <summary>
            /// Only BindableObject parents that have a name scope are consulted, and other entries
            /// are skipped. The first non-null match is returned.
            /// </summary>
            private object FindByName (string name)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is BindableObject bindable)
                    {
                        var value = NameScope.GetNameScope (bindable)?.FindByName (name);
                        if (value != null)
                            return value;
                    }
                }
                throw new KeyNotFoundException ($"Can not find the object referenced by {name}");
            }
        }
    }
}
