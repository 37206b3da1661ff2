/*
 * Builds in code the cell used for each reward: a card with the reward's content view, a one-unit
 * separator, and a bottom row that shows either the promo code with a copy button or a muted "not
 * available" label, depending on the bound CanUseCode value. The outer frame binds its context to
 * the item's Reward property, so every inner binding resolves against that object. Colors and
 * converters come from GetResource, which checks the page's resources before the application's.
 */
using System.Collections.Generic;
using Dralenix.App.Resources;
using Dralenix.PassengerApp.Views.Templates;
using Xamarin.Forms;

namespace Dralenix.PassengerApp.Views.Account
{
	public partial class RewardsPage : ContentPage
	{
		private DataTemplate LoadDataTemplate()
		{
			// The factory runs for each created cell, so every cell gets its own view tree.
			var template = new DataTemplate(() =>
			{
				var grid = new Grid
				{
					RowDefinitions =
					{
						new RowDefinition { Height = GridLength.Auto },
						new RowDefinition { Height = 1 },
						new RowDefinition { Height = GridLength.Auto }
					}
				};

				grid.Children.Add(new RewardContentView());

				var separator = new BoxView
				{
					BackgroundColor = (Color)GetResource("ColorSeperator")
				};
				Grid.SetRow(separator, 1);
				grid.Children.Add(separator);

				var codeLayout = new StackLayout
				{
					Padding = 15,
					Spacing = 10
				};
				Grid.SetRow(codeLayout, 2);
				codeLayout.SetBinding(VisualElement.IsVisibleProperty, "CanUseCode");

				var codeLabel = new Label
				{
					StyleClass = new List<string> { "Center", "Bold" },
					FontSize = 20,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				// The path is relative to the Reward context set on the outer frame, and the
				// resource format string wraps the code text.
				codeLabel.SetBinding(Label.TextProperty, new Binding("Promocode.Code", stringFormat: AppResources.RewardUseCodeFormat));
				codeLayout.Children.Add(codeLabel);

				var copyButton = new Button
				{
					HorizontalOptions = LayoutOptions.Center,
					StyleClass = new List<string> { "Text", "Bold" },
					FontSize = 13
				};
				// A "." path with an explicit source binds to that source itself, so the text is
				// the constant resource string.
				copyButton.SetBinding(Button.TextProperty, new Binding(".", source: AppResources.CopyToClipboard));
				copyButton.SetBinding(Button.ImageSourceProperty, new Binding(".",
					converter: (IValueConverter)GetResource("FontAwesomeConverter"),
					converterParameter: GetResource("ColorPrimary"),
					source: "fas, copy"));
				// Using the page as source makes the command resolve on the page, while its
				// parameter still comes from the reward's code.
				copyButton.SetBinding(Button.CommandProperty, new Binding("CopyToClipboardCommand", source: this));
				copyButton.SetBinding(Button.CommandParameterProperty, "Promocode.Code");
				codeLayout.Children.Add(copyButton);

				grid.Children.Add(codeLayout);

				var unavailableLayout = new StackLayout
				{
					Padding = 15,
					Spacing = 10,
					BackgroundColor = (Color)GetResource("ColorBackground")
				};
				// Shares row 2 with codeLayout; its visibility is CanUseCode passed through the
				// BoolInverseConverter resource.
				Grid.SetRow(unavailableLayout, 2);
				unavailableLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanUseCode",
					converter: (IValueConverter)GetResource("BoolInverseConverter")));

				var unavailableLabel = new Label
				{
					StyleClass = new List<string> { "Center", "Bold", "Muted" },
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				unavailableLabel.SetBinding(Label.TextProperty, new Binding(".",
					converter: (IValueConverter)GetResource("stringToUpperCaseStringConverter"),
					source: AppResources.NotAvailable));
				unavailableLayout.Children.Add(unavailableLabel);

				grid.Children.Add(unavailableLayout);

				var innerFrame = new Frame
				{
					HasShadow = false,
					Padding = 0,
					CornerRadius = 7,
					BorderColor = Color.Transparent,
					Content = grid
				};

				// The one-unit padding over the separator-colored background shows as a border
				// around the inner frame, whose radius is one less.
				var outerFrame = new Frame
				{
					Margin = new Thickness(15, 0, 15, 15),
					BorderColor = Color.Transparent,
					HasShadow = false,
					CornerRadius = 8,
					Padding = 1,
					BackgroundColor = (Color)GetResource("ColorSeperator"),
					Content = innerFrame
				};
				outerFrame.SetBinding(BindableObject.BindingContextProperty, "Reward");

				return new ViewCell { View = outerFrame };
			});

			return template;
		}

		/// <summary>
		/// Page-level resources take precedence; keys not found there are read from
		/// Application.Current.Resources.
		/// </summary>
		private object GetResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;

			return Application.Current.Resources[key];
		}
	}
}
