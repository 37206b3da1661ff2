/*
 * Shows live bus positions on a map, with a swipeable list of services that have live data. The
 * constructor centres the map on the company's default location. OnAppearing starts a polling loop
 * that waits five seconds, fetches services and bus positions in parallel, rebuilds the bus pins
 * on the main thread, and then schedules the next round. isShowingPage and liveBusesGeneration are
 * shared with the timer callbacks and end a loop once the page hides or a newer loop starts.
 * Tapping a pin fills BusModal and recentres the map, while swipes animate the list between
 * hidden, a third of the screen and full height.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Maps;

using Dralenix.App;
using Dralenix.App.Extensions;
using Dralenix.App.Controls;
using Dralenix.App.Services.Models;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.Api.Response.NextStop;
using Dralenix.PassengerApp.Helpers;
using Dralenix.App.ViewModels.Travel;

using Dralenix.PassengerApp.Views.Components;

using Xamarin.Essentials;

namespace Dralenix.PassengerApp.Views.Travel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusTrackerOverviewPage : ContentPage
    {
        /// <summary>
        /// Holds the last API result; RenderBuses narrows it in place when a service is selected,
        /// and BusSelected looks tapped vehicles up in it.
        /// </summary>
        List<LiveBusInfoModel> BusList;
        Position CompanyPosition;
        DisplayInfo mainDisplayInfo;
        GeolocationRequest _GeoRequest;
        /// <summary>
        /// Valid only after the constructor assigns BindingContext, so nothing that reads ViewModel
        /// may run before that.
        /// </summary>
        BusServicesViewModel ViewModel => (BusServicesViewModel)BindingContext;
        bool isShowingPage;
        /// <summary>
        /// Bumped on every appearance; each timer chain captures the value it started with and
        /// stops once the two differ, so reappearing never leaves two polling loops running.
        /// </summary>
        int liveBusesGeneration;

        /*
         * This avoids the bounds map jumping on data updates
         */
        private bool firstLoad = true;

        public BusTrackerOverviewPage ()
        {
            MyMap = new BusTrackerMap();
            // The view model is bound before InitializeComponent, so XAML bindings see IsLoading
            // as true until GetLiveData first completes.
            BindingContext = new BusServicesViewModel { IsLoading = true };
            InitializeComponent();

            // TranslationY starts at 0, so this first toggle slides the search bar up to -100 and
            // clears SearchString, which is why ViewModel must already exist.
            ToggleSearchBar();

            CompanyPosition = new Position(
                App.Current.CompanyConfiguration.Company.DefaultLocation.Latitude,
                App.Current.CompanyConfiguration.Company.DefaultLocation.Longitude
            );
            // Same four-mile view that ResetMapZoom falls back to when it has neither a user
            // location nor buses.
            MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(CompanyPosition, Distance.FromMiles(4)));

            // Cached for OnSwiped, which derives list heights from the screen size and density.
            mainDisplayInfo = DeviceDisplay.MainDisplayInfo;

            // Not awaited, so construction finishes while the location lookup is still running.
            SetMapUserLocation();
        }

        protected override void OnDisappearing()
        {
            // The timer chain checks this before rescheduling; a fetch already in flight still
            // completes and renders.
            isShowingPage = false;
            base.OnDisappearing();
        }

        protected async override void OnAppearing()
        {
            isShowingPage = true;

            // Force a hard reload of the map when the
            // theme and traffic layer changes
            Device.BeginInvokeOnMainThread(() =>
            {
                MyMap.MapType = Xamarin.Forms.Maps.MapType.Street;
                MyMap.TrafficEnabled = App.Current.CompanyConfiguration.AppConfiguration.DralenixPassenger.MapTrafficLayer;
                Menu.HighlightMenu("travel");
            });

            // Invalidates any chain started on an earlier appearance before the new one begins.
            liveBusesGeneration++;
            StartLiveBusesTimer();
            ItemList.HeightRequest = 0;
            
            base.OnAppearing();
        }

        private async void SetMapUserLocation()
        {
            try
            {
                // Kept in _GeoRequest because ResetMapZoom reuses the same accuracy and 200 ms
                // timeout.
                _GeoRequest = new GeolocationRequest(GeolocationAccuracy.Best, TimeSpan.FromMilliseconds(200));
                var location = await Geolocation.GetLocationAsync(_GeoRequest);
                // The user marker is enabled only when a fix arrives; a timeout or a refused
                // permission is swallowed and leaves it off.
                if (location != null)
                    MyMap.IsShowingUser = true;
            }
            catch (Exception err) { }
        }

        private void StartLiveBusesTimer() {
            // Captured once so every restart in this chain compares against the generation it
            // began with.
            int generation = liveBusesGeneration;
            Device.StartTimer(TimeSpan.FromSeconds(5), () =>
            {
                // Load the data, then restart the timer
                System.Threading.Tasks.Task.Factory.StartNew(async () =>
                {
                    await GetLiveData();
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Only continue the timer whilst showing the page
                        if (isShowingPage && generation == liveBusesGeneration)
                            StartLiveBusesTimer();
                    });
                });
                // Returning false makes each timer fire once; repetition comes only from the
                // restart above.
                return false;
            });
        }

        private async Task GetLiveData() {
            // Both requests run concurrently, and because each one catches its own exceptions,
            // WhenAll always completes and IsLoading is cleared.
            await Task.WhenAll(
                GetLiveServices(),
                GetLiveBuses()
            );
            ViewModel.IsLoading = false;
        }

        private async Task GetLiveBuses()
        {
            try
            {
                var results = await App.Current.ApiService.LiveBusesRealTime(
                    ViewModel.SelectedService?.Service,
                    ViewModel.SelectedService?.TicketerCode,
                    "km",
                    App.Current.SettingsService.Region?.Name,
                    false
                );

                // Assigned before Success is checked; on a failed call the pins are not redrawn,
                // but BusList, and with it BusSelected's lookups, still take whatever Result
                // holds.
                BusList = results.Result;

                if (results.Success) {
                    if (results.Result == null || !results.Result.Any()) ViewModel.NoServices = true;
                    else ViewModel.NoServices = false;

                    // Passes false, yet the first render after load or selection still zooms,
                    // because firstLoad is true then.
                    RenderBuses(false);
                }
            } catch (Exception) {
            }
        }
        
        private async Task GetLiveServices() {
            try
            {
                // Only services flagged HasLiveBusData reach the list, each converted with the
                // current region id.
                var services = await App.Current.DataManagementService.GetServices();

                if (services.Success)
                {
                    // Set this on the main thread incase we are overwriting it
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ViewModel.Items = new ObservableCollection<BusServiceItemViewModel>(
                            services.Result
                                .Where(x => x.HasLiveBusData)
                                .Select(x => BusServiceItemViewModel.Convert(x, App.Current.SettingsService.Region?.Id))
                                .ToList()
                        );
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // A failed call empties the list rather than keeping stale services.
                        ViewModel.Items = new ObservableCollection<BusServiceItemViewModel>();
                    });
                } 
            } catch (Exception) {
            }
        }

        private void RenderBuses(bool zoomToBuses = false)
        {
            // Nothing is drawn until the first bus fetch has set BusList.
            if (BusList == null) { return; }

            // If service is selected we slim the buses down
            if (ViewModel.SelectedService != null)
            {
                // Overwrites BusList itself, so after narrowing only that service's buses can be
                // found when a pin is tapped, until the next fetch.
                BusList = BusList
                    .Where(x => x.LineRef == ViewModel.SelectedService.Service)
                    .ToList();
            }

            // Check if we are filtering
            List<string> filteredItems = ViewModel.FilteredItems == null ?
                BusList.Select(x => x.TicketMachineServiceCode).ToList() :
                ViewModel.FilteredItems.Select(x => x.TicketerCode).ToList();
            // A Bearing that does not parse becomes -1.
            List<BusPin> buses = BusList.Where(x => filteredItems.IndexOf(x.TicketMachineServiceCode) >= 0)
                .Select(s => new BusPin
                {
                    Type = PinType.Generic,
                    Position = StringExtension.GetPosition(s.Latitude, s.Longitude),
                    Label = s.LineRef,
                    VehicleRef = s.VehicleRef,
                    Bearing = double.TryParse(s.Bearing, out double d) ? d : -1
                }).ToList();

            Device.BeginInvokeOnMainThread(() =>
            {
                // Set before the pins are rebuilt so ResetMapZoom fits to these new positions.
                MyMap.BusLocations = buses;
                // Removes only BusPin instances, leaving pins of any other type on the map.
                MyMap.ClearPins(typeof(BusPin));

                foreach (var bus in buses)
                {
                    // Each rebuilt pin gets a fresh handler; the default info window is suppressed
                    // and the vehicle reference is read from the tapped pin.
                    bus.MarkerClicked += async (s, args) =>
                    {
                        args.HideInfoWindow = true;
                        string vehicle = ((BusPin)s).VehicleRef;
                        await BusSelected(vehicle);
                    };

                    MyMap.Pins.Add(bus);
                }

                // The map moves only on the first render after load or selection, or on request,
                // so the five-second refreshes leave the user's view alone.
                if (firstLoad || zoomToBuses)
                {
                    firstLoad = false;
                    ResetMapZoom(zoomToBuses);
                }
            });
        }
        
        private async Task BusSelected(string vehicle)
        {
            try
            {
                LiveBusInfoModel SelectedVehicle = BusList.Find(x => x.VehicleRef == vehicle);
                // Matches the service by ticketer code; SelectedService stays null if no listed
                // service has that code.
                BusServiceItemViewModel SelectedService = ViewModel.Items.ToList().Find(x =>
                    x.TicketerCode == SelectedVehicle.TicketMachineServiceCode
                );

                Device.BeginInvokeOnMainThread(() =>
                {
                    BusModal.Vehicle = SelectedVehicle;
                    BusModal.Service = SelectedService;

                    MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(
                        StringExtension.GetPosition(SelectedVehicle.Latitude, SelectedVehicle.Longitude), Distance.FromMiles(1)
                    ));
                    MyMap.SetOffsetCentre(0, (float)(MyMap.Height - 20));
                });
                // A simulated downward swipe shrinks the list, or hides it when it is a third of
                // the screen or smaller, so the map is visible around the chosen bus.
                OnSwiped(null, new SwipedEventArgs(null, Xamarin.Forms.SwipeDirection.Down));
            }
            catch (Exception err) { }
        }

        private async void Item_Selected(object sender, SelectedItemChangedEventArgs e)
        {
            // Deselect
            if (e.SelectedItem == null) return;

            object item = e.SelectedItem;
            if (item is BusServiceItemViewModel service)
            {
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    // firstLoad makes the next render zoom again; SelectedService narrows the
                    // polled buses while the service page is open and is cleared once that
                    // navigation call returns.
                    firstLoad = true;
                    ViewModel.SelectedService = service;
                    await NavigationHelper.BusServicesPage(service);
                    ViewModel.SelectedService = null;
                });
            }

            ((ListView) sender).SelectedItem = null;
        }

        /// <summary>
        /// Requires SelectedService to be non-null, because its Service and TicketerCode are read
        /// without checks.
        /// </summary>
        private async Task RouteInfo() {
            var results = await App.Current.ApiService.BusesOperatorServiceRouteOptional(
                ViewModel.SelectedService.Service,
                ViewModel.SelectedRegion,
                true,
                ViewModel.SelectedService.TicketerCode
            );

            if (!results.Success) { return; }
            IEnumerable<RoutePlanBusStopSummary> result = results.Result?.RoutePlanModel;
            if (result == null || !result.Any()) { return; }
            // The old route is cleared only once a non-empty result has arrived, so a failed call
            // keeps the previous line.
            MyMap.RouteCoordinates.Clear();

            // Convert to waypoints
            var waypoints = result.Select(s => new WaypointItemModel {
                Latitude = s.Latitude,
                Longitude = s.Longitude
            }).Where(z => z.Latitude != 0 && z.Longitude != 0).ToList();
            MyMap.RouteCoordinates = WaypointGroup.Convert(waypoints);
        }

        private bool HasBusStops(ServiceWidgetViewModel result)
        {
            // True only when the plan exists and holds at least one stop.
            return result?.RoutePlanModel != null && result.RoutePlanModel.Any();
        }
        
        void OnSwiped(object sender, SwipedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Action<double> callback = input => ItemList.HeightRequest = input;
                double inputValue = ItemList.Height;
                // One third of the screen in device-independent units; for example, 2400 px at
                // density 3 gives 800, so 266.7.
                double tempMaxHeight = mainDisplayInfo.Height / mainDisplayInfo.Density / 3;
                uint length = 16;
                uint time = 400;
                Easing easing = Easing.SpringOut;

                switch (e.Direction)
                {
                    // Swiping up from a third or more expands to full screen height; from below a
                    // third it opens to a third, and the modal status is hidden either way.
                    case Xamarin.Forms.SwipeDirection.Up:
                        BusModal.HasStatus = false;
                        if (inputValue >= tempMaxHeight)
                        {
                            ItemList.Animate("HeightRequest", callback, inputValue, mainDisplayInfo.Height / mainDisplayInfo.Density, length, time, easing, null, null);
                        }
                        else
                        {
                            ItemList.Animate("HeightRequest", callback, inputValue, tempMaxHeight, length, time, easing, null, null);
                        }
                        break;
                    // Swiping down from above a third settles at a third; from a third or less the
                    // list collapses to zero and the modal status is shown again.
                    case Xamarin.Forms.SwipeDirection.Down:
                        if (inputValue > tempMaxHeight)
                        {
                            ItemList.Animate("HeightRequest", callback, inputValue, tempMaxHeight, length, time, easing, null, null);
                        }
                        else
                        {
                            // To hide, too small
                            ItemList.Animate("HeightRequest", callback, inputValue, 0, length, time, easing, null, null);
                            BusModal.HasStatus = true;
                        }
                        break;
                }
            });
        }
        
        void ResizeList(object sender, EventArgs e) {
            // A visible list is sent down and a hidden one up, so a full-height list takes two
            // taps to hide.
            OnSwiped(sender, new SwipedEventArgs(null, ItemList.Height > 0 ? Xamarin.Forms.SwipeDirection.Down : Xamarin.Forms.SwipeDirection.Up));
        }

        private void ShowHideSearchClicked(object sender, EventArgs e)
        {
            ToggleSearchBar();
        }

        private async void ToggleSearchBar()
        {
            // A TranslationY of 0 means the bar is shown, so this flips between 0 and -100.
            int moveToHeight = Searchbar.TranslationY == 0 ? -100 : 0;
            bool show = moveToHeight == 0;

            Searchbar.FadeTo(show ? 1 : 0.5, 300);
            Searchbar.TranslateTo(0, moveToHeight, 300, Easing.CubicInOut);
            Searchbar.HeightRequest = show ? 60 : 0;

            if (show)
            {
                Searchbar.Focus();
            }
            else
            {
                Searchbar.Unfocus();
                // Hiding the bar also clears the search text.
                ViewModel.SearchString = "";
            }
        }

        private void Searchbar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The open bus detail is dropped and the pins redrawn with zoom, so the map fits
            // whatever buses the new search leaves.
            BusModal.Vehicle = null;
            BusModal.Service = null;
            RenderBuses(true);
        }

        private void UnselectBus(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Undoes the offset applied in BusSelected before fitting the map to the buses.
                MyMap.ResetOffsetCenter();
                ResetMapZoom(true);
            });
        }

        private async void ResetMapZoom(bool toBuses = false)
        {
            try
            {
                // Exceptions are used for control flow: a bus zoom request, a missing fix or a
                // failed lookup all land in the catch, which fits to the buses or falls back to
                // the company position.
                if (toBuses) throw new Exception("No worries, do the bus thing in the catch");
                var location = await Geolocation.GetLocationAsync(_GeoRequest);
                if (location != null)
                {
                    MyMap.MoveToRegionWithZoom(new List<Position> {
                        new Position(location.Latitude, location.Longitude)
                    });
                } else {
                    throw new Exception("No worries, do the bus thing in the catch");
                }
            }
            catch (Exception err)
            {
                if (MyMap.BusLocations != null && MyMap.BusLocations.Any())
                {
                    MyMap.MoveToRegionWithZoom(MyMap.BusLocations.Select(x => x.Position).ToList());
                }
                else
                {
                    MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(CompanyPosition, Distance.FromMiles(4))); // Reset back to start position
                }
            }
        }
    }
}
