/*
 * Shows live bus positions near the user as a list and as map markers, fetched from a remote
 * live-bus service. OnCreate opens a progress dialog and wires the tabs and map, then StartInit
 * sets up search and runs the first fetch on a worker thread. InitializeList stores the result in
 * liveBuses, filters it by the search term, hands it to LoadList and LoadMap, and starts a shared
 * 20-second timer whose DoEvent repeats the fetch. Tapping a marker finds its bus by the marker
 * title, which is its index in liveBusesOnMap, and shows a summary card with a walking-directions
 * button. The timer stops on pause and destroy, and restarts after an immediate refresh on resume.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Dralenix.App.Services.Models.Api.Response;

using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Locations;
using System.Threading.Tasks;
using System.Timers;


using Dralenix.App.Services;
using Dralenix.App.Services.Helpers;
using Android.Widget;
using Android.App;
using Android.Graphics;
using Dralenix.App.Services.Extensions;
using Dralenix.App.Services.Models.Api;
using Android.Content;

//added https://forums.xamarin.com/discussion/14707/floatinglabeledittext-don-t-know-how-to-use-it


using System.Threading;

namespace Dralenix.App.Evnovan.AndroidApp
{
    /// <summary>
    /// Locked to portrait and not the launcher; implements View.IOnClickListener so list rows can
    /// register the activity itself as their click handler.
    /// </summary>
    [Activity(Label = "Evnovan Surrey", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation=ScreenOrientation.Portrait)]
    public class BusTrackerActivity : BaseActivityWithLocation, View.IOnClickListener
    {
        /// <summary>
        /// Tab headers; each holds a tvName text view and an image with id close_popuup, which the
        /// tab handlers recolour and swap.
        /// </summary>
        LinearLayout tab_map, tab_list;

        #region Default
        LinearLayout ll_main;

        /// <summary>
        /// Container for list rows; cleared and refilled on every load, search and timer tick.
        /// </summary>
        LinearLayout ll_defaultList;

        //Summary Window
        LinearLayout ll_summary;
        #endregion

        #region Map layout
        LinearLayout ll_map;
        /// <summary>
        /// Set inside map-ready callbacks, so it stays null until the first callback has run.
        /// </summary>
        GoogleMap map;
        MapFragment mapFrag;
        #endregion

        //Timer
        public static System.Timers.Timer timer;

        #region Search
        LinearLayout ll_show_search;
        LinearLayout ll_hide_search;
        LinearLayout ll_header;
        LinearLayout ll_header_search;

        EditText et_search;
        /// <summary>
        /// Lower-cased in place by FilteredBuses whenever it is non-empty.
        /// </summary>
        string searchTerm = string.Empty;
        /// <summary>
        /// Set when a search runs and cleared one second later on a worker thread, so repeated
        /// editor actions within that second are ignored.
        /// </summary>
        bool searching = false;
        #endregion

        #region Route
        /// <summary>
        /// Latest full server result; null after a failed first load, which makes PerformSearch do
        /// nothing.
        /// </summary>
        List<LiveBusInfoModel> liveBuses;
        /// <summary>
        /// Copy of the list last drawn as markers; marker titles index into it, so it must stay in
        /// the same order as the markers.
        /// </summary>
        List<LiveBusInfoModel> liveBusesOnMap;
        /// <summary>
        /// Marker positions collected by AddListToMap and used by LoadMap to fit the camera.
        /// </summary>
        List<LatLng> latLngList = new List<LatLng>();
        #endregion

        #region LatLon result
        string serviceNameSelected = string.Empty;
        string originSelected = string.Empty;
        string destinationSelected = string.Empty;
        #endregion

        #region Directions
        /// <summary>
        /// Coordinates of the bus in the summary card; every new card overwrites it, and the walk
        /// button reads it.
        /// </summary>
        LatitudeLongitude endLocation;
        #endregion

        //Bus on Selected icon
        private Marker selectedIcon;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Must come before SetContentView, since Android rejects window feature requests once
            // content has been set.
            this.RequestWindowFeature(WindowFeatures.NoTitle);

            try
            {
                SetContentView(Resource.Layout.DraleNixLiveLayout);
            }
            catch (Exception ex)
            { 
            
            }

            // The progress dialog opened here stays up until LoadList, or an error path, calls
            // Loaded.
            InitializeLoading();

            StartInit();
        }

        #region Loading
        private void InitializeLoading()
        {
            // Indeterminate dialog, kept in loading.
            loading = ProgressDialog.Show(this, "Please wait...", "Loading...", true);
            ll_main = FindViewById<LinearLayout>(Resource.Id.main);
            ll_map = FindViewById<LinearLayout>(Resource.Id.ll_map);
            ll_summary = FindViewById<LinearLayout>(Resource.Id.ll_summary);
            // SetUpMap looks up the map fragment from the content view, so it has to run after
            // SetContentView.
            SetUpMap();

            ll_map.Clickable = true;

            tab_map = FindViewById<LinearLayout>(Resource.Id.tab_map);
            tab_map.Clickable=true;
            tab_map.Click+=Tab_map_Click;

            tab_list= FindViewById<LinearLayout>(Resource.Id.tab_list);
            tab_list.Clickable = true;
            tab_list.Click+=Tab_list_Click;
        }
        #endregion

        #region Map

        private void SetUpMap()
        {
            // Null when the layout has no googleMap fragment; in that case no map setup happens
            // here.
            mapFrag = (MapFragment)FragmentManager.FindFragmentById(Resource.Id.googleMap);

            if (mapFrag != null)
            {
                OnMapReadyClass mapCall = new OnMapReadyClass();
                // Runs once the map is ready: normal tiles, a map-tap handler that closes the
                // summary, and a zoom-8 view of the default location.
                mapCall.MapReadyAction += (GoogleMap googleMap) =>
                {
                    map = googleMap;
                    if (map != null)
                    {
                        map.MapType = GoogleMap.MapTypeNormal;
                        map.MapClick += Map_MapClick;

                        //default location in case not found
                        LatLng defaultLocation = new LatLng(Constants.DraleNix.DefaultLatitude, Constants.DraleNix.DefaultLongitude);

                        //zoom the map to the plotted location
                        LatLng focus = PlotMyLocation(defaultLocation);
                        // Zoom 8 is a wide regional view; a marker tap later zooms in to 15.
                        CameraUpdate mapLocation = CameraUpdateFactory.NewLatLngZoom(focus, 8);
                        if (map != null)
                        {
                            map.MoveCamera(mapLocation);
                        }
                    }
                };
                // The ready callback fires on the UI thread once the GoogleMap is available.
                mapFrag.GetMapAsync((IOnMapReadyCallback)mapCall);
            }
        }


        /// <summary>
        /// Creates the static timer on first use with a 20000 ms (20 second) interval and starts
        /// it; later calls only restart the existing timer. Because the field is static, every
        /// instance of the activity shares one timer.
        /// </summary>
        private async Task StartTimer()
        {
            if (timer == null)
            {
                timer = new System.Timers.Timer(20000);
                timer.Elapsed += timer_Elapsed; 
            }
            timer.Start();
            timer.Enabled = true;
        }

        private async Task ResumeTimer()
        {
            // Refreshes at once so a resumed screen does not wait up to 20 seconds for fresh data,
            // then restarts the timer.
            DoEvent();
            StartTimer();
        }

        private void PauseTimer()
        {
            // Stopping and nulling the timer means the next StartTimer builds a new one and
            // attaches a single fresh Elapsed handler.
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
        }

        /// <summary>
        /// Elapsed is raised on a thread-pool thread, so DoEvent sends its UI work through
        /// RunOnUiThread.
        /// </summary>
        private async void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            DoEvent();
        }

        /// <summary>
        /// Same query as InitializeList: from the current location when known, else the default
        /// coordinates, in kilometres. On success it replaces liveBuses, reapplies the search
        /// filter and redraws the list and markers. It calls AddListToMap rather than LoadMap, so
        /// the camera is not re-fitted and stays where the user moved it. A failed result leaves
        /// the previous data on screen.
        /// </summary>
        private async Task DoEvent()
        {
            DraleNixService service = new DraleNixService("https://api.bustracker.example", "YOUR_API_KEY");
            // Coordinates go out as strings in the invariant culture, which the server reads.
            ResultWithResponseModel<List<LiveBusInfoModel>> result = AppService.HasLocation ? await service.LiveBuses(AppService._currentLocation.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture), AppService._currentLocation.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture), string.Empty, "km") : await service.LiveBuses(Constants.DraleNix.DefaultLatitude.ToString(System.Globalization.CultureInfo.InvariantCulture), Constants.DraleNix.DefaultLongitude.ToString(System.Globalization.CultureInfo.InvariantCulture), string.Empty, "km");

            if (result.Success)
            {
                liveBuses = result.Result;

                var filtered = await AddDistances(FilteredBuses());

                RunOnUiThread(() =>
                {
                    LoadList(filtered, ll_defaultList);
                    AddListToMap(filtered);
                });
            }
        }

        #region Timer


        private async Task<List<LiveBusInfoModel>> AddDistances(List<LiveBusInfoModel> list)
        {
            return list;
        }
        #endregion

        /// <summary>
        /// With no search term it returns liveBuses itself, null included. Otherwise it returns a
        /// new list of the buses whose stop name, stop locality or published line name contains the
        /// term, ignoring case. Example: the term "High" becomes "high", which keeps a bus whose
        /// CurrentStopName is "High Street" and drops one whose three fields are all empty.
        /// </summary>
        private List<LiveBusInfoModel> FilteredBuses()
        {
            if (string.IsNullOrEmpty(searchTerm) || liveBuses == null)
            {
                return liveBuses;
            }

            searchTerm = searchTerm.ToLower();

            // Each field is checked for null or empty before ToLower, so a missing value counts as
            // no match instead of throwing.
            var result = liveBuses.Where(x =>
            (!string.IsNullOrEmpty(x.CurrentStopName) && x.CurrentStopName.ToLower().Contains(searchTerm))
            || (!string.IsNullOrEmpty(x.CurrentStopLocality) && x.CurrentStopLocality.ToLower().Contains(searchTerm))
            || (!string.IsNullOrEmpty(x.PublishedLineName) && x.PublishedLineName.ToLower().Contains(searchTerm))
            )

                .ToList();

            return result;
        }
        #endregion

        #region Tabs
        /// <summary>
        /// Shows the list and hides the map, highlights this tab's title, and sets both tab icons
        /// to the list-on/map-off pair.
        /// </summary>
        private void Tab_list_Click(object sender,EventArgs e)
        {
            VisibilityLayout(ll_map, false);
            VisibilityLayout(ll_defaultList, true);
            UpdateTitle(tab_list,tab_map);

            var imageList=tab_list.FindViewById<ImageView>(Resource.Id.close_popuup);
            imageList.SetImageResource(Resource.Drawable.listOn);
            var imageMap=tab_map.FindViewById<ImageView>(Resource.Id.close_popuup);
            imageMap.SetImageResource(Resource.Drawable.mapOff);
        }

        /// <summary>
        /// Mirror of Tab_list_Click: map shown, list hidden, icons set to map-on/list-off.
        /// </summary>
        void Tab_map_Click(object sender,EventArgs e)
        {
            VisibilityLayout(ll_map, true);
            VisibilityLayout(ll_defaultList, false);
            UpdateTitle(tab_map, tab_list);

            var imageList=tab_list.FindViewById<ImageView>(Resource.Id.close_popuup);
            imageList.SetImageResource(Resource.Drawable.listOff);
            var imageMap=tab_map.FindViewById<ImageView>(Resource.Id.close_popuup);
            imageMap.SetImageResource(Resource.Drawable.mapOn);
        }

        /// <summary>
        /// Colours the tvName of the highlighted tab dark red and that of each other tab black; a
        /// tab without tvName is skipped.
        /// </summary>
        void UpdateTitle(LinearLayout highlighed, params LinearLayout[] notHighlighted)
        {
            var textView = highlighed.FindViewById<TextView>(Resource.Id.tvName);
            if (textView != null)
            {
                textView.SetTextColor(new Color(Android.Graphics.Color.DarkRed));
            }

            if (notHighlighted != null)
            {
                for (var i = 0; i < notHighlighted.Length; i++)
                {
                    var textViewNormal = notHighlighted[i].FindViewById<TextView>(Resource.Id.tvName);
                    if (textViewNormal != null)
                    {
                        textViewNormal.SetTextColor(new Color(Android.Graphics.Color.Black));
                    }
                }
            }
        }
        #endregion

        #region Threading calls
        /// <summary>
        /// Runs on the UI thread. InitBack and InitSearch bind views first, because their handlers
        /// and the list container must exist before data arrives; only the fetch in Init moves to a
        /// worker through Task.Run.
        /// </summary>
        private async Task StartInit()
        {
            try
            {
                InitBack();
                ll_defaultList = this.FindViewById<LinearLayout>(Resource.Id.defaultList);
                InitSearch();
                await Task.Run(() =>
                {
                        Init();
                });
            }
            catch (Exception ex)
            {

                // Any failure shows its message and calls Loaded, so the progress dialog does not
                // stay up.
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
                    Loaded();
                });
            }
        }

        /// <summary>
        /// Runs on the worker thread started by StartInit; errors are reported through
        /// RunOnUiThread because toasts must be shown on the UI thread.
        /// </summary>
        private void Init()
        {
            try
            {
                InitializeList();
            }
            catch (Exception ex)
            {
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
                    Loaded();
                });
            }
        }
        #endregion

        #region Search

        /// <summary>
        /// Binds the search bar. The search header starts hidden, the editor is single-line without
        /// suggestions and uses Done as its action, and it is seeded with any existing searchTerm.
        /// </summary>
        private void InitSearch()
        {
            ll_hide_search = this.FindViewById<LinearLayout>(Resource.Id.llHideSearch);
            ll_hide_search.Clickable = true;
            ll_hide_search.Click += Ll_hide_search_Click;

            ll_show_search = this.FindViewById<LinearLayout>(Resource.Id.llShowSearch);
            ll_show_search.Clickable = true;
            ll_show_search.Click += Ll_show_search_Click;

            ll_header_search = this.FindViewById<LinearLayout>(Resource.Id.ll_header_search);
            ll_header_search.Visibility = ViewStates.Gone;

            ll_header = this.FindViewById<LinearLayout>(Resource.Id.ll_header);

            et_search = this.FindViewById<EditText>(Resource.Id.et_search);
            et_search.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
            et_search.SetLines(1);
            et_search.SetMaxLines(1);
            et_search.SetSingleLine(true);
            et_search.SetRawInputType(Android.Text.InputTypes.TextFlagNoSuggestions);
            et_search.EditorAction += Et_search_EditorAction;
            et_search.Text = searchTerm;
        }

        private void Et_search_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Left false for other actions, so the editor's default handling still applies.
            e.Handled = false;
            if (e.ActionId == Android.Views.InputMethods.ImeAction.ImeNull // for physical keyboards, API 11+; same as enter
               || e.ActionId == Android.Views.InputMethods.ImeAction.Send
               || e.ActionId == Android.Views.InputMethods.ImeAction.Search
               || e.ActionId == Android.Views.InputMethods.ImeAction.Done
               || e.ActionId == Android.Views.InputMethods.ImeAction.Go)
            {
                // Debounce: a second enter within one second of the last one is ignored.
                if (!searching)
                {
                    EditText textview = (EditText)sender;
                    searchTerm = textview.Text;
                    PerformSearch();
                    e.Handled = true;
                    searching = true;
                    // Runs off the UI thread so the one-second wait does not block input.
                    Task.Run(() =>
                    {
                        System.Threading.Thread.Sleep(1000);
                        searching = false;
                    });
                }
            }
        }

        /// <summary>
        /// Applies the current term to the last fetched data without a new network call, and does
        /// nothing before the first successful load. Unlike the timer path it uses LoadMap, so the
        /// camera fits the filtered markers.
        /// </summary>
        private void PerformSearch()
        {
            if (liveBuses != null)
            {
                var result = FilteredBuses();

                //run list only for requested view
                LoadList(result, ll_defaultList);
                //run map only for requested view
                LoadMap(result);
            }
        }

        /// <summary>
        /// Swaps the normal header for the search header.
        /// </summary>
        private void Ll_show_search_Click(object sender, EventArgs e)
        {
            VisibilityLayout(ll_header, false);
            VisibilityLayout(ll_header_search, true);
        }

        /// <summary>
        /// Closing search clears both the box and searchTerm, then re-runs the filter, which now
        /// returns every bus.
        /// </summary>
        private void Ll_hide_search_Click(object sender, EventArgs e)
        {
            VisibilityLayout(ll_header, true);
            VisibilityLayout(ll_header_search, false);

            et_search.Text = string.Empty;
            searchTerm = string.Empty;

            PerformSearch();
        }
        #endregion

        #region Live JSON Call
        /// <summary>
        /// First load, called from the worker thread. It queries live buses from the current
        /// location when AppService has one, else from the default coordinates. On success it
        /// stores and filters the result, fills the list and draws the markers with a camera fit;
        /// on failure it nulls liveBuses and shows a toast. The timer starts in both cases, so
        /// later ticks can still fill an empty screen.
        /// </summary>
        private async Task InitializeList()
        {
            RemoveAllViews(ll_defaultList);

            try
            {
                DraleNixService service = new DraleNixService("https://api.bustracker.example", "YOUR_API_KEY");
                ResultWithResponseModel<List<LiveBusInfoModel>> result = AppService.HasLocation ? await service.LiveBuses(AppService._currentLocation.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture), AppService._currentLocation.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture), string.Empty, "km") : await service.LiveBuses(Constants.DraleNix.DefaultLatitude.ToString(System.Globalization.CultureInfo.InvariantCulture), Constants.DraleNix.DefaultLongitude.ToString(System.Globalization.CultureInfo.InvariantCulture), string.Empty, "km");
                if (result.Success)
                {
                    liveBuses = result.Result;

                    var filtered = FilteredBuses();

                    LoadList(filtered, ll_defaultList);
                    LoadMap(filtered);
                }
                else
                {
                    // Null makes PerformSearch skip until a later tick stores data.
                    liveBuses = null;
                    //Invalid filter and coordinates
                    RunOnUiThread(() =>
                    {
                        Toast.MakeText(this, string.Format("Cannot load live data"), ToastLength.Short).Show();
                        Loaded();
                    });
                }
                StartTimer();//trigger timer every 20 seconds
            }
            catch (Exception ex)
            {
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
                    Loaded();
                });
            }
        }
        #endregion

        #region Map
        /// <summary>
        /// Draws the markers, then fits the camera to the collected positions on the UI thread.
        /// </summary>
        private void LoadMap(List<LiveBusInfoModel> result)
        {
            //reset Lat and Long
            AddListToMap(result);
            RunOnUiThread(() =>
            {
                //zoom to selected points
                ZoomMapsToPoints(latLngList, map);
            });
        }

        private void AddListToMap(List<LiveBusInfoModel> result)
        {
            // Replaced before the map callback runs; the callback fills this new list.
            latLngList = new List<LatLng>();

            OnMapReadyClass mapCall = new OnMapReadyClass();
            mapCall.MapReadyAction += (GoogleMap googleMap) =>
            {
                map = googleMap;
                // Marker index that becomes each marker's title, so title "2" maps back to
                // liveBusesOnMap[2].
                int id = 0;
                if (map != null)
                {
                    //run on the UI
                    RunOnUiThread(() =>
                    {
                        // Clears the old markers, including the selected one, before redrawing.
                        map.Clear();

                        //marker events
                        map.UiSettings.ZoomControlsEnabled = false;
                        map.UiSettings.CompassEnabled = false;
                        map.MarkerClick += Map_MarkerClick;

                        //reset 
                        liveBusesOnMap = new List<LiveBusInfoModel>();
                        // Copied in the same order as the markers added below, which keeps the
                        // title-to-index lookup valid.
                        liveBusesOnMap.AddRange(result);

                        foreach (var point in result)
                        {
                            //displays the current bus position
                            LatLng location = new LatLng(double.Parse(point.Latitude, System.Globalization.CultureInfo.InvariantCulture), double.Parse(point.Longitude, System.Globalization.CultureInfo.InvariantCulture));
                            // Coordinates arrive as strings and are parsed with the invariant
                            // culture, so "51.5" reads as 51.5 under any device locale.
                            map.AddMarker(new MarkerOptions().SetPosition(location).SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.busBeyond)).SetTitle(id.ToString()));
                            latLngList.Add(location);
                            id++;
                        }

                        //Add user current position
                        PlotMyLocation();
                    });
                }
            };
            // The map is asked for on the UI thread, as the initial load reaches here from a worker.
            RunOnUiThread(() => mapFrag.GetMapAsync((IOnMapReadyCallback)mapCall));
        }

        /// <summary>
        /// Turns on the map's my-location layer, which draws the device position, and returns the
        /// given location unchanged (null by default). Requires map to be set.
        /// </summary>
        private LatLng PlotMyLocation(LatLng defaultLocation = null)
        {
            #region Current Position
            LatLng location = defaultLocation;

            //default location even if not in GPS area at least shows
            map.MyLocationEnabled = true;
            #endregion

            return location;
        }

        private void Map_MarkerClick(object sender, GoogleMap.MarkerClickEventArgs markerClickEventArgs)
        {
            // Handled = true suppresses the map's default marker behaviour (info window and
            // centring) so the custom summary card is shown instead.
            markerClickEventArgs.Handled = true;

            // The previous selection goes back to the normal bus icon and its card is removed
            // before the tapped marker gets the selected icon, so at most one marker shows as
            // selected.
            Marker busIcon = markerClickEventArgs.Marker;
            //remove bus selected from summary window
            ResetSelectedIcon();
            //remove all summary windows
            ll_summary.RemoveAllViews();
            //Assign new icon
            selectedIcon = busIcon;
            selectedIcon.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.SelectedSMBusCircle1));

            if (liveBusesOnMap != null && liveBusesOnMap.Count > 0)
            {
                //reset the bus position on map to Summary window
                BusTrackerSummaryItem(ll_summary, liveBusesOnMap[int.Parse(busIcon.Title)]);
            }


            // The title holds the marker's index into liveBusesOnMap; the bus's own coordinates
            // then set a zoom-15, street-level view.
            LiveBusInfoModel item = liveBusesOnMap[int.Parse(busIcon.Title)];
            LatLng location = new LatLng(Convert.ToDouble(item.Latitude, System.Globalization.CultureInfo.InvariantCulture), Convert.ToDouble(item.Longitude, System.Globalization.CultureInfo.InvariantCulture));
            //Zoom to the selected route
            CameraUpdate mapLocation = CameraUpdateFactory.NewLatLngZoom(location, 15);
            if (map != null)
            {
                map.MoveCamera(mapLocation);
            }
        }

        /// <summary>
        /// Builds the summary card for one bus in layout: line name, current stop, raw coordinates,
        /// and a distance only when the model has one. It stores the bus position in endLocation
        /// and wires the walk icon, so the walk button targets the most recently shown bus.
        /// </summary>
        private void BusTrackerSummaryItem(LinearLayout layout, LiveBusInfoModel item)
        {
            LayoutInflater inflater = LayoutInflater.From(this);
            // Inflated with no parent; AddView below attaches it.
            View view = inflater.Inflate(Resource.Layout.DraleNixLiveSummaryLayout, null, false);

            //Correct the type
            string type = item.PublishedLineName;
            string currentStopName = item.CurrentStopName;

            RelativeLayout distanceLayout = (RelativeLayout)view.FindViewById(Resource.Id.layoutDistance);

            if (item.Distance != null)
            {
                string distance = StringHelper.DistanceToShortString(item.Distance.TravelDistance, item.Distance.DistanceInUnits);
                distanceLayout.Visibility = ViewStates.Visible;
                TextView txtDistance = (TextView)view.FindViewById(Resource.Id.txtDistance);
                txtDistance.SetText(distance, TextView.BufferType.Normal);
            }
            else
            {
                distanceLayout.Visibility = ViewStates.Gone;
            }

            //for walking directions.
            endLocation = new LatitudeLongitude()
            {
                Latitude = item.Latitude,
                Longitude = item.Longitude
            };

            //Set Name as busStop has a name
            var textViewName = (TextView)view.FindViewById(Resource.Id.tvName);
            textViewName.SetText(type, TextView.BufferType.Normal);

            //Default busStopAddress 
            var textViewAddress = (TextView)view.FindViewById(Resource.Id.tvAddress);
            textViewAddress.SetText(currentStopName, TextView.BufferType.Normal);

            //for walking directions.
            var textViewLatitude = (TextView)view.FindViewById(Resource.Id.lat);
            textViewLatitude.SetText(item.Latitude, TextView.BufferType.Normal);
            var textViewLongitude = (TextView)view.FindViewById(Resource.Id.lon);
            textViewLongitude.SetText(item.Longitude, TextView.BufferType.Normal);


            layout.AddView(view);

            //walk    
            ImageView imgWalk = view.FindViewById<ImageView>(Resource.Id.img_walk);
            imgWalk.Clickable = true;
            imgWalk.Click += Img_walk_Click;
        }

        /// <summary>
        /// A tap on empty map closes the summary card and restores the selected marker's normal
        /// icon.
        /// </summary>
        private void Map_MapClick(object sender, GoogleMap.MapClickEventArgs e)
        {
            //close the window if users clicks on map
            ll_summary.RemoveAllViews();
            //remove bus selected from summary window
            ResetSelectedIcon();
        }

        /// <summary>
        /// Exceptions from SetIcon are ignored so a stale marker cannot break map taps;
        /// selectedIcon itself is not cleared here.
        /// </summary>
        private void ResetSelectedIcon()
        {
            if (selectedIcon != null)
            { 
                try
                {
                    //replace selectedIcon bus icon 
                    selectedIcon.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.busBeyond));
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        #region List
        /// <summary>
        /// Rebuilds the rows on the UI thread because callers include worker threads. Each row gets
        /// its list index as view id, and Loaded runs after every rebuild, which ends the
        /// first-load progress dialog.
        /// </summary>
        private void LoadList(List<LiveBusInfoModel> result,LinearLayout layout)
        {
            RunOnUiThread(() =>
            {
                int id = 0;
                ((ViewGroup)layout).RemoveAllViews();
                foreach (var item in result)
                {
                    //Convert to list and return
                    BusTrackerListItem(layout, item, id,true);
                    id++;
                }

                Loaded();
            });
        }

        /// <summary>
        /// Inflates one row showing the line name, current stop, coordinates and a distance when
        /// present. The coordinates sit in lat/lon text views so OnClick can read them back from
        /// the tapped row.
        /// </summary>
        private void BusTrackerListItem(LinearLayout layout, LiveBusInfoModel item, int id,bool clickable)
        {
            LayoutInflater inflater = LayoutInflater.From(this);
            View view = inflater.Inflate(Resource.Layout.DraleNixLiveLayoutListItem, null, false);

            // Row index, supplied by LoadList from the row's position.
            view.Id = id;

            //does the same job as get service number
            string type = item.PublishedLineName;
            string currentStopName = item.CurrentStopName;

            RelativeLayout distance = (RelativeLayout)view.FindViewById(Resource.Id.layoutDistance);

            if (item.Distance != null)
            {
                string txt=StringHelper.DistanceToShortString(item.Distance.TravelDistance, item.Distance.DistanceInUnits);
                distance.Visibility = ViewStates.Visible;
                TextView txtDistance = (TextView)view.FindViewById(Resource.Id.txtDistance);
                txtDistance.SetText(txt, TextView.BufferType.Normal);
            }
            else
            {
                distance.Visibility = ViewStates.Gone;
            }

            var textViewName = (TextView)view.FindViewById(Resource.Id.tvName);
            textViewName.SetText(type, TextView.BufferType.Normal);

            var textViewAddress = (TextView)view.FindViewById(Resource.Id.tvAddress);
            textViewAddress.SetText(currentStopName, TextView.BufferType.Normal);

            //temp code for map pin
            var textViewLatitude = (TextView)view.FindViewById(Resource.Id.lat);
            textViewLatitude.SetText(item.Latitude, TextView.BufferType.Normal);
            var textViewLongitude = (TextView)view.FindViewById(Resource.Id.lon);
            textViewLongitude.SetText(item.Longitude, TextView.BufferType.Normal); 

            //add the event by code opposed to c# as its created programmatically
            if (clickable)
            {
                // Focus is turned off so the row reacts on the first tap instead of taking focus.
                view.Clickable = true;
                view.Focusable = false;
                view.FocusableInTouchMode = false;
                //wasnt working had to convert to c# using the interface to work
                view.SetOnClickListener(this);
            }

            layout.AddView(view);
        }
        #endregion

        /// <summary>
        /// Receives row taps registered in BusTrackerListItem and reads the tapped row's lat and
        /// lon views.
        /// </summary>
        public async void OnClick(View v)
        {
            //added to get lat and long as we cant use as key value pair as tag seems to be only for strings
            TextView busLat = (TextView)v.FindViewById(Resource.Id.lat);
            TextView busLon = (TextView)v.FindViewById(Resource.Id.lon);
        }

        #region Directions
        /// <summary>
        /// Sends the summary card's bus position as a maps destination through an ActionView
        /// intent, so the system chooses which installed app opens the URL.
        /// </summary>
        private void Img_walk_Click(object sender, EventArgs e)
        {
            //walking directions.
            var _lat = endLocation.Latitude;
            var _lon = endLocation.Longitude;

            string location = String.Format("http://maps.google.com/maps?daddr={0},{1}", _lat, _lon);
            var uri = Android.Net.Uri.Parse(location);
            var intent = new Intent(Intent.ActionView, uri);
            StartActivity(intent);
        }

        /// <summary>
        /// Starts DirectionsActivity with the current location, or the default coordinates, as
        /// origin and the arguments as destination, passed as string extras Lat1/Lon1/Lat2/Lon2
        /// with walking mode.
        /// </summary>
        private void WalkingDirections(string latitude, string longitude)
        {
            string originLatitude = AppService.HasLocation ? AppService._currentLocation.Latitude.ToString() : Constants.DraleNix.DefaultLatitude.ToString();
            string originLongitude = AppService.HasLocation ? AppService._currentLocation.Longitude.ToString() : Constants.DraleNix.DefaultLongitude.ToString();

            Intent routeActivity = new Intent(this, typeof(DirectionsActivity));

            routeActivity.PutExtra("Lat1", Convert.ToString(originLatitude));
            routeActivity.PutExtra("Lon1", Convert.ToString(originLongitude));
            routeActivity.PutExtra("Lat2", Convert.ToString(latitude));
            routeActivity.PutExtra("Lon2", Convert.ToString(longitude));
            routeActivity.PutExtra("Mode", Convert.ToString(GoogleService.TravelModes.walking));
            StartActivity(routeActivity);
        }

        #endregion

        protected override void OnPause()
        {
            base.OnPause();
            // Stops the timer while the activity is not in the foreground.
            PauseTimer();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Also runs right after OnCreate, so on first launch a fetch and timer start happen
            // here alongside StartInit.
            ResumeTimer();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Stops the shared static timer so it does not keep firing after the activity is gone.
            PauseTimer();
        }
    }


}
