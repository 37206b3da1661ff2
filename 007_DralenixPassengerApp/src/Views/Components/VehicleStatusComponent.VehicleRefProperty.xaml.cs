/*
 * Registers VehicleRef as a bindable string on the vehicle status grid, so XAML bindings can set
 * it and trigger a change callback.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VehicleStatusComponent : Grid
    {
        /// <summary>
        /// Bindings flow one way by default, the value starts null, and OnVehicleRefPropertyChanged
        /// runs whenever the value changes.
        /// </summary>
        public static readonly BindableProperty VehicleRefProperty = BindableProperty.Create(
            propertyName: nameof(VehicleRef),
            returnType: typeof(string),
            declaringType: typeof(VehicleStatusComponent),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.OneWay,
            validateValue: null,
            propertyChanged: OnVehicleRefPropertyChanged);
    }
}
