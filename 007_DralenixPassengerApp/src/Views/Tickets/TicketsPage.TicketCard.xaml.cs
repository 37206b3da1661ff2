/*
 * Builds in code the list cell for one ticket: a bordered card whose grid shows the ticket's image
 * and price, its name, content and a terms button, a separator, and a bottom row that shows either
 * a sale prompt or a sold-out notice. The ticket's own fields bind through the cell's binding
 * context. Price visibility, the terms command and the status-row triggers bind instead to the
 * binding context of the element named "CurrentPage". That element and every style resource are
 * found by searching parentValues, so that array has to be filled before LoadDataTemplate runs.
 */
using System.Collections.Generic;
using Dralenix.App.Converters;
using Dralenix.App.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Tickets
{
    public partial class TicketsPage : ContentPage
    {
        private sealed partial class TicketCardTemplate
        {
            /// <summary>
            /// Ancestor objects that both lookup helpers search in array order, so an earlier entry
            /// wins over a later one with the same name or key. A null array makes either foreach
            /// throw.
            /// </summary>
            internal object[] parentValues;
            internal TicketsPage root;

            internal object LoadDataTemplate()
            {
                // Found once and reused as the Source of every page-level binding below. It is
                // null if no ancestor's name scope knows the name.
                var currentPage = FindByName("CurrentPage");

                var cell = new ViewCell();

                // The outer frame's 1-unit padding over a separator-coloured background shows as a
                // thin border around the inner frame. The inner radius of 7, one less than the
                // outer 8, keeps the inner curve inside that border.
                var outerFrame = new Frame
                {
                    Margin = new Thickness(15, 0, 15, 15),
                    BorderColor = Color.Transparent,
                    CornerRadius = 8,
                    Padding = new Thickness(1),
                    BackgroundColor = (Color)FindResource("ColorSeperator"),
                    HasShadow = false
                };

                var innerFrame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0),
                    CornerRadius = 7,
                    BorderColor = Color.Transparent
                };

                // Column 0 sizes to the image and price, and column 1 takes the remaining width.
                // The rows are content, a fixed 1-unit separator row, and the status row.
                var grid = new Grid();
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // Image and price
                var priceStack = new StackLayout { Margin = new Thickness(20, 20, 0, 20) };
                Grid.SetRow(priceStack, 0);
                Grid.SetColumn(priceStack, 0);

                var ticketImage = new Image
                {
                    WidthRequest = 54,
                    HeightRequest = 54,
                    Aspect = Aspect.AspectFill
                };
                ticketImage.SetBinding(Image.SourceProperty, new Binding("Image"));
                priceStack.Children.Add(ticketImage);

                var priceLabel = new Label
                {
                    StyleClass = new List<string> { "TicketText", "Center", "Bold" }
                };
                // The converter instance comes from calling ProvideValue on the markup extension
                // with a null service provider.
                priceLabel.SetBinding(Label.TextProperty, new Binding("Price", converter: (IValueConverter)((IMarkupExtension)new PriceToGBPConverter()).ProvideValue(null)));
                // The price is shown only while the page's HasSplitFares value is true.
                priceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.HasSplitFares", source: currentPage));
                // While Price matches "0", this trigger replaces the converted text with "FREE".
                // Once the value stops matching, the setter is undone and the bound text applies
                // again.
                var freeTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Price"),
                    Value = "0"
                };
                freeTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "FREE" });
                priceLabel.Triggers.Add(freeTrigger);
                priceStack.Children.Add(priceLabel);
                grid.Children.Add(priceStack);

                // Name, description and terms
                var detailsStack = new StackLayout { Spacing = 5, Margin = new Thickness(20) };
                Grid.SetRow(detailsStack, 0);
                Grid.SetColumn(detailsStack, 1);

                var nameLabel = new Label { StyleClass = new List<string> { "TicketTitle" } };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                detailsStack.Children.Add(nameLabel);

                var contentLabel = new Label { StyleClass = new List<string> { "TicketText" } };
                contentLabel.SetBinding(Label.TextProperty, new Binding("Content"));
                detailsStack.Children.Add(contentLabel);

                var termsButton = new Button
                {
                    Text = "Terms and Conditions",
                    HorizontalOptions = LayoutOptions.Start,
                    StyleClass = new List<string> { "Text" },
                    FontSize = 13
                };
                // A "." path on a string source hands the icon descriptor itself to the converter,
                // which gets the primary colour as its parameter and supplies the button image.
                termsButton.SetBinding(Button.ImageSourceProperty, new Binding(".", converter: (IValueConverter)FindResource("FontAwesomeConverter"), converterParameter: FindResource("ColorPrimary"), source: "fas, info-circle"));
                // The command comes from the page's binding context, while the parameter is the
                // ticket's own Terms. One command therefore serves every card and still knows
                // which ticket was tapped.
                termsButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.ShowTermsCommand", source: currentPage));
                termsButton.SetBinding(Button.CommandParameterProperty, new Binding("Terms"));
                detailsStack.Children.Add(termsButton);
                grid.Children.Add(detailsStack);

                // Separator
                var separator = new BoxView { BackgroundColor = (Color)FindResource("ColorSeperator") };
                // The separator spans both columns and fills the 1-unit row, so it draws as a
                // full-width line.
                Grid.SetRow(separator, 1);
                Grid.SetColumnSpan(separator, 2);
                grid.Children.Add(separator);

                // On sale
                var saleStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(15),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 10
                };
                Grid.SetRow(saleStack, 2);
                Grid.SetColumnSpan(saleStack, 2);
                // This stack and the sold-out stack both sit in row 2. Their IsVisible bindings
                // read SoldOut directly and through the inverse converter, so for a given SoldOut
                // value only one of them shows.
                saleStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("SoldOut", converter: (IValueConverter)FindResource("BoolInverseConverter")) { FallbackValue = "true" });

                var saleIcon = new Image { WidthRequest = 24, HeightRequest = 24 };
                saleIcon.SetBinding(Image.SourceProperty, new Binding(".", converter: (IValueConverter)FindResource("FontAwesomeConverter"), converterParameter: FindResource("ColorPrimary"), source: "fas, ticket-alt"));
                // When the page reports HasSplitFares, the trigger swaps the ticket icon for the
                // basket icon, built through the same converter and colour.
                var basketTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("BindingContext.HasSplitFares", source: currentPage),
                    Value = "True"
                };
                basketTrigger.Setters.Add(new Setter
                {
                    Property = Image.SourceProperty,
                    Value = new Binding(".", converter: (IValueConverter)FindResource("FontAwesomeConverter"), converterParameter: FindResource("ColorPrimary"), source: "fas, shopping-basket")
                });
                saleIcon.Triggers.Add(basketTrigger);
                saleStack.Children.Add(saleIcon);

                var saleLabel = new Label
                {
                    TextColor = (Color)FindResource("ColorPrimary"),
                    CharacterSpacing = 1,
                    FontFamily = (OnPlatform<string>)FindResource("FontDefaultBold")
                };
                saleLabel.SetBinding(Label.TextProperty, new Binding(".", converter: (IValueConverter)FindResource("stringToUpperCaseStringConverter"), source: AppResources.ViewFares));
                // The same page condition replaces the upper-cased ViewFares text with "BUY
                // TICKET", which pairs with the basket icon above.
                var buyTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("BindingContext.HasSplitFares", source: currentPage),
                    Value = "True"
                };
                buyTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "BUY TICKET" });
                saleLabel.Triggers.Add(buyTrigger);
                saleStack.Children.Add(saleLabel);
                grid.Children.Add(saleStack);

                // Sold out
                var soldOutStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(15),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 10
                };
                Grid.SetRow(soldOutStack, 2);
                Grid.SetColumnSpan(soldOutStack, 2);
                // Because SoldOut is bound here without the inverse converter, this stack's
                // visibility is the opposite of the sale stack's.
                soldOutStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("SoldOut") { FallbackValue = "false" });

                var soldOutIcon = new Image { WidthRequest = 24, HeightRequest = 24 };
                soldOutIcon.SetBinding(Image.SourceProperty, new Binding(".", converter: (IValueConverter)FindResource("FontAwesomeConverter"), converterParameter: FindResource("ColorDanger"), source: "fas, ban"));
                soldOutStack.Children.Add(soldOutIcon);

                var soldOutLabel = new Label
                {
                    TextColor = (Color)FindResource("ColorDanger"),
                    CharacterSpacing = 1,
                    FontFamily = (OnPlatform<string>)FindResource("FontDefaultBold")
                };
                soldOutLabel.SetBinding(Label.TextProperty, new Binding(".", converter: (IValueConverter)FindResource("stringToUpperCaseStringConverter"), source: AppResources.SoldOut));
                soldOutStack.Children.Add(soldOutLabel);
                grid.Children.Add(soldOutStack);

                // The nesting is grid inside the inner frame, inside the outer frame, as the
                // cell's view. The cell is returned as object to fit the template loader's
                // signature.
                innerFrame.Content = grid;
                outerFrame.Content = innerFrame;
                cell.View = outerFrame;
                return cell;
            }

            /// <summary>
            /// Returns the first non-null match from a name scope attached to a bindable ancestor.
            /// Entries that are not bindable, or that have no name scope, are skipped, and null is
            /// returned when nothing matches.
            /// </summary>
            private object FindByName(string name)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is BindableObject bindable)
                    {
                        var scope = NameScope.GetNameScope(bindable);
                        var found = scope?.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }
                return null;
            }

            /// <summary>
            /// Looks in each visual element's own Resources in parentValues order, then falls back
            /// to application-level resources. Returns null when no dictionary has the key.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        return value;
                }

                // The null-conditional access covers the case where no current Application exists,
                // in which case the lookup simply falls through to null.
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;

                return null;
            }
        }
    }
}
