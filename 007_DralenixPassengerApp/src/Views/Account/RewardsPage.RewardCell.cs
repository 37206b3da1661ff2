/*
 * Builds, in code, the list row that shows one reward: a ViewCell wrapping two nested frames and a
 * three-row grid holding the reward content, a thin separator and a bottom strip. The bottom strip
 * is either a tappable claim bar or a "points needed" label, chosen by the reward's CanClaim
 * value. Colours and converters come from FindResource, which looks through parentValues first and
 * then the application resources. FindByName locates the element named "CurrentPage", so the claim
 * tap can reach the page's command from inside the cell.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Dralenix.App.Resources;
using Dralenix.PassengerApp.Views.Templates;

namespace Dralenix.PassengerApp.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RewardsPage : ContentPage
    {
        private sealed partial class RewardCellTemplate
        {
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();

                // The 1-unit padding lets the separator-coloured background show around the inner
                // frame as a thin border. The inner corner radius of 7 is one less than the outer
                // 8, so the rounded corners stay parallel.
                var outerFrame = new Frame
                {
                    Margin = new Thickness(15, 0, 15, 15),
                    BorderColor = Color.Transparent,
                    HasShadow = false,
                    CornerRadius = 8f,
                    Padding = new Thickness(1),
                    BackgroundColor = (Color)FindResource("ColorSeperator")
                };
                // Every binding below (CanClaim, Points, RewardPointsNeeded, ".") is resolved
                // against the item's Reward object rather than against the list item itself.
                outerFrame.SetBinding(BindableObject.BindingContextProperty, new Binding("Reward"));

                var innerFrame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0),
                    CornerRadius = 7f,
                    BorderColor = Color.Transparent
                };

                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Row 1 is fixed at 1 unit high to hold the separator BoxView.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // No row is set, so the content view takes row 0.
                grid.Children.Add(new RewardContentView());

                var separator = new BoxView
                {
                    BackgroundColor = (Color)FindResource("ColorSeperator")
                };
                Grid.SetRow(separator, 1);
                grid.Children.Add(separator);

                var claimLayout = new StackLayout
                {
                    Padding = new Thickness(15),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 10,
                    BackgroundColor = (Color)FindResource("ColorPrimary")
                };
                // The claim bar and the points-needed strip share row 2. Their IsVisible bindings
                // are CanClaim and its inverse, so only one of them shows.
                Grid.SetRow(claimLayout, 2);
                claimLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanClaim"));

                var claimTap = new TapGestureRecognizer();
                // The command is read from the BindingContext of the page found by name, because
                // the cell's own context is the Reward, which has no command.
                claimTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ClaimReward_Command", source: FindByName("CurrentPage")));
                // "." passes the Reward object itself as the command parameter.
                claimTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                claimLayout.GestureRecognizers.Add(claimTap);

                var claimLabel = new Label
                {
                    TextColor = Color.White,
                    StyleClass = new List<string> { "Center", "Bold" },
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                claimLabel.SetBinding(Label.TextProperty, new Binding("Points",
                    converter: (IValueConverter)FindResource("stringToUpperCaseStringConverter"),
                    stringFormat: AppResources.RewardClaimFormat));
                claimLayout.Children.Add(claimLabel);
                grid.Children.Add(claimLayout);

                var pointsNeededLayout = new StackLayout
                {
                    Padding = new Thickness(15),
                    Spacing = 10,
                    BackgroundColor = (Color)FindResource("ColorBackground")
                };
                Grid.SetRow(pointsNeededLayout, 2);
                pointsNeededLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanClaim",
                    converter: (IValueConverter)FindResource("BoolInverseConverter")));

                var pointsNeededLabel = new Label
                {
                    StyleClass = new List<string> { "Center", "Bold", "Muted" },
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                pointsNeededLabel.SetBinding(Label.TextProperty, new Binding("RewardPointsNeeded",
                    converter: (IValueConverter)FindResource("stringToUpperCaseStringConverter"),
                    stringFormat: AppResources.RewardPointsNeededFormat));
                pointsNeededLayout.Children.Add(pointsNeededLabel);
                grid.Children.Add(pointsNeededLayout);

                innerFrame.Content = grid;
                outerFrame.Content = innerFrame;
                cell.View = outerFrame;
                return cell;
            }

            private object FindResource(string key)
            {
                // Ancestors are checked in parentValues order, and the first one whose Resources
                // holds the key wins.
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
                        return value;
                }

                // Application-level resources are the fallback when no ancestor defines the key.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;

                // A missing key throws, so building the cell fails instead of using a default
                // colour or converter.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }

            private object FindByName(string name)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is BindableObject bindable)
                    {
                        // The name scope may be null for an element, which the null-conditional
                        // call tolerates.
                        var scope = Xamarin.Forms.Internals.NameScope.GetNameScope(bindable);
                        var found = scope?.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }

                // Returns null when no ancestor's scope knows the name.
                return null;
            }
        }
    }
}
