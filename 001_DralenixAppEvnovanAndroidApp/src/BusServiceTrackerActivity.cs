/*
 * Shows one bus service on a map. The service model, the direction and optional stop lists arrive
 * as JSON intent extras, and the map shows live bus positions plus the stop markers for the chosen
 * direction. OnCreate shows a loading layout and requests the map, then hands off to StartInit,
 * which builds the two-pod direction tab and fetches live buses before switching to the main
 * layout. Stop lists are cached in the inboundStops and outboundStops fields and fetched from the
 * route service only when missing. A static 30-second timer, tied to OnResume, OnPause and
 * OnDestroy, re-fetches live buses and redraws their markers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;

using Dralenix.App.Services;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Evnovan.AndroidApp.Service;
using Android.Content.PM;
using Dralenix.Evnovan.AndroidApp.Adapter;
using Dralenix.App.Evnovan.AndroidApp.Utils;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Dralenix.App.Evnovan.AndroidApp
{
    /// <summary>
    /// Activity - Bus Service Tracker - Http Post and Map Bus Service
    /// </summary>
    /// <seealso cref="Android.App.Activity" />
    [Activity(Label = "Evnovan Surrey", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation = ScreenOrientation.Portrait)]
    public class BusServiceTrackerActivity : BaseActivityWithLocation, View.IOnClickListener
    {
        LinearLayout tab_map, tab_list;
        LinearLayout ll_main, rl_1, ll_summary;
        LinearLayout ll_map, ll_view_list;
        GoogleMap map; 
        MapFragment mapFrag;

        /// <summary>
        /// Stop markers drawn by LoadStopsOnMap, one list per direction. Both lists are walked and
        /// removed before a redraw, so only one direction's stops stay on the map.
        /// </summary>
        private List<Marker> outboundMarkersList = new List<Marker>();
        private List<Marker> inboundMarkersList = new List<Marker>();
        /// <summary>
        /// Positions of the buses plotted by the latest AddListToMap call. Each call starts it
        /// again as an empty list.
        /// </summary>
        private List<LatLng> busesList = new List<LatLng>();
        /// <summary>
        /// Live bus markers. AddListToMap removes each of them before it adds the new set.
        /// </summary>
        private List<Marker> buseMarkersList = new List<Marker>();

        private String serviceNameSelected = "";
        private string originSelected = "";
        private string destinationSelected = "";

        LinearLayout ll_save;
        ImageView img_save;

        /// <summary>
        /// Static, so one timer is shared by every instance of this activity. PauseTimer sets it to
        /// null, and StartTimer then builds a fresh one.
        /// </summary>
        public static System.Timers.Timer timer;
        /// <summary>
        /// True between OnResume and OnPause. InitializeList only starts the refresh timer while it
        /// is set, so a first load that finishes after a pause does not restart polling.
        /// </summary>
        private bool isResumed;
        BusStopMarkerPopupAdapter adapter;
        LinearLayout ll_header;
        /// <summary>
        /// Copy of the live bus list last drawn. AddListToMap replaces it whenever it gets a
        /// non-null result.
        /// </summary>
        List<LiveBusInfoModel> liveBusesOnMap;
        LatitudeLongitude endLocation;
        LinearLayout ll_pod1, ll_pod2;
        /// <summary>
        /// Holds "inbound" or "outbound", as set by the extras or the pod clicks. It is read
        /// through JourneyUtil.IsOutbound to choose the stops, the tab colours and the header.
        /// </summary>
        public string direction;
        /// <summary>
        /// Value of the "service" extra. It is the key for the live-bus and route requests and for
        /// the favourites check.
        /// </summary>
        String serviceName;

        TextView txt_page_title;

        /// <summary>
        /// Called when [create].
        /// </summary>
        /// <param name="bundle">The bundle.</param>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Must come before SetContentView, since Android only accepts window features before
            // content is set.
            RequestWindowFeature(WindowFeatures.NoTitle);
            try
            {
                SetContentView(Resource.Layout.bus_service_tracker);
            }
            catch (Exception)
            {
            }

            serviceName = (Intent.GetStringExtra("service") ?? "");
            String busService = (Intent.GetStringExtra("serviceModel") ?? "");

            // Shows the loading layout and hooks the save and view-list handlers. This runs before
            // the model check, so it also happens when the activity redirects.
            InitializeLoading();

            // With no serialized model there is nothing to show, so the service picker activity is
            // opened instead. This activity itself is not finished here.
            if (String.IsNullOrEmpty(busService))
            {
                StartActivity(typeof(BusServiceActivity));
                return;
            }
            else
                this.service = JsonConvert.DeserializeObject<Dralenix.App.Services.Models.Api.Response.BusService>(busService);

            // Defaults to "inbound" when the caller sends no direction.
            this.direction = Intent.GetStringExtra("direction") ?? "inbound";

            txt_page_title = FindViewById<TextView>(Resource.Id.txt_page_title);

            // An empty model already returned above, so only this branch is reached and the title
            // always comes from PageHeader.
            if (!String.IsNullOrEmpty(busService))
            {
                this.service = JsonConvert.DeserializeObject<Dralenix.App.Services.Models.Api.Response.BusService>(busService);
                // Stores the service with the flag false, whereas the favourites toggle in
                // Ll_save_Click passes true.
                AppStorageService.Buses.Add(service, false);
                txt_page_title.Text = JourneyUtil.PageHeader(service, direction);
            }
            else
                txt_page_title.Text = serviceName;
            
            String outboundBusStops = (Intent.GetStringExtra("outboundBusStops") ?? "");
            String inboundBusStops = (Intent.GetStringExtra("inboundBusStops") ?? "");

            var isOutbound = JourneyUtil.IsOutbound(direction);

            // Stop lists passed by the caller are reused as a cache. A missing extra leaves the
            // field null, which makes DisplayRouteOnMap fetch the route for that direction.
            this.inboundStops = !String.IsNullOrEmpty(inboundBusStops) ?
                JsonConvert.DeserializeObject<List<BusStopDetails>>(inboundBusStops) : null;
            this.outboundStops = !String.IsNullOrEmpty(outboundBusStops) ?
                JsonConvert.DeserializeObject<List<BusStopDetails>>(outboundBusStops) : null;

            // The map request is asynchronous and StartInit is not awaited, so OnCreate returns
            // while both are still in progress.
            SetUpMap();
            StartInit();

            // The save icon reflects whether serviceName is already in favourites.
            if (AppStorageService.Buses.IsServiceSaved(serviceName))
                img_save.SetImageResource(Resource.Drawable.saved);
            else
                img_save.SetImageResource(Resource.Drawable.not_saved);
        }

        /// <summary>
        /// Starts the screen in the loading state, with the loading layout visible and the main
        /// layout hidden, until ViewLoaded flips them.
        /// </summary>
        private void InitializeLoading()
        {
            this.ll_main = FindViewById<LinearLayout>(Resource.Id.ll_main);
            this.ll_map = FindViewById<LinearLayout>(Resource.Id.ll_map);
            this.ll_summary = FindViewById<LinearLayout>(Resource.Id.ll_summary);
            this.ll_loading= FindViewById<LinearLayout>(Resource.Id.ll_loading);
            VisibilityLayout(this.ll_loading, true);
            VisibilityLayout(this.ll_main, false);
            this.ll_header = FindViewById<LinearLayout>(Resource.Id.ll_header);
            this.ll_header.SetBackgroundResource(Resource.Color.header_border);
            ll_view_list = FindViewById<LinearLayout>(Resource.Id.ll_view_list);
          
            ll_view_list.Clickable = true;
            this.ll_view_list.Click += Ll_view_list_Click;

            ll_save = FindViewById<LinearLayout>(Resource.Id.ll_save);
            img_save = FindViewById<ImageView>(Resource.Id.img_save);
            ll_save.Clickable = true;
            this.ll_save.Click += Ll_save_Click;
        }

        /// <summary>
        /// Toggles favourites. Membership is checked by serviceName, but the full service model is
        /// what gets added or deleted. Only adding shows a confirmation popup, which is posted to
        /// the UI thread.
        /// </summary>
        void Ll_save_Click(object sender, EventArgs e)
        {
            if (AppStorageService.Buses.IsServiceSaved(serviceName))
            {
                AppStorageService.Buses.Delete(service, true);
                img_save.SetImageResource(Resource.Drawable.not_saved);
            }
            else
            {
                AppStorageService.Buses.Add(service, true); 
                img_save.SetImageResource(Resource.Drawable.saved);   

                var alert = Popup("Saved to favourites",
                                    "You can now access this service from the favourites menu.",
                                    Resource.Drawable.star_orange_s,
                                    120);
                RunOnUiThread(() => alert.Show());
            }
        }

        /// <summary>
        /// Opens the stop list for this service. It passes an empty busStops and directionText, the
        /// "NONE" direction, and the model re-serialized as JSON.
        /// </summary>
        void Ll_view_list_Click(object sender, EventArgs e)
        {
            var i = new Intent(this, typeof(BusStopsActivity));
            i.PutExtra("busStops", "");
            i.PutExtra("service", serviceName);
            i.PutExtra("direction", "NONE");
            i.PutExtra("directionText", "");
            i.PutExtra("serviceModel", JsonConvert.SerializeObject(service));
            this.StartActivity(i);
        }

        /// <summary>
        /// Shared end point of every load path, success or failure. It calls the base Loaded hook,
        /// then hides the loading layout and shows the main one. It touches views, so callers reach
        /// it through RunOnUiThread.
        /// </summary>
        private void ViewLoaded()
        {
            Loaded();
            VisibilityLayout(ll_loading, false);
            VisibilityLayout(ll_main, true);
        }
    
        /// <summary>
        /// Sets up map.
        /// </summary>
        private void SetUpMap()
        {
            // Finds the map fragment in the layout. When it is missing, none of the setup below
            // runs.
            mapFrag = (MapFragment)FragmentManager.FindFragmentById(Resource.Id.map);

            if (mapFrag != null)
            {
                var mapReadyCallback = new OnMapReadyClass();
                
                mapReadyCallback.MapReadyAction += delegate (GoogleMap googleMap) {
                    
                    map = googleMap; 

                    if (map != null)
                    { 
                        map.MapType = GoogleMap.MapTypeNormal;
                        map.UiSettings.ZoomControlsEnabled = true;

                        // PlotMyLocation returns the default location passed in, so the first
                        // camera is centred on the configured default coordinates at zoom level 8.
                        var defaultLocation = new LatLng(Constants.DraleNix.DefaultLatitude, Constants.DraleNix.DefaultLongitude);
                        var location = PlotMyLocation(defaultLocation);
                        var camera = CameraUpdateFactory.NewLatLngZoom(location, 8);

                        adapter = new BusStopMarkerPopupAdapter(LayoutInflater);

                        // Every marker's info window is drawn by BusStopMarkerPopupAdapter, and
                        // clicks on it go to Map_InfoWindowClick.
                        map.SetInfoWindowAdapter(adapter);

                        map.InfoWindowClick += Map_InfoWindowClick;

                        if (map != null)
                        {
                            map.MoveCamera(camera);
                        }
                    }
                };

                mapFrag.GetMapAsync(mapReadyCallback);
            }
        }

        /// <summary>
        /// Only stop markers react here. Their snippet is "inbound" or "outbound" and their title
        /// is the stop's AtcoCode, both set in LoadStopsOnMap. Live bus markers carry the snippet
        /// "bus" and are ignored.
        /// </summary>
        private void Map_InfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs e)
        {
            var marker = e.Marker;

            if (marker.Snippet == "outbound" || marker.Snippet == "inbound")
            { 
                    // The snippet picks which cached stop list to search, and the AtcoCode in the
                    // title finds the stop in it.
                    var busStops = marker.Snippet == "outbound" ?
                        this.outboundStops : this.inboundStops;
                    
                    var busStop = busStops.FirstOrDefault(x => x.AtcoCode == marker.Title);

                    var i = new Intent(this, typeof(DeparturesActivity));
                    i.PutExtra("atcocode", Convert.ToString(busStop.AtcoCode));
                    i.PutExtra("stopName", Convert.ToString(busStop.DisplayName));
                    // The stop is re-packed as a PlacesResult JSON extra carrying its name, code,
                    // bearing, indicator and coordinates.
                    i.PutExtra("place", JsonConvert.SerializeObject(new PlacesResult {
                        Name = busStop.Name,
                        AtcoCode = busStop.AtcoCode,
                        StopBearing = busStop.Bearing,
                        Coords = new LatitudeLongitude
                        {
                            Latitude = busStop.Latitude.ToString(CultureInfo.InvariantCulture),
                            Longitude = busStop.Longitude.ToString(CultureInfo.InvariantCulture)
                        },
                        StopIndicator = busStop.Indicator
                    }));
                    this.StartActivity(i);
            }


        }
       

        /// <summary>   Starts the timer. </summary>
        ///
        /// <remarks>   Timer. </remarks>
        ///
        /// <returns>   A Task. </returns>

        private async Task StartTimer()
        {
            // A fresh timer is built when none exists, firing every 30000 ms, that is every 30
            // seconds.
            if (timer == null)
            {
                timer = new System.Timers.Timer(30000);
            }

            timer.Start();
            timer.Enabled = true;
            // Removing the handler before adding it keeps exactly one subscription. This matters
            // because StartTimer runs from both ResumeTimer and InitializeList on the same timer.
            timer.Elapsed -= timer_Elapsed;
            timer.Elapsed += timer_Elapsed;
        }

        /// <summary>   Refreshes the live buses and restarts the timer. </summary>
        ///
        /// <returns>   An asynchronous result. </returns>

        private async Task ResumeTimer()
        {
            // Neither call is awaited. The immediate refresh runs while the timer is already
            // started, so the next tick comes 30 seconds after resume however long the refresh
            // takes.
            DoEvent();
            StartTimer();
        }

        /// <summary>   Stops the timer. </summary>

        private void PauseTimer()
        {
            // Stops and drops the shared timer. The null check makes a second call, such as
            // OnDestroy after OnPause, do nothing.
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
        }

        /// <summary>
        /// System.Timers raises Elapsed on a thread-pool thread, so DoEvent starts there and posts
        /// its map work to the UI thread. The returned task is not awaited, so its exceptions are
        /// not observed here.
        /// </summary>
        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Task ts = DoEvent();
        }

        /// <summary>
        /// Periodic refresh that fetches live buses for serviceName and redraws their markers on
        /// the UI thread. Unlike InitializeList it does not zoom, so the current camera stays put.
        /// A failed request leaves the old markers in place, and a null result only calls
        /// ViewLoaded.
        /// </summary>
        private async Task DoEvent()
        { 
            var draleNixService = new DraleNixService("https://buses.example", "YOUR_SUBSCRIPTION_KEY");

            var serviceResult = await draleNixService.LiveBusesV2(serviceName, "km");
          
              if (serviceResult.Success)
            {
                if (serviceResult.Result != null)
                {
                    // liveBuses is the shared latest result that the pod clicks reuse when
                    // switching direction.
                    liveBuses = serviceResult.Result;

                    RunOnUiThread(() =>
                    { 
                   
                            AddListToMap(liveBuses);
                   

                    });    
                }
                else {
               
                    {
                        RunOnUiThread(() =>
                        {
					
                                ViewLoaded();
                        

                        });    
                    }
                }
            }
        }

        /// <summary>   Returns the list unchanged. </summary>
        ///
        /// <param name="list"> The list. </param>
        ///
        /// <returns>   An asynchronous result that yields a List&lt;LiveBusInfoModel&gt; </returns>

        private async Task<List<LiveBusInfoModel>> AddDistances(List<LiveBusInfoModel> list)
        {
           return  list;
        }

        /// <summary>
        /// InitBack runs on the calling UI thread, then Init is pushed to a background thread with
        /// Task.Run. An exception from either becomes a toast plus the loaded state, so a failure
        /// here still clears the loading layout.
        /// </summary>
        private async Task StartInit()
        {try
            {
                InitBack();
                

                // rl_1 must be found before Init runs, because InitBottomTab fills it.
                this.rl_1 = this.FindViewById<LinearLayout>(Resource.Id.rl_1);
                await Task.Run(() => Init());
            }
            catch (Exception ex)
            {
                RunOnUiThread(() => {
                    Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
                    ViewLoaded();
                });
            }
        }

        /// <summary>
        /// Runs off the UI thread. InitBottomTab posts its view work to the UI thread, and
        /// InitializeList starts without being awaited, so its exceptions are handled inside it
        /// rather than by this catch.
        /// </summary>
        private void Init()
        {
            try
            {
                RunOnUiThread(() =>
                {
                });

                InitBottomTab(this.rl_1);
                InitializeList();

            }
            catch (Exception ex)
            {

                RunOnUiThread(() => {
                    Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
                    ViewLoaded();
                });
            }
        }
     
        /// <summary>
        /// First load. On success it stores liveBuses, then draws and zooms to them through
        /// LoadMap. A null result or a failed request still ends in ViewLoaded, the failure with a
        /// "Live data not available" toast. In every branch the route stops are drawn next, and the
        /// refresh timer starts while the activity is resumed.
        /// </summary>
        private async Task InitializeList()
        {
            try
            {
                var draleNixService = new DraleNixService("https://buses.example", "YOUR_SUBSCRIPTION_KEY");
                var serviceResult = await draleNixService.LiveBusesV2(serviceName, "km");

                if (serviceResult.Success)
                {
                    if (serviceResult.Result != null)
                    {
                        liveBuses = serviceResult.Result;

                        LoadMap(liveBuses);

                        RunOnUiThread(() =>
                        {
                            ViewLoaded();
                        });
                    }
                    else {
                
                        RunOnUiThread(() =>
                        {
                            ViewLoaded();
                        });
                    }
                }
                else {
                    // Clearing liveBuses means a later pod click passes null to LoadMap, which
                    // removes the bus markers and builds an empty point list.
                    liveBuses = null;

                    RunOnUiThread(() =>
                    {
                        string msg = "Live data not available";
                        Toast.MakeText(this, msg, ToastLength.Short).Show();
                    
                            ViewLoaded();
                    

                    });
                }

                // Not awaited, so the route may still be loading when the timer starts.
                DisplayRouteOnMap();

                if (isResumed)
                    StartTimer();
            }
            catch (Exception ex)
            {
                RunOnUiThread(() => {
                    Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
                    ViewLoaded();
                });
            }
        }

        /// <summary>
        /// Picks the cached stop list for the current direction and draws it. When that cache is
        /// null, it fetches the route for serviceName and direction and converts each entry with
        /// JourneyUtil.ConvertToBusStopDetails. It stores the result in the matching field for the
        /// next switch, then draws it. A failed fetch draws nothing and leaves the old stop
        /// markers.
        /// </summary>
        private async Task DisplayRouteOnMap()
        {
            List<BusStopDetails> stops;
            var outbound = JourneyUtil.IsOutbound(direction);

            if(!outbound) { stops = this.inboundStops; }
            else { stops = this.outboundStops; }

            if (stops != null)
            {
               // Marker work needs the UI thread, and this method can be reached from the
               // background Init path.
               RunOnUiThread(() => LoadStopsOnMap(stops, outbound));
            }
            else {

                var draleNixService = new DraleNixService("https://buses.example", "YOUR_SUBSCRIPTION_KEY");
                var serviceResult = await draleNixService.BusesOperatorServiceRoute(serviceName, outbound);

                if (serviceResult.Success)
                {
                    stops = serviceResult.Result.RoutePlanModel.Select(x => JourneyUtil.ConvertToBusStopDetails(x)).ToList();

                    if (outbound) { this.outboundStops = stops; }
                    else { this.inboundStops = stops; }

                    RunOnUiThread(() => LoadStopsOnMap(stops, outbound));
                }
            }
        }

        /// <summary>
        /// Must run on the UI thread, since it adds markers to map. Markers of both directions are
        /// removed first, so after a direction switch only the new direction's stops remain.
        /// </summary>
        private async Task LoadStopsOnMap(List<BusStopDetails> stops, bool outbound)
        {
            int id = 0;

            var markerList = outbound ? this.outboundMarkersList : this.inboundMarkersList;
            var markerType = outbound ? "outbound" : "inbound";

            foreach (Marker marker in this.outboundMarkersList)
            {
                marker.Remove();
            }

            foreach (Marker marker in this.inboundMarkersList)
            {
                marker.Remove();
            }

            foreach (BusStopDetails busStop in stops)
            {
                // Coordinates arrive as strings, read in the invariant culture; double.Parse throws
                // on text it cannot read.
                var latLong = new LatLng(double.Parse(busStop.Latitude, CultureInfo.InvariantCulture), double.Parse(busStop.Longitude, CultureInfo.InvariantCulture));
                var markerOptions = new MarkerOptions();
                markerOptions.SetPosition(latLong);
                markerOptions.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.pin_busstop_96x96));
                // Title and snippet are the lookup keys used by Map_InfoWindowClick: the AtcoCode
                // finds the stop, and the snippet names the list holding it.
                markerOptions.SetTitle(busStop.AtcoCode);
                markerOptions.SetSnippet(markerType);
                var markerSt = map.AddMarker(markerOptions);
                markerList.Add(markerSt);
                id += 1;
            }
        }

        /// <summary>
        /// Redraws the bus markers and zooms the map to fit all live buses. Coordinates parse in
        /// the invariant culture, so "51.5" reads as 51.5 even on a device that uses a comma
        /// decimal separator. A null result gives an empty point list.
        /// </summary>
        private void LoadMap(List<LiveBusInfoModel> result)
        {
            AddListToMap(result);

            var points = result == null ? new List<LatLng>() :
                result.Select(x => new LatLng(double.Parse(x.Latitude, CultureInfo.InvariantCulture), double.Parse(x.Longitude, CultureInfo.InvariantCulture))).ToList();
            RunOnUiThread(() => ZoomMapsToPoints(points, this.map));
        }

        /// <summary>
        /// Asks the fragment for the map again rather than using the map field, and does all marker
        /// work in the ready callback on the UI thread. Old bus markers are removed first. A null
        /// result therefore just clears the buses, while a list replaces liveBusesOnMap and adds
        /// one marker per bus.
        /// </summary>
        private void AddListToMap(List<LiveBusInfoModel> result)
        {
            busesList = new List<LatLng>();

            var mapReadyCallback = new OnMapReadyClass();

            mapReadyCallback.MapReadyAction += delegate (GoogleMap googleMap)
            {
                map = googleMap;
                if (map != null)
                {
                    int id = 0;
                    if (map != null)
                    {

                        RunOnUiThread(() =>
                        {
                            foreach (Marker marker in buseMarkersList)
                            {
                                marker.Remove();
                            }

                            if (result != null)
                            {
                                // set new live info 
                                liveBusesOnMap = new List<LiveBusInfoModel>();                             
                                liveBusesOnMap.AddRange(result);

                                foreach (LiveBusInfoModel busInfo in result)
                                {
                                    var latLong = new LatLng(double.Parse(busInfo.Latitude, CultureInfo.InvariantCulture), double.Parse(busInfo.Longitude, CultureInfo.InvariantCulture));

                                    var markerOptions = new MarkerOptions();
                                    markerOptions.SetPosition(latLong);
                                    markerOptions.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.pin_bus_48x48));
                                    // Buses are titled by their position in the list (0, 1, 2 and
                                    // so on) and given the snippet "bus", so Map_InfoWindowClick
                                    // skips them.
                                    markerOptions.SetTitle(id.ToString());
                                    markerOptions.SetSnippet("bus");
                                    var markerSt = map.AddMarker(markerOptions);
                                    buseMarkersList.Add(markerSt);
                                    busesList.Add(latLong);

                                    id += 1;
                                }

                                // Re-enables the map's my-location layer after each redraw.
                                PlotMyLocation();
                            }
                        });
                    }
                };
            };

            RunOnUiThread(() => mapFrag.GetMapAsync(mapReadyCallback));
        }

        /// <summary>
        /// Turns on the map's my-location layer and returns the location it was given, which is
        /// null when called with no argument. It dereferences map, so it is only called from
        /// map-ready callbacks.
        /// </summary>
        private LatLng PlotMyLocation(LatLng defaultLocation = null)
        {
           
            var latLng = defaultLocation;

            map.MyLocationEnabled = true;

            var hasLocation = AppService.HasLocation;

            return latLng;
        }

        /// <summary>
        /// Inflates one row for a live bus and appends it to layout, using id as the row's view id.
        /// The distance row shows only when Distance is set, and the description row is hidden for
        /// a null or empty description. The raw latitude and longitude strings are written into the
        /// row so OnClick can read them back.
        /// </summary>
        void BusTrackerListItem(LinearLayout layout, LiveBusInfoModel item, int id, bool clickable)
        {
            LayoutInflater inflater = LayoutInflater.From(this);
            View convertView = inflater.Inflate(Resource.Layout.bus_tracker_list_maps_item, null, false);
            convertView.Id = id;

            var route = item.PublishedLineName;
            var des = item.RouteDescription;


            if (item.Distance != null)
            {
                var dist = Dralenix.App.Services.Helpers.StringHelper.DistanceToShortString(item.Distance.TravelDistance, item.Distance.DistanceInUnits);
                convertView.FindViewById<RelativeLayout>(Resource.Id.rl_1).Visibility = ViewStates.Visible;
                TextView tv_route_dist = (TextView)convertView.FindViewById(Resource.Id.tv_route_dist);
                tv_route_dist.SetText(dist, TextView.BufferType.Normal);
            }
            else
            {
                convertView.FindViewById<RelativeLayout>(Resource.Id.rl_1).Visibility = ViewStates.Gone;
            }

            TextView tv_route_local = (TextView)convertView.FindViewById(Resource.Id.tv_route_local);
            tv_route_local.SetText(route, TextView.BufferType.Normal);

            RelativeLayout rl_2 = (RelativeLayout)convertView.FindViewById(Resource.Id.rl_2);

            if (String.IsNullOrEmpty(des))
            {
                rl_2.Visibility = ViewStates.Gone;
                
            }
            else
            {
                TextView tv_route_des = (TextView)convertView.FindViewById(Resource.Id.tv_route_des);
                tv_route_des.SetText(des, TextView.BufferType.Normal);
                rl_2.Visibility = ViewStates.Visible;

             }

            TextView txt_latitude = (TextView)convertView.FindViewById(Resource.Id.txt_latitude);
            txt_latitude.SetText(item.Latitude, TextView.BufferType.Normal);
            TextView txt_longitude = (TextView)convertView.FindViewById(Resource.Id.txt_longitude);
            txt_longitude.SetText(item.Longitude, TextView.BufferType.Normal);

            // Clickable rows send taps to this activity's OnClick. Focus is turned off so the
            // first touch counts as a click rather than taking focus.
            if (clickable)
            {
                convertView.Clickable = true;
                convertView.Focusable = false;
                convertView.FocusableInTouchMode = false;
                convertView.SetOnClickListener(this);
            }

            layout.AddView(convertView);
        }

        /// <summary>
        /// Reads back the coordinate text views that BusTrackerListItem filled in for the tapped
        /// row.
        /// </summary>
        public async void OnClick(View v)
        {
            TextView txtLatitude = (TextView)v.FindViewById(Resource.Id.txt_latitude);
            TextView txtLongitude = (TextView)v.FindViewById(Resource.Id.txt_longitude);
        }


        /// <summary>   Init bottom tab. </summary>
        ///
        /// <param name="ll">   The layout that holds the tab. </param>

        internal void InitBottomTab(LinearLayout ll)
        {
            RunOnUiThread(() =>
            {
                ll.RemoveAllViews();
                LayoutInflater inflater = LayoutInflater.From(this);
                View convertView = inflater.Inflate(Resource.Layout.bus_tracker_list_item, null, false);
                TextView txt_pod1 = convertView.FindViewById<TextView>(Resource.Id.txt_pod1);

                ll_pod1 = convertView.FindViewById<LinearLayout>(Resource.Id.ll_item1);
                ll_pod1.Clickable = true;
                this.ll_pod1.Click += Ll_pod1_Click;

                ll_pod2 = convertView.FindViewById<LinearLayout>(Resource.Id.ll_item2);
                ll_pod2.Clickable = true;
                this.ll_pod2.Click += Ll_pod2_Click;
                var imgRes1 = 0;
                var imgRes2 = 0;
                var color1 = 0;
                var color2 = 0;
                if (!JourneyUtil.IsOutbound(direction))
                {
                    imgRes1 = Resource.Drawable.arrow_right_white;
                    imgRes2 = Resource.Drawable.arrow_right_blue;
                    color1 = Resource.Color.primary;
                    color2 = Resource.Color.secondary;
                }
                else
                {
                    imgRes1 = Resource.Drawable.arrow_right_blue;
                    imgRes2 = Resource.Drawable.arrow_right_white;
                    color1 = Resource.Color.secondary;
                    color2 = Resource.Color.primary;
                }
                var tv1 = convertView.FindViewById<TextView>(Resource.Id.txt_pod1);
                tv1.SetTextColor(this.Resources.GetColor(color1));

                var tv2 = convertView.FindViewById<TextView>(Resource.Id.txt_pod2);
                tv2.SetTextColor(this.Resources.GetColor(color2));

                ll.AddView(convertView);
            });
        }

        /// <summary>
        /// Switches to inbound: sets direction, gives pod 1 the white arrow and primary colour,
        /// updates the title, then redraws. The live bus list is reused as is, since it is fetched
        /// per service and not per direction. DisplayRouteOnMap draws the inbound stops, fetching
        /// them if they were never loaded.
        /// </summary>
        private void Ll_pod1_Click(object sender, EventArgs e)
        {
            this.direction = "inbound";
            var imgRes1 = Resource.Drawable.arrow_right_white;
            ImageView imgPod1 = FindViewById<ImageView>(Resource.Id.image_pod1);
            imgPod1.SetImageResource(imgRes1);
            var imgRes2 = Resource.Drawable.arrow_right_blue;
            ImageView imgPod2 = FindViewById<ImageView>(Resource.Id.image_pod2);
            imgPod2.SetImageResource(imgRes2);
            var txt_pod1 = FindViewById<TextView>(Resource.Id.txt_pod1);
            var txt_pod2 = FindViewById<TextView>(Resource.Id.txt_pod2);

            RunOnUiThread(() =>
            {
                txt_page_title.Text = JourneyUtil.PageHeader(this.service, direction);
                txt_pod1.SetTextColor(this.Resources.GetColor(Resource.Color.primary));
                txt_pod2.SetTextColor(this.Resources.GetColor(Resource.Color.secondary));
            });

            // LoadMap also zooms back to fit the buses.
            LoadMap(this.liveBuses);

            DisplayRouteOnMap();

        }

        /// <summary>
        /// Mirror of Ll_pod1_Click for outbound: pod 2 gets the white arrow and primary colour, and
        /// the outbound stops are drawn.
        /// </summary>
        private void Ll_pod2_Click(object sender, EventArgs e)
        {
            this.direction = "outbound";
            var imgRes1 = Resource.Drawable.arrow_right_blue;
            ImageView imgPod1 = FindViewById<ImageView>(Resource.Id.image_pod1);
            imgPod1.SetImageResource(imgRes1);
            var imgRes2 = Resource.Drawable.arrow_right_white;
            ImageView imgPod2 = FindViewById<ImageView>(Resource.Id.image_pod2);
            imgPod2.SetImageResource(imgRes2);
            var txt_pod1 = FindViewById<TextView>(Resource.Id.txt_pod1);
            var txt_pod2 = FindViewById<TextView>(Resource.Id.txt_pod2);

            RunOnUiThread(() =>
            {
                txt_page_title.Text = JourneyUtil.PageHeader(this.service, direction);
                txt_pod2.SetTextColor(this.Resources.GetColor(Resource.Color.primary));
                txt_pod1.SetTextColor(this.Resources.GetColor(Resource.Color.secondary));
            });

            LoadMap(this.liveBuses);

            DisplayRouteOnMap();
        }

        /// <summary>
        /// Stopping the timer on pause ends polling while the screen is hidden. Clearing isResumed
        /// stops a first load that finishes later from starting it again.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            isResumed = false;
            PauseTimer();
        }

        /// <summary>
        /// ResumeTimer refreshes at once and restarts polling. On the first resume InitializeList
        /// may start the same timer again, and the handler removal in StartTimer keeps that to one
        /// subscription.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            isResumed = true;
            ResumeTimer();
        }

        /// <summary>
        /// Stops the shared static timer so it does not keep firing for a destroyed activity.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            PauseTimer();
        }
    }
}
