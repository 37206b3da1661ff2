/*
 * Code-behind for a Grid-based component whose XAML is compiled at build time; construction just
 * loads that markup.
 */
using Dralenix.App.Services;
using Dralenix.App.Views;
using Dralenix.Config.Services;
using Dralenix.Companies.Services.VehicleInfoService;
using RiseToolkit.Connectivity.Extensions;
using RiseToolkit.Native.Definitions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VehicleStatusComponent : Grid
    {
        /// <summary>
        /// InitializeComponent builds the child elements from the XAML, so named elements stay null
        /// until it runs.
        /// </summary>
        public VehicleStatusComponent() => InitializeComponent();
    }
}
