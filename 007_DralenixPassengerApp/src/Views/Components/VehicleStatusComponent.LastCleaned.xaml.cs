/*
 * Builds a data template for one horizontal row: a broom icon followed by a "Last cleaned" caption
 * for the vehicle. Converters and colours come from FindResource, so they are looked up each time
 * the template creates a row.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Components
{
    public partial class VehicleStatusComponent : Grid
    {
        private DataTemplate CreateLastCleanedTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 3d
                };
                // Bindings on the label below that have no source resolve against this context, so
                // their "Vehicle" paths are read from the element named "CurrentPage".
                layout.SetBinding(BindingContextProperty, new Binding(".", source: FindByName("CurrentPage")));

                var icon = new Image
                {
                    WidthRequest = 16d,
                    HeightRequest = 16d
                };
                // The literal "fas, broom" is the binding source, and path "." hands that string
                // itself to the converter, with the primary colour as its parameter.
                icon.SetBinding(Image.SourceProperty, new Binding(".",
                    converter: (IValueConverter)FindResource("FontAwesomeConverter"),
                    converterParameter: FindResource("ColorPrimary"),
                    source: "fas, broom"));
                layout.Children.Add(icon);

                var label = new Label
                {
                    StyleClass = new List<string> { "Small" },
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalTextAlignment = TextAlignment.Center
                };
                label.SetBinding(Label.TextProperty, new Binding("Vehicle.LastCleanedHumanised", stringFormat: "Last cleaned {0}"));
                // Only the caption is hidden, via NullToBoolConverter; the icon has no visibility
                // binding.
                label.SetBinding(IsVisibleProperty, new Binding("Vehicle.LastCleaned",
                    converter: (IValueConverter)FindResource("NullToBoolConverter")));
                layout.Children.Add(label);

                return layout;
            });
        }

        /// <summary>
        /// Checks this component's resources before the application's and returns null when neither
        /// has the key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
