/*
 * Shows one planned journey as a summary card above a map of its bus stops. OnCreate deserializes
 * the journey and the stop list from intent extras; without journey JSON, nothing after that point
 * runs. InitializeLoading asks for the map once to set defaults and the info-window handler. Init
 * then builds the summary, copies busStops into stops, and asks for the map again to draw markers
 * and red lines through the stops. Tapping a marker's info window matches the marker to a stop in
 * stops by its code and opens departures for that stop.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Dralenix.Evnovan.AndroidApp.Adapter;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Utils;
using Java.Lang;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Locations;

namespace Dralenix.App.Evnovan.AndroidApp
{
    [Activity(Label = "Evnovan Surrey", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation = ScreenOrientation.Portrait)]
    public class JourneyMapActivity : BaseActivityWithLocation
    {
        private LinearLayout ll_main;
        private string serviceName;
        /// <summary>
        /// These are the journey's stops in order, and lines are drawn in that order. The field is
        /// null when the extra is missing.
        /// </summary>
        private List<BusStopDetails> busStops;
        private JourneyPlanner currentJourney;

        private LinearLayout ll_map;
        private GoogleMap map;
        private MapFragment mapFrag;
        private BusStopMarkerPopupAdapter adapter;

        private LinearLayout ll_back2;
        private LinearLayout ll_journey_result;

        /// <summary>
        /// Holds the positions of the markers actually plotted. AddListToMap rebuilds it on each
        /// call and uses it to fit the camera.
        /// </summary>
        private List<LatLng> latLngList = new List<LatLng>();
        private List<Marker> markers = new List<Marker>();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.RequestWindowFeature(WindowFeatures.NoTitle);
            try
            {
                SetContentView(Resource.Layout.journey_map);

                serviceName = this.Intent.GetStringExtra("service") ?? string.Empty;
                var busStopsJson = this.Intent.GetStringExtra("busStops") ?? string.Empty;
                var currentJourneyJson = this.Intent.GetStringExtra("currentJourney") ?? string.Empty;

                // A missing journey throws into the catch below, so the dialog, map setup and
                // summary are all skipped.
                if (string.IsNullOrEmpty(currentJourneyJson))
                {
                    throw new System.Exception();
                }

                currentJourney = JsonConvert.DeserializeObject<JourneyPlanner>(currentJourneyJson);
                // busStops may stay null; AddListToMap replaces null with an empty list, and
                // LoadDirections checks for null.
                this.busStops = !string.IsNullOrEmpty(busStopsJson) ? JsonConvert.DeserializeObject<List<BusStopDetails>>(busStopsJson) : null;

                this.InitializeLoading();
                // StartInit contains no await, so it runs to completion here.
                this.StartInit();
            }
            catch (System.Exception)
            {
            }
        }

        private void InitializeLoading()
        {
            this.loading = ProgressDialog.Show(this, "Please wait...", "Loading...", true);
            this.ll_main = this.FindViewById<LinearLayout>(Resource.Id.ll_main);
            this.ll_map = FindViewById<LinearLayout>(Resource.Id.ll_map);
            // SetUpMap registers the first map callback, which sets defaults. AddListToMap later
            // registers a second callback that draws the route.
            this.SetUpMap();
        }

        private void SetUpMap()
        {
            mapFrag = (MapFragment)FragmentManager.FindFragmentById(Resource.Id.map);
            if (mapFrag != null)
            {
                var ready = new OnMapReadyClass();
                ready.MapReadyAction += googleMap =>
                {
                    map = googleMap;
                    if (map != null)
                    {
                        map.MapType = GoogleMap.MapTypeNormal;
                        map.UiSettings.ZoomControlsEnabled = false;
                        map.UiSettings.CompassEnabled = false;

                        var surreyCoords = new LatLng(Constants.DraleNix.DefaultLatitude, Constants.DraleNix.DefaultLongitude);
                        // PlotMyLocation only turns on the my-location layer and returns the
                        // default coordinates. The camera starts there, with 4 passed as the zoom
                        // argument.
                        var location = PlotMyLocation(surreyCoords);
                        ZoomMapsToLocation(location, map, 4);

                        this.adapter = new BusStopMarkerPopupAdapter(this.LayoutInflater);
                        map.SetInfoWindowAdapter(this.adapter);
                        map.InfoWindowClick += Map_InfoWindowClick;
                    }
                };
                mapFrag.GetMapAsync(ready);
            }
        }

        /// <summary>
        /// Marker titles hold ATCO codes, set in AddListToMap, so the title is matched back to a
        /// stop in stops.
        /// </summary>
        private void Map_InfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs e)
        {
            var selectedItem = e.Marker;
            var service = this.stops.FirstOrDefault(x => x.AtcoCode == selectedItem.Title);

            var intent = new Android.Content.Intent(this, typeof(DeparturesActivity));
            intent.PutExtra("atcocode", System.Convert.ToString(service.AtcoCode));
            intent.PutExtra("stopName", System.Convert.ToString(service.DisplayName));

            // A PlacesResult is rebuilt from the stop, so DeparturesActivity receives its "place"
            // extra as a serialized PlacesResult, just as HomeSearchResultActivity sends it.
            var stopResult = new PlacesResult();
            stopResult.Name = service.Name;
            stopResult.AtcoCode = service.AtcoCode;
            stopResult.StopBearing = service.Bearing;
            stopResult.Coords = new LatitudeLongitude { Latitude = service.Latitude + "", Longitude = service.Longitude + "" };
            stopResult.StopIndicator = service.Indicator;
            intent.PutExtra("place", System.Convert.ToString(JsonConvert.SerializeObject(stopResult)));
            this.StartActivity(intent);
        }

        /// <summary>
        /// Colours the tv_result_name text of the first layout dark red and of every other layout
        /// black. Layouts without that view are skipped.
        /// </summary>
        private void UpdateTitle(LinearLayout highlighed, params LinearLayout[] notHighlighted)
        {

            var tv_result_name = highlighed.FindViewById<TextView>(Resource.Id.tv_result_name);
            if (tv_result_name != null)
            {
                tv_result_name.SetTextColor(new Android.Graphics.Color((int)Android.Graphics.Color.DarkRed));
            }

            if (notHighlighted != null)
            {
                for (var i = 0; i < notHighlighted.Length; i++)
                {
                    var item = notHighlighted[i];

                    var tv_result_name2 = item.FindViewById<TextView>(Resource.Id.tv_result_name);
                    if (tv_result_name2 != null)
                    {
                        tv_result_name2.SetTextColor(new Android.Graphics.Color((int)Android.Graphics.Color.Black));
                    }
                }
            }
        }

        /// <summary>
        /// Any exception from Init becomes a toast, and Loaded is still called.
        /// </summary>
        private async Task StartInit()
        {
            try
            {
                this.Init();
            }
            catch (System.Exception e)
            {
                Toast.MakeText(this, e.Message, ToastLength.Long).Show();
                this.Loaded();
            }
        }

        private void Init()
        {
            this.ll_back2 = FindViewById<LinearLayout>(Resource.Id.ll_back2);
            this.ll_back2.Clickable = true;
            // The back row gets its own click handler, separate from the one set up by InitBack.
            this.ll_back2.Click += this.Btn_back_Click;

            this.InitBack();
            AddSummary();
            // stops is the list that Map_InfoWindowClick searches, so it is filled before the
            // markers are drawn.
            stops = busStops;
            this.AddListToMap(stops);

            this.Loaded();
        }

        private void AddSummary()
        {
            this.ll_journey_result = FindViewById<LinearLayout>(Resource.Id.ll_journey_result);

            var inflater = LayoutInflater.From(this);
            var listItemView = inflater.Inflate(Resource.Layout.journey_summary, null, false);

            // Walk icons are hidden when walk details are missing or the walk is under 2 minutes.
            // For example, a 1-minute walk hides them and a 2-minute walk shows them.
            if (currentJourney.StartWalkDetails is null || currentJourney.StartWalkDetails.WalkInMinutes < 2)
            {
                var icon_start2 = listItemView.FindViewById<ImageView>(Resource.Id.icon_start2);
                icon_start2.Visibility = Android.Views.ViewStates.Gone;

                var icon_start3 = listItemView.FindViewById<ImageView>(Resource.Id.icon_start3);
                icon_start3.Visibility = Android.Views.ViewStates.Gone;
            }

            if (currentJourney.EndWalkDetails is null || currentJourney.EndWalkDetails.WalkInMinutes < 2)
            {
                var icon_finish = listItemView.FindViewById<ImageView>(Resource.Id.icon_finish);
                icon_finish.Visibility = Android.Views.ViewStates.Gone;

                var icon_finish1 = listItemView.FindViewById<ImageView>(Resource.Id.icon_finish1);
                icon_finish1.Visibility = Android.Views.ViewStates.Gone;
            }

            var tv_service2 = listItemView.FindViewById<TextView>(Resource.Id.tv_service2);
            // With no second leg, the change icons and the second service name are hidden.
            // Otherwise the second line's friendly name is shown.
            if (currentJourney.Leg2LineDetails is null)
            {
                var icon_change1 = listItemView.FindViewById<ImageView>(Resource.Id.icon_change1);
                icon_change1.Visibility = Android.Views.ViewStates.Gone;

                var icon_change = listItemView.FindViewById<ImageView>(Resource.Id.icon_change);
                icon_change.Visibility = Android.Views.ViewStates.Gone;

                tv_service2.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                tv_service2.Text = currentJourney.Leg2LineDetails.LineFriendlyName;
            }

            var tv_service1 = listItemView.FindViewById<TextView>(Resource.Id.tv_result_name);
            tv_service1.Text = currentJourney.LineDetails.LineFriendlyName;

            var tv_start_time = listItemView.FindViewById<TextView>(Resource.Id.tv_start_time);
            // Times use a 24-hour clock; for example, a quarter past two in the afternoon shows as
            // 14:15.
            tv_start_time.SetText(currentJourney.DepartTime.ToString("HH:mm"), TextView.BufferType.Normal);

            var tv_end_time = listItemView.FindViewById<TextView>(Resource.Id.tv_end_time);
            tv_end_time.SetText(currentJourney.ArriveTime.ToString("HH:mm"), TextView.BufferType.Normal);

            var tv_leaving_from = listItemView.FindViewById<TextView>(Resource.Id.from_terminus);
            tv_leaving_from.SetText($"from {currentJourney.FromBusStopDetails.DisplayName}", TextView.BufferType.Normal);

            var tv_time = listItemView.FindViewById<TextView>(Resource.Id.tv_time);
            // The duration is ArriveTime minus DepartTime, formatted by DateTimeUtil.Time. For
            // example, 09:10 to 09:45 passes a 35-minute span.
            tv_time.SetText(DateTimeUtil.Time((currentJourney.ArriveTime - currentJourney.DepartTime)), TextView.BufferType.Normal);

            ll_journey_result.AddView(listItemView);

        }

        private void AddListToMap(List<BusStopDetails> result)
        {
            this.latLngList = new List<LatLng>();

            var ready = new OnMapReadyClass();
            ready.MapReadyAction += delegate (GoogleMap googleMap)
            {
                map = googleMap;
                if (map != null)
                {
                    RunOnUiThread(() =>
                    {
                        // Clearing the map first means repeated calls redraw from scratch instead
                        // of stacking markers and lines.
                        map.Clear();
                        this.markers = new List<Marker>();
                        PolylineOptions polyLineOpts = null;
                        polyLineOpts = new PolylineOptions();
                        foreach (var item in result ?? new List<BusStopDetails>())
                        {
                            // Coordinates are parsed with the invariant culture, so "51.2" parses
                            // the same on locales that use a decimal comma. Stops with a latitude
                            // of 0.01 or less, such as 0, get no marker and no line point.
                            var latitude = double.Parse(item.Latitude, System.Globalization.CultureInfo.InvariantCulture);
                            if (latitude > 0.01)
                            {
                                var latlng = new LatLng(latitude, double.Parse(item.Longitude, System.Globalization.CultureInfo.InvariantCulture));
                                var markerOpt = new MarkerOptions().SetPosition(latlng).SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.map_marker_bus_stop));
                                // The title carries the ATCO code that Map_InfoWindowClick matches
                                // on.
                                markerOpt.SetTitle(item.AtcoCode);
                                markerOpt.SetSnippet("stops");

                                var marker = map.AddMarker(markerOpt);
                                this.markers.Add(marker);
                                this.latLngList.Add(latlng);
                                polyLineOpts.Add(latlng);
                            }
                        }

                        polyLineOpts.InvokeWidth(6);
                        polyLineOpts.InvokeColor((int)Color.Red);
                        map.AddPolyline(polyLineOpts);

                        ZoomMapsToPoints(latLngList, map);
                    });
                    // LoadDirections is not awaited. It posts its own UI work, which draws a
                    // second, 4-pixel red line through busStops, the same list as stops.
                    LoadDirections();
                }
            };
            mapFrag.GetMapAsync(ready);
        }

        /// <summary>
        /// map must already be set, so this is only called from the map-ready callback after its
        /// null check.
        /// </summary>
        private LatLng PlotMyLocation(LatLng defaultLocation = null)
        {
            LatLng latLng = defaultLocation;
            this.map.MyLocationEnabled = true;
            return latLng;
        }

        private void Map_MarkerClick(object sender, GoogleMap.MarkerClickEventArgs markerClickEventArgs)
        {
            // Leaving Handled false keeps the map's default marker behaviour.
            markerClickEventArgs.Handled = false;
            var marker = markerClickEventArgs.Marker;
        }

        private async Task LoadDirections()
        {
            // With no stops, no line is drawn and the camera is not moved.
            if (busStops != null)
            {
                this.RunOnUiThread(() =>
                {
                    List<LatLng> points = null;
                    PolylineOptions polyLineOpts = null;
                    MarkerOptions startMarkerOpt = new MarkerOptions();

                    points = new List<LatLng>();
                    polyLineOpts = new PolylineOptions();
                    foreach (var item in busStops)
                    {
                        var latitude = double.Parse(item.Latitude, System.Globalization.CultureInfo.InvariantCulture);
                        if (latitude > 0.01)
                        {
                            var latlng = new LatLng(latitude, double.Parse(item.Longitude, System.Globalization.CultureInfo.InvariantCulture));
                            points.Add(latlng);
                            polyLineOpts.Add(latlng);
                        }
                    }

                    polyLineOpts.InvokeWidth(4);
                    polyLineOpts.InvokeColor((int)Color.Red);
                    map.AddPolyline(polyLineOpts);

                    // Fits the camera to this line's points, replacing the fit that AddListToMap
                    // made.
                    ZoomMapsToPoints(points, map);
                });
            }
        }
    }
}
