/*
 * Builds the list cell for a claimed reward as a rounded card: the reward's content view on top, a
 * one-unit separator, then a footer labelled as used. The card binds to the item's Reward, so the
 * nested views inherit that context, and its colours and converter come from FindTemplateResource.
 */
using Dralenix.App.Resources;
using Dralenix.PassengerApp.Views.Templates;
using Xamarin.Forms;

namespace Dralenix.PassengerApp.Views.Account {
	public partial class RewardsPage : ContentPage {
		private ViewCell LoadRewardTemplate ()
		{
			var cell = new ViewCell ();

			var outerFrame = new Frame ();
			// Children now bind against the reward rather than the list item itself.
			outerFrame.SetBinding (BindableObject.BindingContextProperty, new Binding ("Reward"));
			outerFrame.Margin = new Thickness (15.0, 0.0, 15.0, 15.0);
			outerFrame.BorderColor = Color.Transparent;
			outerFrame.HasShadow = false;
			outerFrame.CornerRadius = 8f;
			// A one-unit padding over the separator colour, around an inner frame with radius 7,
			// shows as a thin rounded border (8 minus 1).
			outerFrame.Padding = new Thickness (1.0);
			outerFrame.BackgroundColor = (Color)FindTemplateResource ("ColorSeperator");

			var innerFrame = new Frame {
				HasShadow = false,
				Padding = new Thickness (0.0),
				CornerRadius = 7f,
				BorderColor = Color.Transparent,
			};

			var grid = new Grid ();
			grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1) });
			grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });

			// With no row set, it lands in row 0.
			grid.Children.Add (new RewardContentView ());

			var separator = new BoxView ();
			Grid.SetRow (separator, 1);
			separator.BackgroundColor = (Color)FindTemplateResource ("ColorSeperator");
			grid.Children.Add (separator);

			var footer = new StackLayout ();
			Grid.SetRow (footer, 2);
			footer.Padding = new Thickness (15.0);
			footer.Spacing = 10.0;
			footer.BackgroundColor = (Color)FindTemplateResource ("ColorBackground");

			var usedLabel = new Label ();
			// Path "." with AppResources.Used as source shows that text itself, passed through the
			// converter.
			usedLabel.SetBinding (Label.TextProperty, new Binding (".",
				converter: (IValueConverter)FindTemplateResource ("stringToUpperCaseStringConverter"),
				source: AppResources.Used));
			usedLabel.StyleClass = new System.Collections.Generic.List<string> (3) {
				"Center",
				"Bold",
				"Muted",
			};
			usedLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
			footer.Children.Add (usedLabel);

			grid.Children.Add (footer);
			innerFrame.Content = grid;
			outerFrame.Content = innerFrame;
			cell.View = outerFrame;
			return cell;
		}

		private object FindTemplateResource (string key)
		{
			// Page resources win, and application resources are the fallback.
			if (Resources != null && Resources.TryGetValue (key, out var value))
				return value;
			return Application.Current.Resources [key];
		}
	}
}
