/*
 * Code-behind for a navigation page: the constructor builds the XAML controls, binds a
 * NavigationViewModel that is handed the page itself, then initializes shared map state and the
 * popup map for this page's Map control.
 */
using Dralenix.PassengerApp.Map;
using Dralenix.PassengerApp.Utils;
using Dralenix.PassengerApp.ViewModels;
using Dralenix.App.Controls;
using Dralenix.App.Controls.MapPopup;
using Dralenix.App.Services.Activity;
using Dralenix.App.Services.Bt;
using Dralenix.NextStop;
using RiseToolkit.Connectivity.Offline;
using RiseToolkit.GoogleServices.GeoLocation;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Dralenix.PassengerApp.Views.Navigation
{
    public partial class NavigationPage
    {
        public NavigationPage()
        {
            InitializeComponent();
            BindingContext = new NavigationViewModel(this);

            MapState.Init(Map);
            PopupMap.Init();
        }
    }
}
