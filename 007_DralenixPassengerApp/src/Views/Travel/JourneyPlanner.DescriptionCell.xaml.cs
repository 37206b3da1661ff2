/*
 * Builds a fresh ViewCell per call: a one-row grid holding a label bound to the item's
 * "description" value.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Dralenix.PassengerApp.Views.Travel
{
    public partial class JourneyPlanner : ContentPage
    {
        private static ViewCell CreateDescriptionCell()
        {
            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(15, 7.5),
                VerticalOptions = LayoutOptions.Fill,
                RowSpacing = 0
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var label = new Label
            {
                StyleClass = new List<string> { "NavbarText" }
            };
            // The path resolves against the cell's BindingContext at runtime, so a name mismatch
            // leaves the label blank without raising an error.
            label.SetBinding(Label.TextProperty, "description");
            grid.Children.Add(label);

            return new ViewCell { View = grid };
        }
    }
}
