/*
 * Builds, in code, the list cell that shows one active ticket on the tickets tab page.
 * LoadDataTemplate creates a new ViewCell and nests a bordered card, a two-column grid, labels and
 * a validation view inside it, then returns the cell. Every binding except the Free text has no
 * explicit source, so each one resolves against the item the list assigns as the cell's
 * BindingContext. Triggers change the price text and the trips-remaining line for each item, while
 * the Active badge is fixed text.
 */
using System;
using System.Collections.Generic;
using Dralenix.App.Controls;
using Dralenix.App.Converters;
using Dralenix.App.Resources;
using Dralenix.PassengerApp.Views.Templates;
using Xamarin.Forms;

namespace Dralenix.PassengerApp.Views.Tickets
{
    public partial class MyTicketsTabbedPage : CustomTabbedPage
    {
        #region Gen

        private sealed partial class TicketTemplateLoader
        {
            internal object[] parentValues;
            internal MyTicketsTabbedPage root;

            /// <summary>
            /// Builds a new cell and view tree on every call, so no view objects are shared between
            /// rows.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();

                #region Header

                var headerFrame = new Frame();
                // A zero top margin and a 15-unit bottom margin space consecutive cards 15 units
                // apart.
                headerFrame.Margin = new Thickness(15, 0, 15, 15);
                headerFrame.BorderColor = Color.Transparent;
                headerFrame.HasShadow = false;
                headerFrame.CornerRadius = 8;
                // The one-unit padding insets the inner frame. The inner corner radius of 7 is one
                // less than this frame's 8, so the inner curve follows the outer one inside that
                // padding.
                headerFrame.Padding = new Thickness(1);

                // Indexing the application resources throws if the key is absent, and the cast
                // requires the entry to be a Color.
                headerFrame.BackgroundColor = (Color) Application.Current.Resources["ColorSeperator"];

                var headerItemContent = new Frame();
                headerItemContent.HasShadow = false;
                headerItemContent.Padding = new Thickness(0);
                headerItemContent.CornerRadius = 7;
                headerItemContent.BorderColor = Color.Transparent;

