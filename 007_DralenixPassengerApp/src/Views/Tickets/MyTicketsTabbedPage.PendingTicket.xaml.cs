using System.Collections.Generic;
using Dralenix.App.Converters;
using Dralenix.App.Resources;
using Xamarin.Forms;

namespace Dralenix.PassengerApp.Views.Tickets {
	public partial class MyTicketsTabbedPage {
		private sealed partial class PendingTicketTemplate {
			internal object[] parentValues;
			internal MyTicketsTabbedPage root;

			/// <summary>
			/// Builds a new cell per row; resource lookups go through FindResource, so keys must
			/// exist in parentValues or the application resources.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var ticketImage = new Image {
					WidthRequest = 54,
					HeightRequest = 54,
					Aspect = Aspect.AspectFill,
					HorizontalOptions = LayoutOptions.Center
				};
				ticketImage.SetBinding(Image.SourceProperty, new Binding("Image"));

				var priceLabel = new Label {
					StyleClass = new List<string> { "TicketText", "Center", "Bold" }
				};
				priceLabel.SetBinding(Label.TextProperty, new Binding("Price", converter: new PriceToGBPConverter()));
				// When Price matches "0", the trigger replaces the formatted price with the
				// upper-cased Free text.
				priceLabel.Triggers.Add(new DataTrigger(typeof(Label)) {
					Binding = new Binding("Price"),
					Value = "0",
					Setters = {
						new Setter {
							// The setter's value is a binding, so the Free text also passes
							// through the upper-case converter.
							Property = Label.TextProperty,
							Value = new Binding(".",
								converter: (IValueConverter)FindResource("stringToUpperCaseStringConverter"),
								source: AppResources.Free)
						}
					}
				});

				// Image and details are drawn at 30% opacity; the processing message below stays
				// fully opaque.
				var imageStack = new StackLayout {
					Margin = new Thickness(20, 20, 0, 20),
					Opacity = 0.3,
					Children = {
						ticketImage,
						priceLabel
					}
				};
				Grid.SetRow(imageStack, 0);
				Grid.SetColumn(imageStack, 0);

				var nameLabel = new Label {
					StyleClass = new List<string> { "TicketTitle" }
				};
				nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));

				var purchasedLabel = new Label {
					StyleClass = new List<string> { "TicketText" }
				};
				purchasedLabel.SetBinding(Label.TextProperty, new Binding("PurchasedDate", stringFormat: AppResources.PurchasedTitleStringFormat));

				var detailsStack = new StackLayout {
					Spacing = 5,
					Margin = new Thickness(20),
					Opacity = 0.3,
					Children = {
						nameLabel,
						purchasedLabel
					}
				};
				Grid.SetRow(detailsStack, 0);
				Grid.SetColumn(detailsStack, 1);

				var separator = new BoxView {
					BackgroundColor = (Color)FindResource("ColorSeperator")
				};
				// Row 0 of processingGrid is 1 unit high, so this BoxView draws as a thin divider.
				Grid.SetRow(separator, 0);

				var refreshIcon = new Image {
					WidthRequest = 16,
					HeightRequest = 16
				};
				refreshIcon.SetBinding(Image.SourceProperty, new Binding(".",
					converter: (IValueConverter)FindResource("FontAwesomeConverter"),
					converterParameter: FindResource("ColorPrimary"),
					source: "fas, sync-alt"));

				var refreshStack = new StackLayout {
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.Center,
					Children = {
						refreshIcon,
						new Label {
							Text = AppResources.PullToRefresh,
							VerticalTextAlignment = TextAlignment.Center,
							HorizontalTextAlignment = TextAlignment.Center
						}
					}
				};

				var processingStack = new StackLayout {
					HorizontalOptions = LayoutOptions.Center,
					Margin = new Thickness(10),
					Orientation = StackOrientation.Vertical,
					Spacing = 10,
					Children = {
						new Label {
							Text = AppResources.YourTicketIsBeingProcessed,
							VerticalTextAlignment = TextAlignment.Center,
							HorizontalTextAlignment = TextAlignment.Center
						},
						refreshStack
					}
				};
				Grid.SetRow(processingStack, 1);

				var processingGrid = new Grid {
					RowDefinitions = {
						new RowDefinition { Height = new GridLength(1) },
						new RowDefinition { Height = GridLength.Auto }
					},
					Children = {
						separator,
						processingStack
					}
				};
				// Below the image and details, spanning both columns.
				Grid.SetRow(processingGrid, 1);
				Grid.SetColumnSpan(processingGrid, 2);

				var contentGrid = new Grid {
					ColumnDefinitions = {
						new ColumnDefinition { Width = GridLength.Auto },
						new ColumnDefinition { Width = GridLength.Star }
					},
					RowDefinitions = {
						new RowDefinition { Height = GridLength.Auto },
						new RowDefinition { Height = GridLength.Auto }
					},
					Children = {
						imageStack,
						detailsStack,
						processingGrid
					}
				};

				var innerFrame = new Frame {
					HasShadow = false,
					Padding = new Thickness(0),
					CornerRadius = 7f,
					BorderColor = Color.Transparent,
					Content = contentGrid
				};

				// Padding 1 in the separator colour makes a 1-unit border; the inner radius of 7 =
				// 8 − 1 keeps the corners matching.
				var outerFrame = new Frame {
					Margin = new Thickness(15, 0, 15, 15),
					BorderColor = Color.Transparent,
					HasShadow = false,
					CornerRadius = 8f,
					Padding = new Thickness(1),
					BackgroundColor = (Color)FindResource("ColorSeperator"),
					Content = innerFrame
				};

				var rowGrid = new Grid {
					BackgroundColor = Color.Transparent,
					Children = {
						outerFrame
					}
				};
				// Recent tickets get a white backdrop behind the card; others stay transparent.
				rowGrid.Triggers.Add(new DataTrigger(typeof(Grid)) {
					Binding = new Binding("IsRecent"),
					Value = "true",
					Setters = {
						new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White }
					}
				});

				return new ViewCell {
					View = new StackLayout {
						Spacing = 0,
						Children = {
							rowGrid
						}
					}
				};
			}

			/// <summary>
			/// Searches parentValues in order (element resources, then dictionaries), then the
			/// application resources; the first match wins and a missing key throws
			/// KeyNotFoundException. The DataTemplate entry matches neither type and is skipped.
			/// </summary>
			private object FindResource(string key)
			{
				object value;
				foreach (var parent in parentValues)
				{
					if (parent is VisualElement element && element.Resources.TryGetValue(key, out value))
						return value;
					if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out value))
						return value;
				}
				if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
					return value;
				throw new KeyNotFoundException(key);
			}
		}
	}
}
