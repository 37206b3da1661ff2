/*
 * Shows live departures for one bus stop in a list over a map centred on that stop. The
 * constructor taking a stop builds the DeparturesViewModel binding context and the main map pin.
 * OnAppearing sets up the map, starts the departure refresh and the nearby-stop lookup without
 * awaiting either, and starts the view model's timer, which OnDisappearing cancels. Nearby stops
 * become tappable pins whose taps fill BusStopModal and resize the list. The list height animates
 * between zero, a third of the screen and the full screen, and the save button toggles the stop in
 * favourites keyed by stop code and region.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Linq;
using Dralenix.App.Controls;
using Dralenix.App.Extensions;
using Dralenix.App.Location.Models;
using Dralenix.App.Resources;
using Dralenix.App.Services.Helpers;
using Dralenix.App.Services.Models.ApiV2.Request;
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.Utils;
using Dralenix.App.ViewModels.Account;
using Dralenix.App.ViewModels.Travel;
using Dralenix.PassengerApp.Helpers;
using Dralenix.PassengerApp.Views.Components;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Travel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusStopDeparturesPage : ContentPage
    {
        /// <summary>
        /// Holds the unfiltered nearby-stops result, which can include this page's own stop.
        /// BusStopSelected looks up tapped codes here, so it stays null until GetNearbyStops gets a
        /// non-empty result.
        /// </summary>
        private List<BusStopDepartureModel> OtherStops;
        private BusStopPin ThisStop;
        private BusStopViewModel BusStop;
        /// <summary>
        /// Only the constructor taking a stop assigns BindingContext, so every member that reads
        /// ViewModel relies on that constructor having run.
        /// </summary>
        private DeparturesViewModel ViewModel => (DeparturesViewModel)BindingContext;
        public DisplayInfo mainDisplayInfo { get; set; }

        /// <summary>
        /// Sets no BindingContext, ThisStop or BusStop, so the members that use them have nothing
        /// to work with when this constructor is used.
        /// </summary>
        public BusStopDeparturesPage()
        {
            Title = "Departures";
            InitializeComponent();
            mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
        }

        public BusStopDeparturesPage(BusStopViewModel busStop)
        {
            BusStop = busStop;
            
            MyMap = new BusTrackerMap();

            Title = busStop.Name;

            BindingContext = new DeparturesViewModel()
            {
                Atcocode = busStop.Atcocode,
                Name = busStop.Name,
                Location = new LocationModel(busStop.Latitude, busStop.Longitude),
                IsSaved = Dralenix.App.Utils.Favourites.IsBusStopSaved(busStop.Atcocode, App.Current.SettingsService.Region?.Id)
            };

            InitializeComponent();

            // This pin is the Main-type marker for the page's own stop. GetNearbyStops filters
            // this stop out of the nearby results and appends this pin, so it survives when the
            // pins are cleared.
            ThisStop = new BusStopPin
            {
                Position = new Position(busStop.Latitude, busStop.Longitude),
                Type = BusStopPinType.Main,
                Atcocode = busStop.Atcocode,
                Label = busStop.Name,
                LocalityIndicatorOrBearing = busStop.LocalityIndicatorOrBearing
            };

            mainDisplayInfo = DeviceDisplay.MainDisplayInfo;

            // Runs without being awaited, so the user's position is shown later, and only if a
            // location fix arrives.
            SetMapUserLocation();
        }

        /// <summary>
        /// Chains to the stop constructor first, so the binding context exists before Service and
        /// Direction are set on it.
        /// </summary>
        public BusStopDeparturesPage(BusStopViewModel busStop, BusServiceItemViewModel service, DirectionEnum tripDirection) : this(busStop)
        {
            ViewModel.Service = service;
            ViewModel.Direction = tripDirection;

            // Raised explicitly so bindings on Service update after the assignment.
            ViewModel.RaisePropertyChanged(() => ViewModel.Service);
        }

        protected override async void OnAppearing()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                MyMap.MapType = MapType.Street;

                // Centres on the stop with a 0.1 mile radius.
                MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(ThisStop.Position, Distance.FromMiles(0.1)));

                MyMap.TrafficEnabled = App.Current.CompanyConfiguration.AppConfiguration.DralenixPassenger.MapTrafficLayer;

                // At first only the main stop is shown; GetNearbyStops replaces this list once its
                // results arrive.
                MyMap.BusStops = new List<BusStopPin>() { ThisStop };
                MyMap.Pins.Add(ThisStop);

                // Converts pixels to device-independent units and takes a third. A 2400 px display
                // at density 3 is 800 units, so the list starts at about 266.67.
                ItemList.HeightRequest = mainDisplayInfo.Height / mainDisplayInfo.Density / 3;
            });

            // Neither task is awaited, so both run alongside the timer start; each one catches its
            // own exceptions.
            RefreshDeparturesCommandAsync();
            GetNearbyStops();

            ViewModel.StartTimer();

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            ViewModel.CancelTimer();

            base.OnDisappearing();
        }

        private async Task GetNearbyStops()
        {
            try
            {
                // Coordinates are formatted with the invariant culture so the decimal separator is
                // a dot whatever the device locale.
                BusStopListModel departures = await App.Current.NextStopApiService.StopsNearbyAsync(ThisStop.Position.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture), ThisStop.Position.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture), false, 5);

                // When the result is empty, the map keeps only the main pin and OtherStops keeps
                // its previous value.
                if (departures.Items.Any())
                {
                    OtherStops = departures.Items;

                    List<BusStopPin> allStops = OtherStops.Where(x=> x.Atcocode != this.ThisStop.Atcocode).Select(x => new BusStopPin
                    {
                        Position = StringExtension.GetPosition(x.Location.Latitude, x.Location.Longitude),
                        Atcocode = x.Atcocode,
                        LocalityIndicatorOrBearing = StringHelper.LocalityIndicatorOrBearing(x.Locality, x.Indicator, x.Bearing),
                        Label = x.Name,
                        Type = BusStopPinType.Other
                    }).ToList();

                    allStops.Add(ThisStop);

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Every BusStopPin is removed before the pins are re-added, so a second
                        // run does not stack duplicate markers.
                        MyMap.ClearPins(typeof(BusStopPin));

                        MyMap.BusStops = allStops;

                        foreach (BusStopPin stop in MyMap.BusStops)
                        {
                            stop.MarkerClicked += new EventHandler<PinClickedEventArgs>(async(object s, PinClickedEventArgs args) =>
                            {
                                // Suppresses the default info window; the tap is handled by
                                // BusStopSelected instead.
                                args.HideInfoWindow = true;

                                string atcocode = ((BusStopPin)s).Atcocode;

                                await BusStopSelected(atcocode);
                            });

                            MyMap.Pins.Add(stop);                   
                        }
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Looks the code up in OtherStops, moves the map there and shrinks the list. If the code
        /// is not found, First throws and the empty catch leaves the page unchanged.
        /// </summary>
        private async Task BusStopSelected(string atcocode)
        {
            try
            {
                BusStopDepartureModel stop = OtherStops.First(x => x.Atcocode == atcocode);

                BusStopModal.BusStop = BusStopViewModel.Convert(stop);

                double latitude = BusStopModal.BusStop.Latitude;
                double longitude = BusStopModal.BusStop.Longitude;

                MyMap.MoveToRegionWithZoom(new List<Position>() { new Position(latitude, longitude) });

                // A synthetic downward swipe shrinks a list taller than the default to a third of
                // the screen, or collapses it to zero, so the map shows.
                OnSwiped(null, new SwipedEventArgs(null, SwipeDirection.Down));
            }
            catch (Exception)
            {
            }
        }

        private async void SetMapUserLocation()
        {
            try
            {
                // Asks for best accuracy with a two-second timeout. A timeout, a refused
                // permission or any other failure is swallowed, and the user's position then stays
                // hidden.
                var request = new GeolocationRequest(GeolocationAccuracy.Best, TimeSpan.FromSeconds(2));
                Location location = await Geolocation.GetLocationAsync(request);

                if (location != null)
                {
                    MyMap.IsShowingUser = true;
                }
            }
            catch (Exception)
            {
            }
        }

        public ICommand RefreshDeparturesCommand
        {
            get
            {
                // Each read of the property returns a new Command that wraps the same refresh.
                return new Command(async () =>
                {
                    await RefreshDeparturesCommandAsync();
                });
            }
        }

        private async Task RefreshDeparturesCommandAsync()
        {
            try
            {
                // When offline nothing is fetched, but the finally block still clears the loading
                // flag.
                if (await App.IsOnline())
                {
                    ViewModel.IsLoadingDepartures = true;

                    BusStopDepartureModel departures = await App.Current.NextStopApiService.DeparturesAsync(ViewModel.Atcocode);

                    // Stamped as soon as the response arrives, even when it holds no departures.
                    ViewModel.LastRefreshed = DateTime.Now;

                    if (!departures.Items.Any())
                    {
                        if (departures.NextDeparture != null)
                        {
                            // The next departure is preferred over the last one. The format gives
                            // the weekday name, a comma and 24-hour time, for example "Monday,
                            // 07:45".
                            ViewModel.NoDepartures = string.Format(AppResources.NextDepartureIsOn, departures.NextDeparture.LineName, departures.NextDeparture.DepartureTime.ToString("dddd',' HH:mm"));
                        }
                        else if(departures.LastDeparture != null)
                        {
                            ViewModel.NoDepartures = string.Format(AppResources.LastDepartureDate, departures.LastDeparture.LineName, departures.LastDeparture.DepartureTime.ToString("HH:mm"));
                        }
                        else
                        {
                            ViewModel.NoDepartures = AppResources.NoDeparturesToday;
                        }
                    }
                    else
                    {
                        // Not awaited; the Departures collection is replaced on the main thread.
                        Device.InvokeOnMainThreadAsync(() =>
                        {
                            ViewModel.Departures = new System.Collections.ObjectModel.ObservableCollection<DepartureViewModel>(departures.Items.Select(x => new DepartureViewModel(x)).ToList());
                        });
                    }
                }
            }
            catch (Exception exception)
            {
                // The exception text is shown in place of the departures.
                ViewModel.NoDepartures = string.Format(ErrorResources.CannotGetDepartures, exception.Message);
            }
            finally
            {
                ViewModel.IsLoadingDepartures = false;
            }
        }

        /// <summary>
        /// Clears the selection so rows never stay highlighted and the same row can be tapped
        /// again. The null check returns early when that reset raises this event a second time.
        /// </summary>
        private async void Item_Selected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return;
            }

            ((ListView)sender).SelectedItem = null;
        }

        private void Save_Clicked(object sender, EventArgs e)
        {
            if (ViewModel.IsSaved)
            {
                // Edits a copy of the favourites list and then assigns the whole list back through
                // the BusStops setter.
                List<BusStopModel> favourites = Favourites.BusStops.ToList();

                // Removes every entry that matches both code and region, so duplicates are removed
                // too.
                favourites.RemoveAll(x => x.Atcocode == ViewModel.Atcocode && x.RegionId == App.Current.SettingsService.Region?.Id);

                Favourites.BusStops = favourites;

                ViewModel.IsSaved = false;

                Modal.Success(AppResources.Removed, AppResources.RemovedToFavourites);
            }
            else
            {
                List<BusStopModel> favourites = Favourites.BusStops.ToList();

                // Guards against adding the same stop twice for the same region.
                if (!favourites.Any(x => x.Atcocode == ViewModel.Atcocode && x.RegionId == App.Current.SettingsService.Region?.Id))
                {
                    favourites.Add(new BusStopModel(ViewModel.Atcocode, ViewModel.Name, ViewModel.Location, App.Current.SettingsService.Region?.Id));

                    Favourites.BusStops = favourites;
                }

                ViewModel.IsSaved = true;

                Modal.Success(AppResources.Saved, AppResources.AddedToFavourites);
            }
        }

        private void OnSwiped(object sender, SwipedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Action<double> func = (double input) =>
                {
                    ItemList.HeightRequest = input;
                };

                double start = ItemList.Height;
                double defaultHeight = mainDisplayInfo.Height / mainDisplayInfo.Density / 3;
                // Animate takes the rate as milliseconds per frame and the length as total
                // milliseconds, so this is about 25 frames over 400 ms.
                uint rate = 16;
                uint length = 400;
                Easing easing = Easing.SpringOut;

                switch (e.Direction)
                {
                    // Going up, a list at or above the default height expands to the full screen
                    // height; a shorter list grows to the default. With 800 units, 266.67 grows to
                    // 800 and 0 grows to 266.67.
                    case SwipeDirection.Up:
                        if (start >= defaultHeight)
                        {
                            ItemList.Animate("HeightRequest", func, start, mainDisplayInfo.Height / mainDisplayInfo.Density, rate, length, easing);
                        }
                        else
                        {
                            ItemList.Animate("HeightRequest", func, start, defaultHeight, rate, length, easing);
                        }
                        break;
                    // Going down, a list above the default height shrinks to the default; one at
                    // or below it collapses to zero.
                    case SwipeDirection.Down:
                        if (start > defaultHeight)
                        {
                            ItemList.Animate("HeightRequest", func, start, defaultHeight, rate, length, easing);
                        }
                        else
                        {
                            ItemList.Animate("HeightRequest", func, start, 0, rate, length, easing);
                        }
                        break;
                    default:
                        break;
                }
            });
        }

        private void ResizeList(object sender, EventArgs e)
        {
            // Works as a toggle: a visible list is treated as a downward swipe and a collapsed one
            // as an upward swipe. At the default height the list collapses, and at zero it returns
            // to the default.
            OnSwiped(sender, new SwipedEventArgs(null, ItemList.Height > 0 ? SwipeDirection.Down : SwipeDirection.Up));
        }

        private async void ViewAllDeparturesForStop_Clicked(object sender, EventArgs e)
        {
            // BusStop is set only by the constructor taking a stop; when it is null, the click
            // does nothing.
            if (BusStop != null)
            {
                await NavigationHelper.Departures(BusStop);
            }
        }
    }
}