                var headerItemGrid = new Grid();
                // Column 0 sizes to the 54-unit logo area plus its margins, and column 1 takes all
                // the remaining width.
                headerItemGrid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(0, GridUnitType.Auto)});
                headerItemGrid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)});
                headerItemGrid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(0, GridUnitType.Auto)});
                // Row 1 is fixed at one unit tall to hold the separator line, and rows 0 and 2
                // size to their content.
                headerItemGrid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Absolute)});
                headerItemGrid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(0, GridUnitType.Auto)});
                headerItemGrid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(0, GridUnitType.Auto)});


                var headerLeftArea = new StackLayout();
                // No row is set, so the left area sits in row 0 beside the right area.
                headerLeftArea.SetValue(Grid.ColumnProperty, 0);
                headerLeftArea.Margin = new Thickness(20, 20, 0, 20);
                var headerCompanyImage = new Image();
                headerLeftArea.Children.Add(headerCompanyImage);
                headerCompanyImage.SetBinding(Image.SourceProperty, new Binding("Image"));
                headerCompanyImage.WidthRequest = 54;
                headerCompanyImage.HeightRequest = 54;
                headerCompanyImage.Aspect = Aspect.AspectFill;
                headerCompanyImage.HorizontalOptions = LayoutOptions.Center;

                var headerRightArea = new StackLayout();
                headerRightArea.SetValue(Grid.ColumnProperty, 1);
                headerRightArea.Spacing = 5;
                headerRightArea.Margin = new Thickness(20);

                var headerTitle = new Label();
                // The price text comes from PriceToGBPConverter unless the trigger below replaces
                // it.
                headerTitle.SetBinding(Label.TextProperty, new Binding("Price", converter: new PriceToGBPConverter()));
                headerTitle.StyleClass = new List<String>{"TicketText", "Center", "Bold"};

                // While the item's Price matches "0", this trigger swaps the text for the Free
                // string. When the item stops matching, the text reverts to the converter binding
                // above.
                var headerStringConverter = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Price"),
                    Value = "0"
                };
                var headerStringConverterSetter = new Setter();
                headerStringConverterSetter.Property = Label.TextProperty;
                // The path "." with an explicit source binds to the Free resource string itself,
                // and the uppercase converter from the application resources transforms it.
                headerStringConverterSetter.Value = new Binding(".", converter: (IValueConverter) Application.Current.Resources["stringToUpperCaseStringConverter"], source: AppResources.Free);
                headerStringConverter.Setters.Add(headerStringConverterSetter);
                headerTitle.Triggers.Add(headerStringConverter);
                // The title goes into the left column under the logo, not into the right-hand
                // stack.
                headerLeftArea.Children.Add(headerTitle);

                var headerStatus = new Label();
                var headerStatusFrame = new Frame();
                headerStatusFrame.StyleClass = new List<String>{"TicketStatus"};

                // The badge colour and text are set directly rather than bound, so every cell
                // built here shows the Active state whatever the item holds.
                headerStatusFrame.BackgroundColor = (Color) Application.Current.Resources["ColorSuccess"];
                headerStatus.Text = AppResources.Active;
                headerStatus.StyleClass = new List<string> {"TicketStatus"};
                headerStatusFrame.Content = headerStatus;
                headerRightArea.Children.Add(headerStatusFrame);

                var headerName = new Label();
                headerName.SetBinding(Label.TextProperty, new Binding("Name"));
                headerName.StyleClass = new List<String>{"TicketTitle"};
                headerRightArea.Children.Add(headerName);

                var headerTicketId = new Label();
                // The localized format string wraps the raw TicketCode value, and the purchased
                // date below is formatted the same way.
                headerTicketId.SetBinding(Label.TextProperty, new Binding("TicketCode", stringFormat: AppResources.TicketIdTitleStringFormat));
                headerTicketId.StyleClass = new List<string> {"TicketText"};
                headerRightArea.Children.Add(headerTicketId);

                var headerPurchased = new Label();
                headerPurchased.SetBinding(Label.TextProperty, new Binding("PurchasedDate", stringFormat: AppResources.PurchasedTitleStringFormat));
                headerPurchased.StyleClass = new List<string> {"TicketText"};
                headerRightArea.Children.Add(headerPurchased);

                var remainingLabel = new Label();
                remainingLabel.SetBinding(Label.TextProperty, new Binding("ActivationsRemaining", converter: new TripsRemainingConverter()));
                remainingLabel.FontAttributes = FontAttributes.Bold;
                remainingLabel.StyleClass = new List<String> { "TicketTitle" };
                // The label starts hidden. The multi-trigger below shows it only while IsMultiTrip
                // and HasActivationsRemaining both match "True", and hides it again as soon as
                // either one stops matching.
                remainingLabel.IsVisible = false;
                var remainingStringConverter = new MultiTrigger(typeof(Label))
                {
                    Conditions =
                    {
                        new BindingCondition()
                        {
                            Binding = new Binding("IsMultiTrip"),
                            Value = "True"
                        },
                        new BindingCondition()
                        {
                            Binding = new Binding("HasActivationsRemaining"),
                            Value = "True"
                        }
                    },
                    Setters = 
                    {
                        new Setter
                        {
                        Property = Label.IsVisibleProperty, 
                        Value = true
                        }
                    }
                };
                remainingLabel.Triggers.Add(remainingStringConverter);
                headerRightArea.Children.Add(remainingLabel);
                
                // Both areas land in row 0, in the columns set on them earlier.
                headerItemGrid.Children.Add(headerLeftArea);
                headerItemGrid.Children.Add(headerRightArea);

                var headerLine = new BoxView();
                headerLine.SetValue(Grid.RowProperty, 1);
                // Spanning both columns makes the line run the full card width. Because row 1 is
                // one unit tall, the result is a one-unit rule.
                headerLine.SetValue(Grid.ColumnSpanProperty, 2);
                headerLine.BackgroundColor = (Color) Application.Current.Resources["ColorSeperator"];
                headerItemGrid.Children.Add(headerLine);

                // The validation view gets no BindingContext of its own, so it inherits the cell's
                // item and sits below the rule.
                var headerTicketValidation = new ActivatedBookedTickets();
                headerTicketValidation.SetValue(Grid.RowProperty, 2);
                headerTicketValidation.SetValue(Grid.ColumnSpanProperty, 2);
                headerItemGrid.Children.Add(headerTicketValidation);

                headerItemContent.Content = headerItemGrid;
                headerFrame.Content = headerItemContent;

                #endregion

                // The outer frame is the cell's only view, so all spacing between rows comes from
                // its margin.
                cell.View = headerFrame;
                return cell;
            }
        }
        #endregion
    }
}
