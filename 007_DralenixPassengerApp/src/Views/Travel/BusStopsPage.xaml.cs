/*
 * Shows one bus service's ordered stops as a list beside a map with start/end pins, stop pins, an
 * optional route line and live bus markers. The constructors set a BusStopListViewModel as binding
 * context and add toolbar items for timetables, fares and subscription. OnAppearing restarts
 * next-stop tracking when needed, subscribes to MessagingCenter messages that mark the current
 * stop, lays out the pins and starts a 15-second live-bus polling chain. OnDisappearing clears the
 * map and ends that chain through isShowingPage and the generation counter. Pin taps and swipes
 * animate the list height and fill either the bus modal or the stop modal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Dralenix.App.Controls;
using Dralenix.App.Converters;
using Dralenix.App.Extensions;
using Dralenix.App.Location;
using Dralenix.App.Models;
using Dralenix.App.Resources;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.ApiV2.Request;
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.Utils;
using Dralenix.App.ViewModels.Account;
using Dralenix.App.ViewModels.Notifications;
using Dralenix.App.ViewModels.Travel;
using Dralenix.NextStop.Models;
using Microsoft.AppCenter.Analytics;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;
using BusStopModel = Dralenix.NextStop.Models.BusStopModel;
using LocationModel = Dralenix.App.Location.Models.LocationModel;
using Notifications = Dralenix.App.Utils.Notifications;
using Page = Xamarin.Forms.Page;

namespace Dralenix.PassengerApp.Views.Travel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusStopsPage : ContentPage
    {
        /// <summary>
        /// Stop coordinates in the same order as ViewModel.Items, rebuilt on each OnAppearing; used
        /// for the start/end pins and for zooming back out in UnselectBus.
        /// </summary>
        List<Position> busStopPositions;
        /// <summary>
        /// Latest live-bus response, replaced on every poll; BusSelected looks vehicles up here, so
        /// a tapped marker is resolved against the most recent fetch.
        /// </summary>
        List<LiveBusInfoModel> BusList;
        /// <summary>
        /// Set only by the service constructor; GetLiveBuses compares its name case-insensitively
        /// with each bus's DirectionRef, and it is passed on to the departures page.
        /// </summary>
        DirectionEnum tripDirection;
        /// <summary>
        /// Captured after InitializeComponent; list heights are derived from it in
        /// device-independent units, e.g. 1920 px at density 3 gives 640 units, a third being about
        /// 213.3.
        /// </summary>
        public DisplayInfo mainDisplayInfo { get; set; }
        /// <summary>
        /// Plain cast of BindingContext, so it throws InvalidCastException if the context is ever
        /// another type.
        /// </summary>
        private BusStopListViewModel ViewModel => (BusStopListViewModel)BindingContext;
        /// <summary>
        /// True between OnAppearing and OnDisappearing; StartLiveBusesTimer re-arms only while it
        /// is true.
        /// </summary>
        bool isShowingPage = true;
        /// <summary>
        /// Bumped on every OnDisappearing; a polling chain remembers the value it started with and
        /// stops re-arming once they differ, so a chain from an earlier visit ends even if the page
        /// reappears before its fetch finishes.
        /// </summary>
        int liveBusesTimerGeneration;
        /// <summary>
        /// Builds the page from NextStopUtil.DummyData(false) stops with no service or direction
        /// attached.
        /// </summary>
        public BusStopsPage()
        {
            // Because the flag is true here, OnAppearing's ResetNextStop call restarts tracking
            // with this page's stops rather than only stopping it.
            Dralenix.App.Utils.Notifications.NextStopAlertEnabled = true;
            IsShowingFares();
            Title = "Service";

            BindingContext = new BusStopListViewModel
            {
                Items = new ObservableCollection<BusStopViewModel>(NextStopUtil.DummyData(false)),
            };

            InitializeComponent();

            mainDisplayInfo = DeviceDisplay.MainDisplayInfo;

            // The method is async void, so the constructor does not wait; the user dot appears
            // later, only if a location fix comes back.
            SetMapUserLocation();
        }

        /// <summary>
        /// list holds the service's stops in travel order and must be non-empty, because the first
        /// and last items are dereferenced below.
        /// </summary>
        public BusStopsPage(BusServiceItemViewModel service, DirectionEnum direction, List<RoutePlanBusStopSummary> list, List<Dralenix.App.Services.Models.Api.Response.NextStop.WaypointItemModel> waypoints = null, bool canBook = false)
        {
            // Toolbar items are appended in call order: timetable PDF, timetable link, fares, then
            // the subscribe bell.
            Timetables(service);

            IsShowingFares();

            Dralenix.App.Utils.Notifications.NextStopAlertEnabled = true;

            MyMap = new BusTrackerMap();
            Title = service.Service;

            var busStopModels = new List<BusStopViewModel>();
            for (int index = 0; index < list.Count; index++)
            {
                // Each stop learns whether it is first or last; for three stops the flags are
                // (true,false), (false,false), (false,true). canBook is passed to every stop as
                // well.
                busStopModels.Add(BusStopViewModel.Convert(list[index], index == 0, index + 1 == list.Count, canBook));
            }

            var end = list.LastOrDefault();
            tripDirection = direction;

            // When the first and last stops share a locality, the destination is shown by the last
            // stop's name; otherwise by the last stop's locality.
            var title = list.FirstOrDefault().Locality == end.Locality ? end.Name : end.Locality;

            BindingContext = new BusStopListViewModel
            {
                Items = busStopModels.ToObservableCollection(),
                Service = service,
                Towards = title,
                Waypoints = waypoints?.ToObservableCollection(),

                BookingStatus = new BookingModel
                {
                    CanBook = canBook,
                }
            };

            // Favourites are keyed by service name together with the region id, which may be null.
            ViewModel.IsSaved = Favourites.IsBusServiceSaved(service.Service, App.Current.SettingsService.Region?.Id);
            // Counts as subscribed when any saved subscription of type Service has a key equal to
            // this service's TicketerCode.
            ViewModel.IsSubscribed = App.Current.SettingsService.SavedSubscriptions.Any(x => x.Type == AppNotificationActionEnum.Service && x.Key == ViewModel.Service.TicketerCode);

            // Must follow the binding context assignment because it reads ViewModel.Service and
            // ViewModel.IsSubscribed; it adds nothing for a signed-out user.
            SetSubscribedStatus();

            InitializeComponent();

            mainDisplayInfo = DeviceDisplay.MainDisplayInfo;

            SetMapUserLocation();
        }

        /// <summary>
        /// Adds up to two toolbar items, one for each non-empty timetable field; each click opens
        /// the link in the browser after it is qualified against the company's configured base URL.
        /// </summary>
        private void Timetables(BusServiceItemViewModel service)
        {
            if (!string.IsNullOrEmpty(service.TimetablePdf))
            {
                ToolbarItem item = new ToolbarItem
                {
                    Text = AppResources.TimetablePDF,
                    IconImageSource = new FontAwesomeConverter().Convert("fas, download", null, Color.White, CultureInfo.CurrentCulture) as ImageSource
                };

                item.Clicked += async (sender, e) =>
                {
                    await Browser.OpenAsync(service.FullyQualifiedTimetablePdf(App.Current.CompanyConfiguration.Urls.DralenixBase));
                };

                ToolbarItems.Add(item);
            }

            if (!string.IsNullOrEmpty(service.TimetableUrl))
            {
                ToolbarItem item = new ToolbarItem
                {
                    Text = AppResources.Timetable,
                    IconImageSource = new FontAwesomeConverter().Convert("fas, calendar-alt", null, Color.White, CultureInfo.CurrentCulture) as ImageSource
                };

                item.Clicked += async (sender, e) =>
                {
                    await Browser.OpenAsync(service.FullyQualifiedTimetableUrl(App.Current.CompanyConfiguration.Urls.DralenixBase));
                };

                ToolbarItems.Add(item);
            }
        }

        /// <summary>
        /// Adds an icon-only fares button when the company configuration enables fares; clicking it
        /// goes to ShowFares_Clicked.
        /// </summary>
        private void IsShowingFares()
        {
            if (App.Current.CompanyConfiguration.AppConfiguration.DralenixPassenger.HasFares)
            {
                var shareItem = new ToolbarItem();
                shareItem.IconImageSource = new FontAwesomeConverter().Convert("fas, pound-sign", null, Color.White, CultureInfo.CurrentCulture) as ImageSource;
                shareItem.Clicked += ShowFares_Clicked;
                ToolbarItems.Add(shareItem);
            }
        }

        /// <summary>
        /// Clearing StartEnd and Pins makes the next OnAppearing rebuild every pin instead of
        /// stacking copies. Setting the flag and bumping the generation stop the polling chain, and
        /// the unsubscriptions keep message handlers from running while the page is hidden.
        /// </summary>
        protected override void OnDisappearing()
        {
            MyMap.RouteCoordinates = null;
            MyMap.StartEnd = null;
            MyMap.Pins.Clear();
            isShowingPage = false;
            liveBusesTimerGeneration++;
            MessagingCenter.Unsubscribe<App, NextStopResult>(this, "NextStop_Changed");
            MessagingCenter.Unsubscribe<App, BusStopDistanceModel>(this, "NextStop_Entered");
            MessagingCenter.Unsubscribe<App, BusStopDistanceModel>(this, "NextStop_Update_UI_Location");
            base.OnDisappearing();
        }

        /// <summary>
        /// async void override: the awaits below delay the rest of the method, so base.OnAppearing
        /// runs only after the first live-bus fetch completes.
        /// </summary>
        protected override async void OnAppearing()
        {
            isShowingPage = true;
            MyMap.MapType = MapType.Street;
            MyMap.TrafficEnabled = App.Current.CompanyConfiguration.AppConfiguration.DralenixPassenger.MapTrafficLayer;

            //if we don't recognise the recent bus stop as in the service, restart simulation-
            if (App.Current.BusStops == null || App.Current.BusStops[0].Atcocode != ViewModel.Items[0].Atcocode)
            {
                // Runs when no stops are being tracked or the first tracked stop's Atcocode
                // differs from this page's first stop; it reads BusStops[0], so a non-null list is
                // expected to hold at least one stop.
                await ResetNextStop(Dralenix.App.Utils.Notifications.NextStopAlertEnabled);
            }

            // Each subscription is removed before it is added so repeated appearances never
            // register the same handler twice.
            MessagingCenter.Unsubscribe<App, BusStopDistanceModel>(this, "NextStop_Entered");
            MessagingCenter.Unsubscribe<App, NextStopResult>(this, "NextStop_Changed");
            MessagingCenter.Subscribe<App, NextStopResult>(this, "NextStop_Changed", async (sender, e) =>
            {
                // The result is stored on the app before the list is re-marked, since
                // UpdateLatestPosition reads App.Current.RecentStop.
                App.Current.RecentStop = e;
                await UpdateLatestPosition();
            });
            MessagingCenter.Subscribe<App, BusStopDistanceModel>(this, "NextStop_Entered", async (sender, e) =>
            {

            });
            MessagingCenter.Unsubscribe<App, BusStopDistanceModel>(this, "NextStop_Update_UI_Location");
            MessagingCenter.Subscribe<App, BusStopDistanceModel>(this, "NextStop_Update_UI_Location", async (sender, e) =>
            {
                await UpdateScrollView(e);
            });

            // Marks the current stop from any RecentStop kept from an earlier session before new
            // messages arrive.
            await UpdateLatestPosition();

            busStopPositions = ViewModel.Items.Select(x => new Position(x.Latitude, x.Longitude)).ToList();

            // Pins are rebuilt only when StartEnd is empty, which is the case on first show and
            // after each OnDisappearing.
            if (MyMap.StartEnd == null || !MyMap.StartEnd.Any())
            {
                //Handle pins then
                if (StartEndAreTheSame(busStopPositions))
                {
                    // Circular service: first and last stop have identical coordinates, so one
                    // combined start/end pin is shown instead of two overlapping ones.
                    MyMap.StartEnd = new List<JourneyPin>
                    {
                         new JourneyPin
                         {
                             Type = JourneyPinType.Start,
                             Position = busStopPositions.FirstOrDefault(),
                             Atcocode = ViewModel.Items.FirstOrDefault().Atcocode,
                             Label = AppResources.PinStartEnd
                         }
                    };
                }
                else
                {
                    MyMap.StartEnd = new List<JourneyPin>
                    {
                        new JourneyPin
                        {
                            Type = JourneyPinType.Start,
                            Position = busStopPositions.FirstOrDefault(),
                            Atcocode = ViewModel.Items.FirstOrDefault().Atcocode,
                            Label =  AppResources.PinStart
                        },
                         new JourneyPin
                         {
                             Type = JourneyPinType.End,
                             Position = busStopPositions.LastOrDefault(),
                             Atcocode = ViewModel.Items.LastOrDefault().Atcocode,
                             Label = AppResources.PinEnd
                         }
                    };
                }

                foreach (var pin in MyMap.StartEnd)
                {
                    // Suppresses the default info window and opens the stop modal for the pin's
                    // Atcocode instead.
                    pin.MarkerClicked += async (s, args) =>
                    {
                        args.HideInfoWindow = true;
                        var a = ((JourneyPin)s).Atcocode;
                        await BusStopSelected(a);
                    };
                    MyMap.Pins.Add(pin);
                }
            }

            // The route line is drawn only when waypoints were supplied; the conversion and
            // assignment are posted to the main thread with the map update.
            if (ViewModel.Waypoints?.Any() == true)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    MyMap.RouteCoordinates = WaypointGroup.Convert(ViewModel.Waypoints.ToList());
                });
            }

            Device.BeginInvokeOnMainThread(() =>
            {

                try
                {
                    // Zooms to fit every stop, then adds one tappable pin per stop; exceptions in
                    // this block leave the map as it is.
                    MyMap.MoveToRegionWithZoom(busStopPositions);

                    MyMap.BusStops = ViewModel.Items.Select(x => new BusStopPin
                    {
                        Position = new Position(x.Latitude, x.Longitude),
                        Atcocode = x.Atcocode,
                        Label = x.Name,
                        Type = BusStopPinType.BusStop,
                    }).ToList();

                    foreach (var pin in MyMap.BusStops)
                    {
                        pin.MarkerClicked += async (s, args) =>
                        {
                            args.HideInfoWindow = true;
                            var a = ((BusStopPin)s).Atcocode;
                            await BusStopSelected(a);
                        };
                        MyMap.Pins.Add(pin);
                    }
                }
                catch (Exception e)
                {

                }

            });

            // The first fetch is awaited so buses show immediately; the timer chain then takes
            // over at 15-second gaps.
            await GetLiveBuses();
            StartLiveBusesTimer();

            // The list starts at a third of the screen height, the same value OnSwiped treats as
            // its middle position.
            ItemList.HeightRequest = mainDisplayInfo.Height / mainDisplayInfo.Density / 3;
            base.OnAppearing();
        }

        /// <summary>
        /// Requests a best-accuracy fix with a 2-second timeout and shows the user on the map only
        /// if a location is returned; a null result or any exception leaves the user dot off.
        /// </summary>
        private async void SetMapUserLocation()
        {
            try
            {
                if ((await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Best, TimeSpan.FromSeconds(2)))) != null)
                {
                    MyMap.IsShowingUser = true;
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Exact equality on both coordinates; a single-stop list is always true, and so is an
        /// empty one, because both ends become the default Position.
        /// </summary>
        private bool StartEndAreTheSame(List<Position> busStopPositions)
        {
            return busStopPositions.LastOrDefault().Latitude == busStopPositions.FirstOrDefault().Latitude && busStopPositions.LastOrDefault().Longitude == busStopPositions.FirstOrDefault().Longitude;
        }

        private void StartLiveBusesTimer()
        {
            // Device.StartTimer fires once here because the callback returns false. The timer is
            // set again only after GetLiveBuses finishes, so fetches never overlap and the real
            // gap is 15 seconds plus the fetch time. Once isShowingPage is false, nothing sets the
            // timer again, and a chain started before the page last disappeared ends there too.
            var generation = liveBusesTimerGeneration;
            Device.StartTimer(TimeSpan.FromSeconds(15), () =>
            {
                // The fetch runs on a separate task so the timer callback returns at once;
                // re-arming is posted to the main thread, where the flag and generation are also
                // changed.
                Task.Factory.StartNew(async () =>
                {
                    await GetLiveBuses();
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (isShowingPage && generation == liveBusesTimerGeneration)
                        {
                            StartLiveBusesTimer();
                        }
                    });
                });
                return false;
            });
        }

        /// <summary>
        /// Fetches live buses for the service name and ticketer code, keeps only those whose
        /// DirectionRef matches tripDirection ignoring case, and turns each into a BusPin. A
        /// bearing that does not parse becomes -1. Any exception leaves the map showing the
        /// previous markers.
        /// </summary>
        private async Task GetLiveBuses()
        {
            try
            {
                BusList = (await App.Current.ApiService.LiveBusesRealTime(ViewModel.Service.Service, ViewModel.Service.TicketerCode, "km", "", false)).Result;

                List<BusPin> buses = (from x in BusList
                                          .Where(x => x.DirectionRef.ToLower() == tripDirection.ToString().ToLower())
                                      select new BusPin
                                      {
                                          Type = PinType.Generic,
                                          Position = StringExtension.GetPosition(x.Latitude, x.Longitude),
                                          VehicleRef = x.VehicleRef,
                                          Bearing = double.TryParse(x.Bearing, out var temp) ? temp : -1,
                                          Label = x.DestinationStopName ?? "",
                                          Address = x.VehicleRef ?? ""
                                      }).ToList();

                // On the main thread the old bus markers are removed by type and replaced, so stop
                // and start/end pins stay while bus markers are refreshed every poll.
                Device.BeginInvokeOnMainThread(() =>
                {
                    MyMap.BusLocations = buses;

                    MyMap.ClearPins(typeof(BusPin));

                    foreach (var pin in buses)
                    {
                        pin.MarkerClicked += async (s, args) =>
                        {
                            args.HideInfoWindow = true;
                            var a = ((BusPin)s).VehicleRef;
                            await BusSelected(a);
                        };
                        MyMap.Pins.Add(pin);
                    }
                });
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Clears the stop modal and fills the bus modal from the latest BusList. If the vehicle
        /// has vanished from that list the lookup returns null and the following steps throw and
        /// are skipped. The map centres on the bus with an offset of map height minus 20, and the
        /// simulated down swipe shrinks the list.
        /// </summary>
        async Task BusSelected(string vehicle)
        {
            try
            {
                BusStopModal.BusStop = null;
                LiveBusInfoModel x = BusList.Find(x => x.VehicleRef == vehicle);
                BusModal.Vehicle = x;
                LocationModel location = new LocationModel(x.Latitude, x.Longitude);
                MyMap.MoveToRegionWithZoom(new List<Position> { new Position(location.Latitude, location.Longitude) });
                MyMap.SetOffsetCentre(0, (float)(MyMap.Height - 20));
                OnSwiped(null, new SwipedEventArgs(null, SwipeDirection.Down));
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Mirror of BusSelected for stops: clears the bus modal, centres on the stop and shrinks
        /// the list; an unknown Atcocode makes First throw, so nothing changes.
        /// </summary>
        async Task BusStopSelected(string atcocode)
        {
            try
            {
                BusModal.Vehicle = null;
                BusStopViewModel x = ViewModel.Items.First(x => x.Atcocode == atcocode);
                BusStopModal.BusStop = x;
                var latitude = x.Latitude;
                var longitude = x.Longitude;
                MyMap.MoveToRegionWithZoom(new List<Position> { new Position(latitude, longitude) });
                OnSwiped(null, new SwipedEventArgs(null, SwipeDirection.Down));
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Always stops the current next-stop tracking; when restart is true, starts it again with
        /// this page's stops mapped to the tracker's own stop model, then re-marks the list.
        /// </summary>
        public async Task ResetNextStop(bool restart = true)
        {
            await App.Current.StopNextStop();

            if (restart)
            {
                await App.Current.StartNextStop(ViewModel.Items.Select(x => new BusStopModel
                {
                    Atcocode = x.Atcocode,
                    Location = new global::Dralenix.NextStop.Models.LocationModel
                    {
                        Lat = x.Latitude,
                        Lon = x.Longitude
                    },
                    Name = x.Name
                }).ToList());
            }

            await UpdateLatestPosition();
        }

        /// <summary>
        /// Marks every row whose Atcocode equals the message's stop and scrolls to it; a null
        /// BusStop clears all marks without scrolling.
        /// </summary>
        private async Task UpdateScrollView(BusStopDistanceModel e)
        {
            foreach (var item in ((BusStopListViewModel)BindingContext).Items)
            {
                item.IsNextStop = e.BusStop?.Atcocode == item.Atcocode;

                if (item.IsNextStop)
                {
                    ItemList.ScrollTo(item, ScrollToPosition.Center, true); ;
                }
            }
        }

        /// <summary>
        /// Unlike UpdateScrollView, only the first matching row is marked and scrolled to; on a
        /// circular service whose first and last stops share an Atcocode, only the first row is
        /// highlighted.
        /// </summary>
        public async Task UpdateLatestPosition()
        {
            bool hasChanged = false;
            foreach (var item in ((BusStopListViewModel)BindingContext).Items)
            {
                item.IsNextStop = !hasChanged && App.Current.RecentStop != null && item.Atcocode == App.Current.RecentStop.CurrentBusStop.Atcocode;

                if (!hasChanged && item.IsNextStop)
                {
                    hasChanged = true;
                    ItemList.ScrollTo(item, ScrollToPosition.Center, true); ;
                }
            }
        }

        /// <summary>
        /// Opens departures for the tapped stop; the last stop opens nothing, and IsBusy stops a
        /// double tap from pushing two pages.
        /// </summary>
        async void Item_Selected(object sender, SelectedItemChangedEventArgs e)
        {
            BusStopViewModel item = (BusStopViewModel)e.SelectedItem;
            if (item == null)
            {
                return;
            }

            var index = ViewModel.Items.IndexOf(item);

            if (index == ViewModel.Items.Count - 1)
            {
                return;
            }

            if (!item.IsBusy)
            {
                item.IsBusy = true;
                await Application.Current.MainPage.Navigation.PushAsync(new BusStopDeparturesPage(item, ViewModel.Service, tripDirection));
                item.IsBusy = false;
            }

            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Heights are in device-independent units: full is Height/Density and the middle is a
        /// third of that. Up goes to full from the middle or above, otherwise to the middle; down
        /// goes to the middle from above it, otherwise to 0 and shows the bus status. With 640
        /// units: 0 up to 213.3, up to 640, down to 213.3, down to 0. Each animation lasts 400 ms
        /// at a 16 ms rate.
        /// </summary>
        private void OnSwiped(object sender, SwipedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Action<double> callback = (input) => ItemList.HeightRequest = input;
                double endValue = ItemList.Height;
                var customHeight = mainDisplayInfo.Height / mainDisplayInfo.Density / 3;

                switch (e.Direction)
                {
                    case SwipeDirection.Up:
                        BusModal.HasStatus = false;
                        if (endValue >= customHeight)
                        {
                            ItemList.Animate("HeightRequest", callback, endValue, mainDisplayInfo.Height / mainDisplayInfo.Density, 16, 400, Easing.SpringOut);
                        }
                        else
                        {
                            ItemList.Animate("HeightRequest", callback, endValue, customHeight, 16, 400, Easing.SpringOut);
                        }
                        break;
                    case SwipeDirection.Down:
                        if (endValue > customHeight)
                        {
                            ItemList.Animate("HeightRequest", callback, endValue, customHeight, 16, 400, Easing.SpringOut);

                        }
                        else
                        {
                            ItemList.Animate("HeightRequest", callback, endValue, 0, 16, 400, Easing.SpringOut);
                            BusModal.HasStatus = true;
                        }
                        break;
                }
            });
        }

        /// <summary>
        /// Acts as a toggle: a visible list collapses one step, a fully collapsed one grows one
        /// step.
        /// </summary>
        private void ResizeList(object sender, EventArgs e)
        {
            OnSwiped(sender, new SwipedEventArgs(null, ItemList.Height > 0 ? SwipeDirection.Down : SwipeDirection.Up));
        }

        /// <summary>
        /// The button's CommandParameter carries the stop's Atcocode. Tracking is restarted first,
        /// then location listening is started; only if that succeeds does the chosen stop's alert
        /// flip while all other stops are cleared. At most one stop is therefore alert-only, held
        /// in App.Current.AlertOnlyBusStop, or null when toggled off.
        /// </summary>
        async void Alert_Item(object sender, EventArgs e)
        {
            ImageButton button = (ImageButton)sender;

            if (sender is ImageButton btn && btn.CommandParameter is string atcocode)
            {
                Analytics.TrackEvent("NextStopAlertEnabled");
                //user needs to restart aync sim, so it knows where to sim from-
                await ResetNextStop(Dralenix.App.Utils.Notifications.NextStopAlertEnabled);

                if (await App.Current.StartLocationListeningAsync(TimeSpan.FromSeconds(3), 5, false))
                {
                    App.Current.AlertOnlyBusStop = null;
                    foreach (var item in ((BusStopListViewModel)BindingContext).Items)
                    {
                        if (item.Atcocode == atcocode)
                        {
                            item.AlertOnly = !item.AlertOnly;
                            if (item.AlertOnly)
                            {
                                App.Current.AlertOnlyBusStop = item;
                            }
                        }
                        else
                        {
                            item.AlertOnly = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the fare calculator for this page's service.
        /// </summary>
        async void ShowFares_Clicked(object sender, EventArgs e)
        {
            await Helpers.NavigationHelper.FareCalculatorPage(((BusStopListViewModel)BindingContext).Service);
        }

        /// <summary>
        /// Undoes BusSelected's offset centre and zooms back out to all stops.
        /// </summary>
        void UnselectBus(object sender, EventArgs e)
        {
            MyMap.ResetOffsetCenter();
            MyMap.MoveToRegionWithZoom(busStopPositions);
        }

        /// <summary>
        /// Favourites match on service name and region id together. Removing deletes every matching
        /// entry; adding happens only when none matches, so repeated saves never create duplicates.
        /// The edited copy is written back through the BusServices setter, and IsBusy blocks
        /// re-entry during the update.
        /// </summary>
        private void Save_Clicked(object sender, EventArgs e)
        {
            if (!ViewModel.IsBusy)
            {
                ((BusStopListViewModel)BindingContext).IsBusy = true;
                if (ViewModel.IsSaved)
                {
                    var temp = Favourites.BusServices.ToList();
                    temp.RemoveAll(x =>
                    {
                        if (x.Service == ViewModel.Service.Service)
                        {
                            return x.RegionId == App.Current.SettingsService.Region?.Id;
                        }

                        return false;
                    });

                    Favourites.BusServices = temp;
                    ((BusStopListViewModel)BindingContext).IsSaved = false;
                    Modal.Success(AppResources.Removed, AppResources.RemovedToFavourites);
                }
                else
                {
                    var temp = Favourites.BusServices.ToList();
                    if (!temp.Any(x =>
                    {
                        if (x.Service == ViewModel.Service.Service)
                        {
                            return x.RegionId == App.Current.SettingsService.Region?.Id;
                        }
                        return false;
                    }))
                    {
                        temp.Add(new BusServiceModel(ViewModel.Service, App.Current.SettingsService.Region?.Id));
                        Favourites.BusServices = temp;
                    }

                    Modal.Success(AppResources.Saved, AppResources.AddedToFavourites);

                    ((BusStopListViewModel)BindingContext).IsSaved = true;
                }

                ((BusStopListViewModel)BindingContext).IsBusy = false;
            }
        }

        /// <summary>
        /// Does nothing for a signed-out user. The subscribe or unsubscribe call runs first and the
        /// flag flips only if it completes, so a failing call leaves IsSubscribed as it was. The
        /// finally block redraws the bell to match the flag and releases IsBusy.
        /// </summary>
        private async void IsSubscribed_Clicked(object sender, EventArgs e)
        {
            if (App.Current.SettingsService.User == null)
            {
                return;
            }

            if (!ViewModel.IsBusy)
            {
                try
                {
                    ViewModel.IsBusy = true;
                    if (ViewModel.IsSubscribed)
                    {
                        await ViewModels.NotificationSettingsViewModel.UnSubscribe(App.Current.SettingsService.User.Id, new SubscriptionItem(ViewModel.Service.Service, ViewModel.Service.TicketerCode, AppNotificationActionEnum.Service));
                        Modal.Success("Removed!", "Sucessfully removed from your subscriptions.");
                        ViewModel.IsSubscribed = false;
                    }
                    else
                    {
                        await ViewModels.NotificationSettingsViewModel.Subscribe(App.Current.SettingsService.User.Id, new SubscriptionItem(ViewModel.Service.Service, ViewModel.Service.TicketerCode, AppNotificationActionEnum.Service));
                        Modal.Success("Saved!", "Sucessfully added to your subscriptions.");
                        ViewModel.IsSubscribed = true;
                    }
                }
                catch (Exception f)
                {

                }
                finally
                {
                    var subscribeItem = ToolbarItems.FirstOrDefault(x => x.StyleId == "subscribe");
                    if (subscribeItem != null)
                    {
                        // The bell is found by the StyleId set in SetSubscribedStatus; the "fas"
                        // prefix gives the subscribed icon and "fa" the unsubscribed one.
                        subscribeItem.IconImageSource = new FontAwesomeConverter().Convert(ViewModel.IsSubscribed ? "fas, bell" : "fa, bell", null, Color.White, CultureInfo.CurrentCulture) as ImageSource;
                    }
                    ViewModel.IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Adds the subscribe bell only for a signed-in user, with a StyleId that
        /// IsSubscribed_Clicked later uses to find it and update its icon.
        /// </summary>
        private void SetSubscribedStatus()
        {
            if (App.Current.SettingsService.User == null)
            {
                return;
            }

            ToolbarItem subscribe = new ToolbarItem
            {
                StyleId = "subscribe",
                Text = string.Format(AppResources.SubscribeToServiceStringFormat, ViewModel.Service.Service),
            };
            subscribe.Clicked += IsSubscribed_Clicked;
            subscribe.IconImageSource = new FontAwesomeConverter().Convert(ViewModel.IsSubscribed ? "fas, bell" : "fa, bell", null, Color.White, CultureInfo.CurrentCulture) as ImageSource;
            ToolbarItems.Add(subscribe);
        }
    }
}
