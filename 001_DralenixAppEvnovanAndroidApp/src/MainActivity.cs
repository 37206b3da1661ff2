/*
 * Shows a Google map of live buses for one operator, refreshed every minute, plus a fly-out
 * navigation menu and a search box that hands its text to a results screen. OnCreate loads the
 * layout, starts map setup and calls StartInit to wire the menu, search and bottom bar, while
 * OnResume calls DoEvent for an immediate fetch and then starts the timer. DoEvent loads live
 * buses and bus services concurrently, keeps both in fields, filters the buses by searchTerm and
 * hands them to AddListToMap. AddListToMap redraws the markers and titles each one with its index
 * into liveBusesOnMap. A marker tap uses that index to set selectedItem, and an info-window tap
 * reads selectedItem to open BusStopsActivity. The timer is static, so every instance of this
 * activity shares it, and OnPause stops it and discards it.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Android.Text.Method;
using Dralenix.App.Services;
using Android.Views.InputMethods;
using Android.Text;
using Android.Locations;
using Android.Views.Animations;
using Android.Views;
using Android.Gms.Maps.Model;
using Dralenix.App.Services.Models;
using Dralenix.App.Services.Helpers;
using Android.Gms.Maps;
using Android.Util;
using Android.Runtime;
using Android.Gms.Location;
using Android.Gms.Common.Apis;
using Android.Gms.Common;
using System.Collections.Generic;
using Dralenix.App.Evnovan.AndroidApp.Service;
using Android.Net;
using Android.Graphics.Drawables;
using System.Threading;
using static Android.Gms.Maps.GoogleMap;
using System.Linq;
using System.Timers;
using Dralenix.App.Services.Models.Api.Response;
using System.Threading.Tasks;
using Android.Opengl;
using System.Linq.Expressions;

namespace Dralenix.App.Evnovan.AndroidApp
{
    /// <summary>
    /// Not the launcher activity; it is locked to portrait, and AdjustPan makes the window pan
    /// rather than resize when the keyboard opens.
    /// </summary>
    [Activity(Label = "Evnovan Surrey", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class MainActivity : BaseActivityWithLocation, View.IOnClickListener
    {
        /// <summary>
        /// Filter text used by FilteredBuses, where empty means no filtering; FilteredBuses
        /// lowercases it in place, and the PerformSearch parameter of the same name shadows it
        /// rather than assigning it.
        /// </summary>
        string searchTerm = string.Empty;

        LinearLayout ll_menu_list;
        LinearLayout ll_menu_button;
        LinearLayout ll_back_menu;
        EditText et_search;
        LinearLayout ll_main;
        LinearLayout ll_defaultList;

        LinearLayout ll_summary;
        /// <summary>
        /// True when the intent carried a non-empty "register" extra; StartInit then shows the
        /// thank-you popup once the menu is built.
        /// </summary>
        bool registerPopup;

        LinearLayout ll_map;
        GoogleMap map;
        MapFragment mapFrag;
        /// <summary>
        /// Positions of the markers drawn by the last AddListToMap, in the same order as the
        /// markers list.
        /// </summary>
        List<LatLng> latLngList = new List<LatLng>();
        private Dralenix.Evnovan.AndroidApp.Adapter.LiveBusStopMarkerPopupAdapter adapter;

        /// <summary>
        /// Static, so it is shared by every MainActivity instance; StartTimer creates it lazily and
        /// PauseTimer sets it back to null.
        /// </summary>
        public static System.Timers.Timer timer;
        /// <summary>
        /// Unfiltered result of the latest successful live-bus fetch; FilteredBuses reads it.
        /// </summary>
        List<LiveBusInfoModel> liveBuses;
        List<Marker> markers = new List<Marker>();

        /// <summary>
        /// Copy of the list actually drawn; a marker's title is an index into this list, so the two
        /// must always be rebuilt together.
        /// </summary>
        List<LiveBusInfoModel> liveBusesOnMap;

        /// <summary>
        /// Bus behind the last tapped marker; the info-window and summary-row click handlers both
        /// build their intents from it.
        /// </summary>
        public LiveBusInfoModel selectedItem;

        LatitudeLongitude endLocation;

        /// <summary>
        /// Services from the last successful LiveBusServices call; used to fill origin and
        /// destination when a live bus lacks them.
        /// </summary>
        List<BusService> services;

        LinearLayout ll_show_search;
        LinearLayout ll_hide_search;
        LinearLayout ll_menu;
        LinearLayout ll_header_search;
        /// <summary>
        /// Debounce flag for the search box: true for about one second after a search is sent.
        /// </summary>
        bool searching;

        TextView txt_Name;
        private ImageView img_profile_image;
        private APIUser user;
        private LinearLayout rl_1;

        /// <summary>
        /// Besides loading the layout, it only captures the registration flag and starts map and UI
        /// setup; the first data load comes from OnResume, which follows.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Must run before SetContentView; Android rejects window features once content has
            // been set.
            RequestWindowFeature(WindowFeatures.NoTitle);
            // Any exception thrown during setup is swallowed here, so the screen can open partly
            // wired.
            try
            {
                SetContentView(Resource.Layout.NewBusTracker);

                ll_main = FindViewById<LinearLayout>(Resource.Id.ll_main);
                ll_summary = FindViewById<LinearLayout>(Resource.Id.ll_summary);
                ll_map = FindViewById<LinearLayout>(Resource.Id.ll_map);

                var registerData = Intent.GetStringExtra("register");
                registerPopup = !string.IsNullOrEmpty(registerData);

                // Initialize the map
                SetUpMap();
                // Not awaited, but StartInit contains no await, so it runs to completion before
                // OnCreate returns; any exception it throws is stored in the returned task instead
                // of reaching the catch below.
                StartInit();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stopping the timer here means no refreshes run while the screen is in the background.
        /// </summary>
        protected override void OnPause()
        {
            PauseTimer();
            base.OnPause();
        }

        /// <summary>
        /// Runs after the first OnCreate as well, so this call also does the initial load.
        /// </summary>
        protected override void OnResume()
        {
            ResumeTimer();
            base.OnResume();
        }

        /* Map Stuff  */
        void SetUpMap()
        {
            // If the fragment is missing, map stays null and the map-ready callbacks below never
            // run.
            mapFrag = (MapFragment)this.FragmentManager.FindFragmentById(Resource.Id.map);
            if (mapFrag != null)
            {
                var onMapReady = new OnMapReadyClass();
                // Runs once the map is ready; every map call that depends on a live GoogleMap
                // instance goes inside this callback.
                onMapReady.MapReadyAction += (googleMap) =>
                {
                    map = googleMap;
                    if (map != null)
                    {
                        map.MapType = GoogleMap.MapTypeNormal;

                        // Centres the camera on the fixed default coordinates at zoom 9, not on
                        // the device location; PlotMyLocation only turns on the my-location layer.
                        var latLng = new LatLng(Constants.DraleNix.DefaultLatitude, Constants.DraleNix.DefaultLongitude);
                        var myLocation = PlotMyLocation(latLng);

                        // Zoom to current location
                        ZoomMapsToLocation(myLocation, map, 9);

                        map.UiSettings.ZoomControlsEnabled = false;
                        map.UiSettings.CompassEnabled = false;
                        // Marker taps set selectedItem, which the info-window click handler reads
                        // later.
                        map.MarkerClick += Map_MarkerClick;


                        // Initialize Marker
                        adapter = new Dralenix.Evnovan.AndroidApp.Adapter.LiveBusStopMarkerPopupAdapter(LayoutInflater);

                        // The custom adapter draws the popup shown when a marker's info window
                        // opens.
                        map.SetInfoWindowAdapter(adapter);

                        map.InfoWindowClick += Map_InfoWindowClick;
                    }
                };

                mapFrag.GetMapAsync(onMapReady);
            }
        }

        /// <summary>
        /// A marker tap always comes before its info window opens, so selectedItem is set by the
        /// time this runs. If no service matches the line name, an empty BusService is used, and
        /// its null origin and destination apply only when the live bus also lacks those values.
        /// For example, ServiceDestination "" and a matching service with Destination "Town" give
        /// directionText "Town".
        /// </summary>
        void Map_InfoWindowClick(object sender, InfoWindowClickEventArgs e)
        {
            var marker = e.Marker;
            var lineName = selectedItem.PublishedLineName;
            var service = services?.FirstOrDefault(x => x.LineName == lineName);
            if (service == null)
            {
                service = new BusService();
            }

            Intent i = new Intent(this, typeof(BusStopsActivity));
            // The direction extra is always "outbound", whatever bus was tapped.
            i.PutExtra("service", Convert.ToString(selectedItem.PublishedLineName));
            i.PutExtra("direction", Convert.ToString("outbound"));
            var directionText = !string.IsNullOrEmpty(selectedItem.ServiceDestination) ? selectedItem.ServiceDestination : service.Destination;
            i.PutExtra("directionText", directionText);
            // The operator code, direction 2 and operator name are fixed values; only the line
            // name, origin and destination come from the tapped bus.
            var serviceModel = new BusService
            {
                LineName = selectedItem.PublishedLineName,
                Origin = !string.IsNullOrEmpty(selectedItem.ServiceOrigin) ? selectedItem.ServiceOrigin : service.Origin,
                Destination = directionText,
                NationalOperatorCode = "ABSU",
                Direction = 2,
                OperatorShortName = "Evnovan"
            };
            // The whole model is passed as a JSON string, so the receiving activity has to
            // deserialise it into a BusService.
            i.PutExtra("serviceModel", Convert.ToString(Newtonsoft.Json.JsonConvert.SerializeObject(serviceModel)));
            StartActivity(i);
        }

        /// <summary>
        /// Creates a one-minute timer only if none exists, then starts it. Elapsed is raised on a
        /// thread-pool thread, which is why DoEvent sends its view work through RunOnUiThread.
        /// </summary>
        async Task StartTimer()
        {
            if (timer == null)
            {
                // 1000 * 60 = 60,000 ms, so one refresh per minute.
                timer = new System.Timers.Timer(1000 * 60);
            }
            timer.Start();
            timer.Enabled = true;
            timer.Elapsed += timer_Elapsed;
        }

        /// <summary>
        /// Neither call is awaited, so the fetch and the timer start run side by side, and any
        /// fault in DoEvent stays in its unobserved task.
        /// </summary>
        async Task ResumeTimer()
        {
            DoEvent();
            StartTimer();
        }

        /// <summary>
        /// Setting timer to null makes the next StartTimer build a fresh timer instead of
        /// restarting this one.
        /// </summary>
        void PauseTimer()
        {
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread at every timer tick.
        /// </summary>
        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            DoEvent();
        }

        /// <summary>
        /// Returns liveBuses itself, which may be null, when there is no term or no data yet.
        /// Otherwise it does a case-insensitive substring match on stop name, locality and line
        /// name; for example, "high" matches a bus whose CurrentStopName is "High Street". Empty or
        /// null fields never match.
        /// </summary>
        List<LiveBusInfoModel> FilteredBuses()
        {

            if (string.IsNullOrEmpty(searchTerm) || liveBuses == null)
            {
                return liveBuses;
            }
            // Writes back into the field, so later calls see the term already lowercased.
            searchTerm = searchTerm.ToLower();
            var result = liveBuses.Where(x =>
                (!string.IsNullOrEmpty(x.CurrentStopName) && x.CurrentStopName.ToLower().Contains(searchTerm))
                ||
                (!string.IsNullOrEmpty(x.CurrentStopLocality) && x.CurrentStopLocality.ToLower().Contains(searchTerm))
                ||
                (!string.IsNullOrEmpty(x.PublishedLineName) && x.PublishedLineName.ToLower().Contains(searchTerm))
            ).ToList();

            return result;
        }

        // Set Marker
        void AddListToMap(List<LiveBusInfoModel> result)
        {
            // Reset here rather than inside the callback, so it is briefly empty until the markers
            // are redrawn.
            latLngList = new List<LatLng>();
            // Asks the fragment for the map again instead of reusing the field, so drawing happens
            // only once a live map instance exists.
            var onMapReady = new OnMapReadyClass();
            onMapReady.MapReadyAction += (googleMap) =>
            {
                map = googleMap;
                if (map != null)
                {
                    var z = 0;
                    if (map != null)
                    {

                        // Posted to the UI thread because Google Maps objects may only be touched
                        // from there.
                        RunOnUiThread(() =>
                        {
                            // Clear removes every marker from the previous refresh, so the markers
                            // list and liveBusesOnMap are rebuilt from scratch in step.
                            map.Clear();
                            // A new list is copied from result, so marker indexes keep pointing at
                            // this snapshot even if result is later replaced.
                            liveBusesOnMap = new List<LiveBusInfoModel>();
                            liveBusesOnMap.AddRange(result);

                            markers = new List<Marker>();
                            foreach (var item in result)
                            {
                                // Invariant culture makes "51.5" parse the same on any device
                                // locale; a non-numeric coordinate throws a FormatException and
                                // stops drawing the remaining markers.
                                var latLng = new LatLng(Double.Parse(item.Latitude, System.Globalization.CultureInfo.InvariantCulture), Double.Parse(item.Longitude, System.Globalization.CultureInfo.InvariantCulture));
                                MarkerOptions markerOpt1 = new MarkerOptions().SetPosition(latLng).SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.map_marker_bus_current_location));
                                // The title holds the index z, which Map_MarkerClick parses back;
                                // the third bus drawn gets title "2".
                                markerOpt1.SetTitle(z.ToString());
                                markerOpt1.SetSnippet("bus");
                                var marker = map.AddMarker(markerOpt1);
                                markers.Add(marker);
                                latLngList.Add(latLng);
                                z += 1;
                            }

                            // Turns the my-location layer back on after Clear.
                            PlotMyLocation();
                        });
                    }
                }
            };

            // With no fragment nothing is redrawn, and the previous markers stay on the map.
            if (mapFrag != null)
            {
                mapFrag.GetMapAsync(onMapReady);
            }
        }

        // Radar marker
        void Map_MarkerClick(object sender, GoogleMap.MarkerClickEventArgs markerClickEventArgs)
        {
            // Leaving Handled false keeps the default marker behaviour, which centres the camera
            // and opens the info window.
            markerClickEventArgs.Handled = false;
            var marker = markerClickEventArgs.Marker;

            // Any summary shown for a previous marker is cleared on every tap.
            ll_summary.RemoveAllViews();

            // Custom Radar Bus
            if (liveBusesOnMap != null && liveBusesOnMap.Count > 0)
            {
                // Reads the index stored in the marker title; this depends on the markers and
                // liveBusesOnMap coming from the same AddListToMap pass.
                selectedItem = liveBusesOnMap[int.Parse(marker.Title)];
                var zoomLevel = 12;

                // Zooms to whichever is larger, 12 or the current zoom: from zoom 9 the camera
                // moves to 12, from 15 it stays at 15.
                CameraUpdate cameraUpdate = CameraUpdateFactory.NewLatLngZoom(new LatLng(Convert.ToDouble(selectedItem.Latitude, System.Globalization.CultureInfo.InvariantCulture), Convert.ToDouble(selectedItem.Longitude, System.Globalization.CultureInfo.InvariantCulture)), zoomLevel < map.CameraPosition.Zoom ? map.CameraPosition.Zoom : zoomLevel);
                if (map != null)
                {
                    map.MoveCamera(cameraUpdate);
                }
            }
        }

        /// <summary>
        /// Clears the bus summary panel when the map itself is tapped.
        /// </summary>
        void Map_MapClick(object sender, MapClickEventArgs e)
        {
            ll_summary.RemoveAllViews();
        }

        /// <summary>
        /// Inflates one summary row for a bus and adds it to layout. It hides the distance and
        /// destination rows when their data is missing, records the bus position in endLocation,
        /// and opens the bus stops screen when the row is tapped.
        /// </summary>
        void BusTrackerSummaryItem(LinearLayout layout, LiveBusInfoModel item)
        {


            LayoutInflater layoutInflater = LayoutInflater.From(this);
            View view = layoutInflater.Inflate(Resource.Layout.BusTrackerSummaryItem, null, false);
            var serviceNumber = item.PublishedLineName;
            var destination = item.DestinationStopName;

            var distanceLayout = view.FindViewById<RelativeLayout>(Resource.Id.rl_distance);
            if (item.Distance != null)
            {
                // The helper turns the travel distance and its units into the short text shown on
                // the row.
                var distanceInfo = StringHelper.DistanceToShortString(item.Distance.TravelDistance, item.Distance.DistanceInUnits);
                distanceLayout.Visibility = ViewStates.Visible;
                TextView txtDistance = (TextView)view.FindViewById(Resource.Id.txt_distance);
                txtDistance.SetText(distanceInfo, TextView.BufferType.Normal);
            }
            else
            {
                distanceLayout.Visibility = ViewStates.Gone;
            }

            endLocation = new LatitudeLongitude()
            {
                Latitude = item.Latitude,
                Longitude = item.Longitude
            };

            TextView txtServiceNumber = (TextView)view.FindViewById(Resource.Id.txt_serviceNumber);
            txtServiceNumber.SetText(serviceNumber, TextView.BufferType.Normal);

            var destinationLayout = (RelativeLayout)view.FindViewById(Resource.Id.rl_destination);
            if (string.IsNullOrEmpty(destination))
            {
                destinationLayout.Visibility = ViewStates.Gone;

            }
            else
            {
                TextView txtDestination = (TextView)view.FindViewById(Resource.Id.txt_destination);
                txtDestination.SetText(destination, TextView.BufferType.Normal);
                destinationLayout.Visibility = ViewStates.Visible;
            }
            TextView txtLatitude = (TextView)view.FindViewById(Resource.Id.txt_latitude);
            txtLatitude.SetText(item.Latitude, TextView.BufferType.Normal);

            TextView txtLongitude = (TextView)view.FindViewById(Resource.Id.txt_longitude);
            txtLongitude.SetText(item.Longitude, TextView.BufferType.Normal);

            // The tap is attached to the whole row, not only to img_walk.
            var img_walk = view.FindViewById<ImageView>(Resource.Id.img_walk);
            view.Clickable = true;
            view.Click += Img_walk_Click;


            layout.AddView(view);


        }

        /// <summary>
        /// Builds the same intent as Map_InfoWindowClick, from selectedItem and the matching
        /// service, with an empty BusService as fallback.
        /// </summary>
        private void Img_walk_Click(object sender, EventArgs e)
        {
            var service = services?.FirstOrDefault(x => x.LineName == selectedItem.PublishedLineName);
            if (service == null)
            {
                service = new BusService();
            }

            Intent i = new Intent(this, typeof(BusStopsActivity));
            i.PutExtra("service", Convert.ToString(selectedItem.PublishedLineName));
            i.PutExtra("direction", Convert.ToString("outbound"));
            var directionText = !string.IsNullOrEmpty(selectedItem.ServiceDestination) ? selectedItem.ServiceDestination : service.Destination;
            i.PutExtra("directionText", directionText);
            var serviceModel = new BusService
            {
                LineName = selectedItem.PublishedLineName,
                Origin = !string.IsNullOrEmpty(selectedItem.ServiceOrigin) ? selectedItem.ServiceOrigin : service.Origin,
                Destination = directionText,
                NationalOperatorCode = "ABSU",
                Direction = 2,
                OperatorShortName = "Evnovan"
            };
            i.PutExtra("serviceModel", Convert.ToString(Newtonsoft.Json.JsonConvert.SerializeObject(serviceModel)));
            StartActivity(i);
        }

        // Refresh Event
        async Task DoEvent()
        {
            // A new client is built on every refresh.
            var draleNixService = new DraleNixService("https://livebus.example", "YOUR_API_TOKEN");
            
            // Both requests start before anything is awaited, so they run concurrently.
            var tasks = new List<Task>();
            var liveBuses = draleNixService.LiveBusesV2("", "km");
            tasks.Add(liveBuses);
            // Asks for services using the same operator code that is written into the intents
            // built from selectedItem.
            var liveBusServices = draleNixService.LiveBusServices("ABSU", "");
            tasks.Add(liveBusServices);

            // If either task faults, this await throws and neither result is stored.
            await Task.WhenAll(tasks);

            if (liveBuses.Result.Success)
            {
                if (liveBuses.Result != null)
                {
                    // The this. prefix tells the field apart from the local task of the same name;
                    // the field keeps the unfiltered list so later searches can filter again.
                    this.liveBuses = liveBuses.Result.Result;
                    var filtered = FilteredBuses();
                    // DoEvent can resume on a pool thread, for example after a timer tick, so the
                    // redraw is posted to the UI thread.
                    RunOnUiThread(() =>
                    {
                        AddListToMap(filtered);
                    });
                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        ViewLoaded();
                    });
                }
            }
            // Services are updated on their own success flag, independently of the bus result.
            if(liveBusServices.Result.Success)
            {
                services = liveBusServices.Result.Result;
            }
        }

        /// <summary>
        /// Ends the loading state: it calls Loaded, hides ll_loading and shows the main content.
        /// </summary>
        void ViewLoaded()
        {
            Loaded();
            VisibilityLayout(ll_loading, false);
            VisibilityLayout(ll_main, true);
        }

        /// <summary>
        /// Rebuilds layout with one row per bus, giving the row views ids from 0 upward. An empty
        /// list shows a placeholder row and, when alertNoResult is true, a "No coaches" dialog;
        /// both paths end with ViewLoaded. result must not be null, since its Count is read first.
        /// </summary>
        void LoadList(List<LiveBusInfoModel> result, LinearLayout layout, bool alertNoResult = true)
        {
            RunOnUiThread(() =>
            {
                int id = 0;
                layout.RemoveAllViews();
                if (result.Count > 0)
                {
                    foreach (var item in result)
                    {
                        BusTrackerListItem(layout, item, id, true);
                        id++;
                    }
                }
                else
                {
                    EmptyItem(layout, "No coaches found, please try again", false);
                    if (alertNoResult)
                    {
                        Android.App.AlertDialog.Builder dialog = new AlertDialog.Builder(this);
                        dialog.SetTitle("No coaches currently being tracked");
                        dialog.SetPositiveButton("OK", delegate (object senderAlert, DialogClickEventArgs args) { });
                        dialog.Show();
                    }
                }
                ViewLoaded();
            });
        }

        /// <summary>
        /// Unlike the summary row, this row shows RouteDescription as its destination. It uses id
        /// as the view id, and when clickable is true it sends taps to this activity's OnClick.
        /// </summary>
        void BusTrackerListItem(LinearLayout layout, LiveBusInfoModel item, int id, bool clickable)
        {
            LayoutInflater layoutInflater = LayoutInflater.From(this);
            View view = layoutInflater.Inflate(Resource.Layout.BusTrackerListItem, null, false);
            view.Id = id;
            var serviceNumber = item.PublishedLineName;
            var destination = item.RouteDescription;


            var distanceLayout = view.FindViewById<RelativeLayout>(Resource.Id.rl_distance);
            if (item.Distance != null)
            {
                var distanceInfo = StringHelper.DistanceToShortString(item.Distance.TravelDistance, item.Distance.DistanceInUnits);
                distanceLayout.Visibility = ViewStates.Visible;
                TextView txtDistance = (TextView)view.FindViewById(Resource.Id.txt_distance);
                txtDistance.SetText(distanceInfo, TextView.BufferType.Normal);
            }
            else
            {
                distanceLayout.Visibility = ViewStates.Gone;
            }
            TextView txtServiceNumber = (TextView)view.FindViewById(Resource.Id.txt_serviceNumber);
            txtServiceNumber.SetText(serviceNumber, TextView.BufferType.Normal);

            var destinationLayout = (RelativeLayout)view.FindViewById(Resource.Id.rl_destination);
            if (string.IsNullOrEmpty(destination))
            {
                destinationLayout.Visibility = ViewStates.Gone;

            }
            else
            {
                TextView txtDestination = (TextView)view.FindViewById(Resource.Id.txt_destination);
                txtDestination.SetText(destination, TextView.BufferType.Normal);
                destinationLayout.Visibility = ViewStates.Visible;
            }

            TextView txtLatitude = (TextView)view.FindViewById(Resource.Id.txt_latitude);
            txtLatitude.SetText(item.Latitude, TextView.BufferType.Normal);

            TextView txtLongitude = (TextView)view.FindViewById(Resource.Id.txt_longitude);
            txtLongitude.SetText(item.Longitude, TextView.BufferType.Normal);

            if (clickable)
            {
                view.Clickable = true;
                // With touch focus turned off, the first tap counts as a click instead of being
                // used to give the row focus.
                view.Focusable = false;
                view.FocusableInTouchMode = false;
                view.SetOnClickListener(this);
            }

            layout.AddView(view);
        }

        /* MAPS */

        #region Map Stuff

        LatLng PlotMyLocation(LatLng defaultLocation = null)

        {
            // Returns defaultLocation unchanged, or null when none is given, and only turns on the
            // map's my-location layer; map must already be set, and that layer needs location
            // permission.
            var myLocation = defaultLocation;
            map.MyLocationEnabled = true;
            return myLocation;

        }

        #endregion
        /// <summary>
        /// Wires the search box, the menu buttons and the profile views, then loads the current
        /// user and rebuilds the menu for that user.
        /// </summary>
        async Task StartInit()
        {
            et_search = FindViewById<EditText>(Resource.Id.et_search);
            // The Done key raises EditorAction, which Et_search_EditorAction turns into a search.
            et_search.ImeOptions = ImeAction.Done;
            et_search.SetLines(1);
            et_search.SetMaxLines(1);
            et_search.SetSingleLine(true);
            // Turns off keyboard suggestions for the search text.
            et_search.SetRawInputType(InputTypes.TextFlagNoSuggestions);
            et_search.EditorAction += Et_search_EditorAction;

            ll_menu_button = (LinearLayout)FindViewById(Resource.Id.ll_menu_button);
            ll_menu_button.Clickable = true;
            ll_menu_button.Click += MenuButton_Click;

            ll_menu_list = (LinearLayout)FindViewById(Resource.Id.ll_menu_list);

            ll_back_menu = FindViewById<LinearLayout>(Resource.Id.ll_back_menu);
            ll_back_menu.Clickable = true;
            ll_back_menu.Click += Ll_back_menu_Click;

            txt_Name = (TextView)FindViewById(Resource.Id.txt_name);
            img_profile_image = FindViewById<ImageView>(Resource.Id.img_profile_image);

            // This first build runs before user is loaded, so it shows the guest items; the second
            // call below clears them and builds the menu for the actual user.
            InitializeMenu();

            // Blocks the screen with a spinner while the current user is read.
            ProgressDialog progressDialog = ProgressDialog.Show(this, "Please wait...", "Checking your info...", true);

            user = Dralenix.App.Evnovan.AndroidApp.Service.AuthenticationService.GetCurrentUser();

            InitializeMenu();
            Init();
            InitSearch();

            // StartInit runs on the UI thread, so this hides the dialog right away.
            RunOnUiThread(() =>
            {
                progressDialog.Hide();
            });

            if (registerPopup)
            {
                // Shown only when the screen was opened with the "register" extra.
                var dialog = Popup("Thank you", "You have successfully created an Evnovan account.", Resource.Drawable.register_white);
                RunOnUiThread(() =>
                {
                    dialog.Show();
                });
            }

        }

        /// <summary>
        /// Looks up the search header and menu bar and wires the show/hide buttons; the search
        /// header starts hidden, so only the menu bar shows.
        /// </summary>
        void InitSearch()
        {
            ll_hide_search = FindViewById<LinearLayout>(Resource.Id.ll_hide_search);
            ll_hide_search.Clickable = true;
            ll_hide_search.Click += Ll_hide_search_Click;

            ll_show_search = FindViewById<LinearLayout>(Resource.Id.ll_show_search);
            ll_show_search.Clickable = true;
            ll_show_search.Click += Ll_show_search_Click;
            ll_header_search = FindViewById<LinearLayout>(Resource.Id.ll_header_search);
            ll_header_search.Visibility = ViewStates.Gone;

            ll_menu = FindViewById<LinearLayout>(Resource.Id.ll_menu);

        }

        /// <summary>
        /// Swaps the menu bar for the search header.
        /// </summary>
        private void Ll_show_search_Click(object sender, EventArgs e)
        {
            VisibilityLayout(ll_menu, false);
            VisibilityLayout(ll_header_search, true);
        }

        /// <summary>
        /// Swaps back and clears any typed text.
        /// </summary>
        private void Ll_hide_search_Click(object sender, EventArgs e)
        {
            VisibilityLayout(ll_menu, true);
            VisibilityLayout(ll_header_search, false);
            et_search.Text = "";
        }

        /// <summary>
        /// Accepts several IME actions, including ImeNull, which a hardware Enter key sends; any
        /// other action is left unhandled so the keyboard acts as usual.
        /// </summary>
        private void Et_search_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == ImeAction.Send || e.ActionId == ImeAction.Search || e.ActionId == ImeAction.ImeNull || e.ActionId == ImeAction.Done || e.ActionId == ImeAction.Go)
            {
                // A second action within about one second of a search is ignored, so one key press
                // can't start two result screens.
                if (!searching)
                {
                    EditText textView = (EditText)sender;
                    PerformSearch(textView.Text);
                    e.Handled = true;
                    searching = true;
                    // Clears the flag after 1000 ms on a background thread.
                    Task.Run(() =>
                    {
                        Thread.Sleep(1000);
                        searching = false;
                    });
                }
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Restores the menu bar, clears the box and passes the term to HomeSearchResultActivity;
        /// it does not filter the buses on this map.
        /// </summary>
        private void PerformSearch(string searchTerm)
        {
            VisibilityLayout(ll_menu, true);
            VisibilityLayout(ll_header_search, false);
            et_search.Text = "";

            Intent i = new Intent(this, typeof(HomeSearchResultActivity));
            i.PutExtra("searchTerm", Convert.ToString(searchTerm));
            StartActivity(i);
        }

        #region Menu Item
        /// <summary>
        /// Rebuilds the fly-out menu in a fixed order, giving item ids from 0 upward. A guest gets
        /// ids 0 to 9, ending with Log in and Help; a signed-in user gets ids 0 to 11, ending with
        /// Your details, Settings, Help and Log out.
        /// </summary>
        void InitializeMenu()
        {
            // Clearing first means repeated calls replace the menu instead of adding to it.
            RemoveAllViews(ll_menu_list);

            RunOnUiThread(() =>
            {
                int id = 0;
                SetTitle("Travel");
                SetDetails(id, "Bus tracker", Resource.Drawable.coach, typeof(MainActivity), false);
                id += 1;
                SetDetails(id, "Route finder", Resource.Drawable.map_marker, typeof(BusServiceActivity), false);
                id += 1;
                SetDetails(id, "Journey planner", Resource.Drawable.journey_planner, typeof(JourneyPlannerActivity), false);
                id += 1;
                SetTitle("Tickets");
                SetDetails(id, "Purchased tickets", Resource.Drawable.orders, typeof(MyTicketsActivity), false);
                id += 1;
                SetDetails(id, "All tickets & fares", Resource.Drawable.orders, typeof(TicketsActivity), false);
                id += 1;
                SetDetails(id, "Basket", Resource.Drawable.ticket, typeof(CartActivity), false);
                id += 1;
                SetTitle("Other");
                SetDetails(id, "Special offers", Resource.Drawable.currency, typeof(SpecialOffersActivity), false);
                id += 1;
                SetDetails(id, "Updates", Resource.Drawable.news_feed, typeof(NewsFeedActivity), false);
                id += 1;
                SetDivider();
                if (user == null)
                {
                    SetDetails(id, "Log in", null, typeof(LoginActivity));
                    id += 1;
                    SetDetails(id, "Help", null, typeof(HelpActivity));
                }
                else
                {
                    SetTitle("Account");
                    SetDetails(id, "Your details", null, typeof(YourDetails));
                    id += 1;
                    SetDetails(id, "Settings", null, typeof(Settings));
                    id += 1;
                    SetDetails(id, "Help", null, typeof(HelpActivity));
                    id += 1;
                    SetDetails(id, "Log out", null, typeof(LoginActivity), true);

                }
                id += 1;
            });
        }

        /// <summary>
        /// Adds a separator row to the menu list.
        /// </summary>
        void SetDivider()
        {
            LayoutInflater layoutInflater = LayoutInflater.From(this);
            View view = layoutInflater.Inflate(Resource.Layout.MenuItemDivider, null, false);
            ll_menu_list.AddView(view);
        }

        /// <summary>
        /// Adds a section header row with the given text.
        /// </summary>
        void SetTitle(string title)
        {
            LayoutInflater layoutInflater = LayoutInflater.From(this);
            View view = layoutInflater.Inflate(Resource.Layout.MenuItemTitle, null, false);
            TextView textView = (TextView)view.FindViewById(Resource.Id.tv_title);
            textView.Text = title;
            ll_menu_list.AddView(view);
        }

        /// <summary>
        /// Adds one tappable menu row that opens the activity of the given type. A null icon hides
        /// the icon area and moves the label in, and logout signs the user out before the activity
        /// starts.
        /// </summary>
        void SetDetails(int id, string name, int? icon, Type type, bool logout = false)
        {
            LayoutInflater layoutInflater = LayoutInflater.From(this);
            View view = layoutInflater.Inflate(Resource.Layout.MenuItem, null, false);
            view.Id = id;
            TextView textView = (TextView)view.FindViewById(Resource.Id.tv_info);
            textView.Text = name;



            ImageView imageView = (ImageView)view.FindViewById(Resource.Id.iv_logo);
            if (icon.HasValue)
            {
                imageView.SetImageResource(icon.Value);
            }
            else
            {
                LinearLayout layout = (LinearLayout)view.FindViewById(Resource.Id.ll_text);
                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

                LinearLayout.LayoutParams layoutTP = (LinearLayout.LayoutParams)layout.LayoutParameters;
                // Layout margins are in raw pixels, so this indent is 30 px whatever the screen
                // density.
                layoutTP.MarginStart = 30;
                layout.LayoutParameters = layoutTP;

                LinearLayout layoutIcon = (LinearLayout)view.FindViewById(Resource.Id.ll_icon);
                VisibilityLayout(layoutIcon, false);
            }

            LinearLayout linearLayout = (LinearLayout)view.FindViewById(Resource.Id.ll_menu);
            linearLayout.Clickable = true;
            // Closes the menu first, signs out when logout is true, then starts the target
            // activity, so the Log out row lands on LoginActivity already signed out.
            linearLayout.Click += (sender, ea) => {
                CloseMenu();
                if (logout == true)
                {
                    Dralenix.App.Evnovan.AndroidApp.Service.AuthenticationService.Logout();
                }
                StartActivity(type);
            };

            ll_menu_list.AddView(view);
        }

        #endregion

        /// <summary>
        /// Called on the UI thread, so RunOnUiThread runs the lambda at once and its exceptions
        /// reach the catch, which opens LoginActivity.
        /// </summary>
        void Init()
        {
            try
            {
                RunOnUiThread(() =>
                {
                    UpdateMenuDetails();

                    rl_1 = FindViewById<LinearLayout>(Resource.Id.linearLayout1);
                    // Builds the bottom navigation bar inside linearLayout1 with the Home page
                    // marked.
                    InitBottomBar(rl_1, (int)Pages.Home);

                });
            }
            catch (Exception e)
            {
                StartActivity(typeof(LoginActivity));
            }
        }

        /// <summary>
        /// Receives taps from the list rows built with clickable set, and looks up that row's
        /// latitude and longitude views.
        /// </summary>
        public async void OnClick(View v)
        {

            TextView textView = (TextView)v.FindViewById(Resource.Id.txt_latitude);
            TextView textView2 = (TextView)v.FindViewById(Resource.Id.txt_longitude);

        }

        #region menu

        /// <summary>
        /// Refreshes the name and picture before toggling, so the menu reflects any sign-in made
        /// since the screen opened.
        /// </summary>
        private void MenuButton_Click(object sender, EventArgs e)
        {
            UpdateMenuDetails();
            ToggleMenu();
        }

        /// <summary>
        /// Reads AppService.user, not the user field, to show "First Last" and the profile picture,
        /// or "Guest" with the default account image. Any exception falls back to the default
        /// image.
        /// </summary>
        void UpdateMenuDetails()
        {
            try
            {
                if (AppService.user != null)
                {
                    string name = string.Format("{0} {1}", AppService.user.FirstName, AppService.user.LastName);
                    txt_Name.Text = name;

                    if (img_profile_image != null || !string.IsNullOrEmpty(AppService.user.Image))
                    {
                        var imageBitmap = GetImageBitmapFromUrl(AppService.user.Image);
                        // Wraps the bitmap in a circular drawable with a white border 0 dp wide
                        // after conversion to pixels.
                        var roundImage = new CircularDrawableWithBorder(imageBitmap, (int)Dralenix.App.Evnovan.AndroidApp.Utils.UiUtil.ConvertDpToPx(ApplicationContext, 0), (int)Dralenix.App.Evnovan.AndroidApp.Utils.UiUtil.ConvertDpToPx(ApplicationContext, 0), Color.White);
                        img_profile_image.SetBackgroundDrawable(roundImage);
                    }
                }
                else
                {
                    txt_Name.Text = "Guest";


                    if (img_profile_image != null)
                    {
                        img_profile_image.SetBackgroundResource(Resource.Drawable.account);
                    }

                }
            }
            catch (Exception ex)
            {
                if (img_profile_image != null)
                {
                    img_profile_image.SetBackgroundResource(Resource.Drawable.account);
                }
            }
        }

        /// <summary>
        /// Opens or closes the fly-out container, whichever it is not currently doing.
        /// </summary>
        void ToggleMenu()
        {
            FlyOutMenu.FlyOutContainer frame;
            frame = FindViewById<FlyOutMenu.FlyOutContainer>(Resource.Id.RelativeLayoutMapContainer);
            frame.AnimatedOpened = !frame.AnimatedOpened;
        }

        /// <summary>
        /// Always closes the fly-out, even if it is already closed.
        /// </summary>
        void CloseMenu()
        {
            FlyOutMenu.FlyOutContainer frame;
            frame = FindViewById<FlyOutMenu.FlyOutContainer>(Resource.Id.RelativeLayoutMapContainer);
            frame.AnimatedOpened = false;
        }

        private void Ll_back_menu_Click(object sender, EventArgs e)
        {
            CloseMenu();
        }
        #endregion
    }
}
