/*
 * Builds in code a horizontal row, with a seat icon and a text label, that shows how full a
 * vehicle is. The row's binding context comes from CurrentPage's Vehicle.Occupancy path, and each
 * child changes its look through data triggers keyed on that object's Status. Colours and the icon
 * converter are looked up by key, first in this component's resources and then in the
 * application's, so each key used here must exist in one of them. The small extension class lets a
 * binding be attached inside a single expression.
 */
using System.ComponentModel;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Dralenix.App.Resources;
using Dralenix.App.Services.Models.ApiV2.Response;

namespace Dralenix.PassengerApp.Views.Components
{
    /// <summary>Component used to display vehicle status.</summary>
    public partial class VehicleStatusComponent : Grid
    {
        /// <summary>
        /// Load data template function.
        /// </summary>
        private object LoadDataTemplate()
        {
            // WithBinding runs after the whole tree is built and sets the row's BindingContext,
            // which the children inherit, so their "Status" bindings resolve against the occupancy
            // object. For example, if Vehicle.Occupancy.Status is Medium, both Medium triggers
            // match and the icon and the text take the ColorWarning resource.
            return new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Spacing     = 3,

                Children =
                {
                    new Image()
                    {
                        // No Source is set here, so the icon gets one only when a trigger matches;
                        // a Status matching none of the four values leaves the image without a
                        // source and still visible.
                        WidthRequest    = 16,
                        HeightRequest   = 16,

                        Triggers =
                        {
                            new DataTrigger(typeof(Image))
                            {
                                // Each trigger's Value is the enum member's name, such as "Low"
                                // for VehicleOccupancy.Low. The NotAvailable trigger hides the
                                // icon even though it also assigns the grey source.
                                Binding = new Binding("Status"),
                                Value   = VehicleOccupancy.NotAvailable.ToString(),

                                Setters =
                                {
                                    new Setter { Property = IsVisibleProperty,    Value = false },
                                    new Setter { Property = Image.SourceProperty, Value = CreateIconBinding("ColorGrey") },
                                }
                            },
                            new DataTrigger(typeof(Image))
                            {
                                Binding = new Binding("Status"),
                                Value   = VehicleOccupancy.Low.ToString(),

                                Setters =
                                {
                                    new Setter { Property = IsVisibleProperty,    Value = true },
                                    new Setter { Property = Image.SourceProperty, Value = CreateIconBinding("ColorSuccess") },
                                }
                            },
                            new DataTrigger(typeof(Image))
                            {
                                Binding = new Binding("Status"),
                                Value   = VehicleOccupancy.Medium.ToString(),

                                Setters =
                                {
                                    new Setter { Property = IsVisibleProperty,    Value = true },
                                    new Setter { Property = Image.SourceProperty, Value = CreateIconBinding("ColorWarning") },
                                }
                            },
                            new DataTrigger(typeof(Image))
                            {
                                Binding = new Binding("Status"),
                                Value   = VehicleOccupancy.High.ToString(),

                                Setters =
                                {
                                    new Setter { Property = IsVisibleProperty,    Value = true },
                                    new Setter { Property = Image.SourceProperty, Value = CreateIconBinding("ColorDanger") },
                                }
                            },
                        }
                    },
                    new Label()
                    {
                        StyleClass      = new List<string> { "Small" },
                        LineBreakMode   = LineBreakMode.NoWrap,
                        VerticalTextAlignment = TextAlignment.Center,
                        Triggers =
                        {
                            new DataTrigger(typeof(Label))
                            {
                                // These triggers use the same four Status keys as the icon's, so
                                // the two children stay in step. NotAvailable hides the label and
                                // sets no text colour, while each other state sets both the text
                                // and a colour resource.
                                Binding = new Binding("Status"),
                                Value   = VehicleOccupancy.NotAvailable.ToString(),

                                Setters =
                                {
                                    new Setter { Property = Label.TextProperty, Value = "Unavailable" },
                                    new Setter { Property = IsVisibleProperty,  Value = false },
                                }
                            },
                            new DataTrigger(typeof(Label))
                            {
                                Binding = new Binding("Status"),
                                Value   = VehicleOccupancy.Low.ToString(),

                                Setters =
                                {
                                    new Setter { Property = Label.TextProperty,      Value = "Not busy" },
                                    new Setter { Property = Label.TextColorProperty, Value = GetStaticResource("ColorSuccess") },
                                    new Setter { Property = IsVisibleProperty,  Value = true },
                                }
                            },
                            new DataTrigger(typeof(Label))
                            {
                                Binding = new Binding("Status"),
                                Value   = VehicleOccupancy.Medium.ToString(),

                                Setters =
                                {
                                    new Setter { Property = Label.TextProperty,      Value = "Fairly busy" },
                                    new Setter { Property = Label.TextColorProperty, Value = GetStaticResource("ColorWarning") },
                                    new Setter { Property = IsVisibleProperty,  Value = true },
                                }
                            },
                            new DataTrigger(typeof(Label))
                            {
                                Binding = new Binding("Status"),
                                Value   = VehicleOccupancy.High.ToString(),

                                Setters =
                                {
                                    new Setter { Property = Label.TextProperty,      Value = "Busy" },
                                    new Setter { Property = Label.TextColorProperty, Value = GetStaticResource("ColorDanger") },
                                    new Setter { Property = IsVisibleProperty,  Value = true },
                                }
                            },
                        }
                    }
                }
            }
            .WithBinding(BindingContextProperty, new Binding("Vehicle.Occupancy", source: CurrentPage));
        }

        /// <summary>
        /// Creates the seat icon binding in the given colour.
        /// </summary>
        private Binding CreateIconBinding(string colorKey)
        {
            // The path "." with a literal source makes the bound value the string "fas, chair"
            // itself. FontAwesomeConverter receives that string with the colour resource as its
            // parameter and returns what is assigned to Image.Source. The cast fails if that
            // resource is not an IValueConverter.
            return new Binding(".",
                               converter: (IValueConverter)GetStaticResource("FontAwesomeConverter"),
                               converterParameter: GetStaticResource(colorKey),
                               source: "fas, chair");
        }

        /// <summary>
        /// Looks up a resource in this component and then in the application.
        /// </summary>
        private object GetStaticResource(string key)
        {
            // The null check and TryGetValue let a key missing from this component's resources
            // fall through to the application lookup instead of failing here.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            // Returns null when there is no current application, and that null then flows into the
            // setter or converter parameter.
            return Application.Current?.Resources[key];
        }
    }

    /// <summary>
    /// Holds the fluent helper used to attach the row's binding at the end of LoadDataTemplate.
    /// </summary>
    internal static class VehicleStatusComponentBindingExtensions
    {
        /// <summary>
        /// Sets a binding on the element and returns it.
        /// </summary>
        public static T WithBinding<T>(this T element, BindableProperty property, BindingBase binding) where T : BindableObject
        {
            // Applies the binding to the element before returning it, so the caller receives an
            // element that is already bound.
            element.SetBinding(property, binding);
            // Returning the same instance lets the call follow an object initializer directly, as
            // in LoadDataTemplate, where the built row and its binding form a single return
            // expression.
            return element;
        }
    }
}
