/*
 * Shows a route between two points passed in the launching intent, both as a step-by-step list of
 * directions and as a red polyline on a Google map. OnCreate reads the extras, then
 * InitializeLoading finds the views, wires the tabs and requests the map. After that, StartInit
 * fetches directions from GoogleService and hands the result to LoadDirections, which rebuilds the
 * list, the totals and the polyline on the UI thread. The map arrives through OnMapReadyClass
 * callbacks that store it in direction_map, the map every drawing method uses. A Bing overload of
 * LoadDirections renders into the same views, and LoadMap plots bus-stop markers.
 */
#region

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Provider;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Locations;
using Dralenix.App.Evnovan.AndroidApp.Service;
using Dralenix.App.Services;
using Dralenix.App.Services.Helpers;
using Dralenix.App.Services.Models.Api;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.Api.Response.BingModels.Directions;
using static Dralenix.App.Services.Models.GoogleMapDirection;

#endregion

namespace Dralenix.App.Evnovan.AndroidApp
{
    /// <summary>
    /// Registered as a non-launcher activity locked to portrait; the splash theme and the NoTitle
    /// feature requested in OnCreate shape its window.
    /// </summary>
    [Activity(Label = "Evnovan Surrey", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation = ScreenOrientation.Portrait )]
    public class DirectionsActivity : BaseActivityWithLocation
    {
        /// <summary>
        /// Defaults to walking; OnCreate replaces it only when the intent's Mode extra parses as a
        /// TravelModes member.
        /// </summary>
        private GoogleService.TravelModes travelMode = GoogleService.TravelModes.walking;
        private LinearLayout tab_map, tab_list;
        private LinearLayout ll_main, ll_defaultList;
        /// <summary>
        /// Origin (1) and destination (2) coordinates kept as the intent's strings, empty when an
        /// extra is missing.
        /// </summary>
        private string Lat1, Lon1, Lat2, Lon2;
        private Dralenix.App.Services.Models.Api.Response.APIUser user;
        /// <summary>
        /// Positions collected by AddListToMap for the bus-stop markers; each call to that method
        /// replaces it with a fresh list.
        /// </summary>
        List<LatLng> latLngList = new List<LatLng>();
        private string serviceNameSelected = string.Empty;
        private string originSelected = string.Empty;
        private string destinationSelected = string.Empty;
        private LinearLayout ll_walking_list, ll_back_to_main, ll_view_list, ll_view_map, ll_map_summary, ll_main_summary, ll_back_to_walking_list, ll_direction_map, ll_map_direction;
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // Set our view from the "main" layout resource
            RequestWindowFeature(WindowFeatures.NoTitle);
            try
            {
                SetContentView(Resource.Layout.DirectionsActivity);
                Lat1 = Intent.GetStringExtra("Lat1") ?? string.Empty;
                Lon1 = Intent.GetStringExtra("Lon1") ?? string.Empty;
                Lat2 = Intent.GetStringExtra("Lat2") ?? string.Empty;
                Lon2 = Intent.GetStringExtra("Lon2") ?? string.Empty;
                string Mode = Intent.GetStringExtra("Mode") ?? string.Empty;
                // Enum.Parse is case-sensitive and throws on a name that is not a member; the
                // surrounding catch then leaves travelMode at walking and the activity carries on.
                if (!string.IsNullOrEmpty(Mode))
                {
                    travelMode = (GoogleService.TravelModes)System.Enum.Parse(typeof(GoogleService.TravelModes), Mode);
                }
            }
            catch (Exception ex)
            {

            }
            // Neither task is awaited, but InitializeLoading contains no await, so all of its view
            // lookups finish before StartInit begins. That order lets LoadDirections later find
            // the total text views and ll_walking_list already assigned.
            InitializeLoading();
            StartInit();
        }

        /// <summary>
        /// Sets up the direction views and tabs, shows the progress dialog kept in loading, finds
        /// ll_main and ll_direction_map, and then requests the second map fragment.
        /// </summary>
        private async Task InitializeLoading()
        {
            // InitDirections must run first, because it assigns the summary text views and
            // ll_walking_list that LoadDirections writes to.
            InitDirections();
            RunOnUiThread(() =>
            {
                loading = ProgressDialog.Show(this, "Please wait...", "Loading...", true);
            });
            ll_main = FindViewById<LinearLayout>(Resource.Id.ll_main);
            ll_direction_map = FindViewById<LinearLayout>(Resource.Id.ll_direction_map);
            // ll_main has to be found here before LoadDirections and the tab handlers toggle its
            // visibility.
            SetUpMap();
        }

        /// <summary>
        /// Looks up the direction_map_frag fragment and, when present, asks for its map. The
        /// callback stores the map in direction_map, turns on the my-location layer and centres the
        /// camera at zoom 8 on the configured default coordinates. This overwrites the fragment
        /// reference stored by InitDirections, so AddListToMap later draws on this fragment.
        /// </summary>
        private void SetUpMap()
        {
            // Assigned even when the lookup returns null; in that case no map is requested here.
            direction_map_frag = (MapFragment)FragmentManager.FindFragmentById(Resource.Id.direction_map_frag);
            if (direction_map_frag != null)
            {
                OnMapReadyClass readyClass = new OnMapReadyClass();
                readyClass.MapReadyAction += (googleMap) =>
                {
                    direction_map = googleMap;
                    if (direction_map != null)
                    {
                        direction_map.MapType = GoogleMap.MapTypeNormal;
                        LatLng defaultLocation = new LatLng(Constants.DraleNix.DefaultLatitude, Constants.DraleNix.DefaultLongitude);
                        // PlotMyLocation hands back the default location unchanged, so the camera
                        // starts at the constants and not at the device position.
                        LatLng location = PlotMyLocation(defaultLocation);
                        CameraUpdate cameraUpdate = CameraUpdateFactory.NewLatLngZoom(location, 8);
                        if (direction_map != null)
                        {
                            direction_map.MoveCamera(cameraUpdate);
                        }



                    }
                };
                direction_map_frag.GetMapAsync(readyClass);
            }
        }

        /// <summary>
        /// Colours the txt_item text of the highlighted tab dark red and that of every other tab
        /// black. Tabs whose layout lacks txt_item are skipped, and a null or empty list leaves
        /// only the highlighted tab changed.
        /// </summary>
        private void UpdateTitle(LinearLayout highlighed, params LinearLayout[] notHighlighted)
        {
            TextView txt_soon = highlighed.FindViewById<TextView>(Resource.Id.txt_item);
            if (txt_soon != null)
            {
                txt_soon.SetTextColor(new Android.Graphics.Color((int)Android.Graphics.Color.DarkRed));
            }
            if (notHighlighted != null && notHighlighted.Length > 0)
            {
                for (int i = 0; i < notHighlighted.Length; i++)
                {
                    TextView txt_list = notHighlighted[i].FindViewById<TextView>(Resource.Id.txt_item);
                    if (txt_list != null)
                    {
                        txt_list.SetTextColor(new Android.Graphics.Color((int)Android.Graphics.Color.Black));
                    }
                }
            }
        }

        /// <summary>
        /// Wraps Init so that anything it rethrows is caught here instead of escaping from
        /// OnCreate.
        /// </summary>
        private async Task StartInit()
        {
            try
            {
                Init();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs the base back setup, reads the current user, then starts the directions request.
        /// InitializeList is not awaited, so this returns as soon as the request is in flight.
        /// </summary>
        private void Init()
        {
            try
            {
                InitBack();
                user = AuthenticationService.GetCurrentUser();
                ll_defaultList = FindViewById<LinearLayout>(Resource.Id.ll_defaultList);
                InitializeList();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Fetches directions from origin to destination and renders them, or posts a toast when
        /// the service returns null or throws.
        /// </summary>
        private async Task InitializeList()
        {
            try
            {
                GoogleService service = new GoogleService("YOUR_GOOGLE_API_KEY");
                // The request always asks for walking directions; the coordinates go out exactly
                // as the strings read from the intent.
                Rootobject result = await service.Direction(new LatitudeLongitude()
                {
                    Latitude = Lat1,
                    Longitude = Lon1
                }, new LatitudeLongitude()
                {
                    Latitude = Lat2,
                    Longitude = Lon2
                }, GoogleService.TravelModes.walking);
                if (result != null)
                {
                    LoadDirections(result);
                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        Toast.MakeText(this, string.Format("Cannot load walking directions"), ToastLength.Short).Show();
                    });
                }
            }
            catch (Exception ex)
            {
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                });
            }
            // Runs after success, after a null result and after an exception alike, following the
            // progress dialog shown in InitializeLoading.
            RunOnUiThread(() =>
            {
                Loaded();
            });
        }

        /// <summary>
        /// Shared by every drawing method. direction_map is only set inside map-ready callbacks, so
        /// any code that uses it depends on one of those callbacks having fired first.
        /// </summary>
        MapFragment direction_map_frag;
        GoogleMap direction_map;
        /// <summary>
        /// Plots the stops through AddListToMap, then posts a zoom over latLngList on the UI
        /// thread.
        /// </summary>
        private void LoadMap(List<LiveBusInfoModel> result)
        {
            AddListToMap(result);
            base.RunOnUiThread(() =>
            {
                ZoomMapsToPoints(latLngList, direction_map);
            });
        }

        /// <summary>
        /// Resets latLngList and asks the fragment for its map. The callback clears everything
        /// drawn so far, hides the zoom controls and compass, and adds one bus-stop marker per
        /// item, collecting each position in latLngList.
        /// </summary>
        private void AddListToMap(List<LiveBusInfoModel> result)
        {
            latLngList = new List<LatLng>();
            OnMapReadyClass readyClass = new OnMapReadyClass();
            readyClass.MapReadyAction += delegate (GoogleMap googleMap)
            {
                direction_map = googleMap;
                if (direction_map != null)
                {
                    RunOnUiThread(() =>
                    {
                        direction_map.Clear();
                        direction_map.UiSettings.ZoomControlsEnabled = false;
                        direction_map.UiSettings.CompassEnabled = false;
                        foreach (var item in result)
                        {
                            // double.Parse uses the current culture and throws on text that is not
                            // a number, so a string such as "49.19" is read with the device's
                            // decimal separator.
                            LatLng savedLocation = new LatLng(double.Parse(item.Latitude), double.Parse(item.Longitude));
                            MarkerOptions options = new MarkerOptions()
                            .SetPosition(savedLocation)
                            .SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.busstoppoint)
                               );
              
                            direction_map.AddMarker(options);
                            latLngList.Add(savedLocation);
                        }

                        // Called without an argument, so it only switches on the my-location
                        // layer; its null return is ignored.
                        PlotMyLocation();
                    });
                }
            };
            direction_map_frag.GetMapAsync(readyClass);
        }

        /// <summary>
        /// Turns on the map's my-location layer and returns the location it was given, or null when
        /// called without one; it does not read the device position itself. direction_map must
        /// already be set.
        /// </summary>
        private LatLng PlotMyLocation(LatLng defaultLocation = null)
        {
            LatLng locationLatLng = defaultLocation;
            direction_map.MyLocationEnabled = true;
            return locationLatLng;
        }

        /// <summary>
        /// Setting Handled to true consumes the click, so the map skips its default centring and
        /// info window and only the toast with the marker's id appears.
        /// </summary>
        void Map_MarkerClick(object sender, GoogleMap.MarkerClickEventArgs markerClickEventArgs)
        {
            markerClickEventArgs.Handled = true;
            Marker clickedMarker = markerClickEventArgs.Marker;
            Toast.MakeText(this, string.Format("You clicked on Marker ID {0}", clickedMarker.Id), ToastLength.Short).Show();
        }

        #region Directions
        LinearLayout ll_back_to_main_list;
        /// <summary>
        /// Finds the summary, list and map-panel views and hides the summary until a route is
        /// rendered. It wires view map to show ll_map_direction, and view list and back to main
        /// list share one handler that shows ll_main. It then requests the map of the
        /// direction_map_frag_maps fragment, using the same setup as SetUpMap.
        /// </summary>
        private void InitDirections()
        {
            ll_map_summary = FindViewById<LinearLayout>(Resource.Id.ll_map_summary);
            ll_main_summary = FindViewById<LinearLayout>(Resource.Id.ll_main_summary);
            // Stays hidden until the Google overload of LoadDirections has filled the totals.
            ll_main_summary.Visibility = ViewStates.Gone;
            ll_walking_list = FindViewById<LinearLayout>(Resource.Id.ll_walking_list);
            txt_total_minutes = FindViewById<TextView>(Resource.Id.txt_total_minutes);
            txt_total_distance = FindViewById<TextView>(Resource.Id.txt_total_distance);
            txt_total_minutes_map = FindViewById<TextView>(Resource.Id.txt_total_minutes_map);
            txt_total_distance_map = FindViewById<TextView>(Resource.Id.txt_total_distance_map);
            ll_map_direction = FindViewById<LinearLayout>(Resource.Id.ll_map_direction);
            ll_view_list = FindViewById<LinearLayout>(Resource.Id.ll_view_list);
            ll_view_list.Clickable = true;
            ll_view_list.Click += Ll_view_list_Click;
            ll_back_to_main_list = FindViewById<LinearLayout>(Resource.Id.ll_back_to_main_list);
            ll_back_to_main_list.Clickable = true;
            ll_back_to_main_list.Click += Ll_view_list_Click;
            ll_view_map = FindViewById<LinearLayout>(Resource.Id.ll_view_map);
            ll_view_map.Clickable = true;
            ll_view_map.Click += Ll_view_map_Click;

            direction_map_frag = (MapFragment)FragmentManager.FindFragmentById(Resource.Id.direction_map_frag_maps);
            if (direction_map_frag != null)
            {
                OnMapReadyClass readyClass = new OnMapReadyClass();
                readyClass.MapReadyAction += (googleMap) =>
                {
                    direction_map = googleMap;
                    if (direction_map != null && direction_map != null)
                    {
                        direction_map.MapType = GoogleMap.MapTypeNormal;
                        LatLng defaultLocation = new LatLng(Constants.DraleNix.DefaultLatitude, Constants.DraleNix.DefaultLongitude);
                        LatLng location = PlotMyLocation(defaultLocation);
                        CameraUpdate cameraUpdate = CameraUpdateFactory.NewLatLngZoom(location, 8);
                        if (direction_map != null)
                        {
                            direction_map.MoveCamera(cameraUpdate);
                        }

                    }
                };
                direction_map_frag.GetMapAsync(readyClass);
            }
        }



        /// <summary>
        /// Shows the map panel and hides the list; Ll_view_list_Click does the reverse.
        /// </summary>
        private void Ll_view_map_Click(object sender, EventArgs e)
        {
            VisibilityLayout(ll_map_direction, true);
            VisibilityLayout(ll_main, false);
        }

        private void Ll_view_list_Click(object sender, EventArgs e)
        {
            VisibilityLayout(ll_map_direction, false);
            VisibilityLayout(ll_main, true);
        }

        TextView txt_total_minutes_map, txt_total_distance_map;
        TextView txt_total_minutes, txt_total_distance;
        /// <summary>
        /// Renders a Google result on the UI thread. The first leg of the first route fills both
        /// the list totals and the map totals. Each step becomes one inflated ItemWalking row with
        /// an arrow background, and each route becomes one red polyline through its steps' start
        /// and end points.
        /// </summary>
        private void LoadDirections(Rootobject result)
        {

            base.RunOnUiThread(() =>
            {
                ll_walking_list.RemoveAllViews();
                VisibilityLayout(ll_main, true);
                Distance distance = result.routes[0].legs[0].distance;
                // The leg's duration is in seconds; whole minutes are shown.
                int units = result.routes[0].legs[0].duration.Value / 60;
                // The integer division truncates, so 659 seconds gives units 10, not 11.
                string units_text = StringHelper.ToPlural("min", units);
                var test = string.Format("{0} {1}", units, units_text);
                txt_total_minutes_map.Text = test;
                txt_total_distance_map.Text = distance.Text;
                txt_total_minutes.Text = test;
                txt_total_distance.Text = distance.Text;
                int inc = 0;
                List<LatLng> latLngs = null;
                PolylineOptions polylineOptions = null;
                MarkerOptions options = new MarkerOptions();
                // Removes earlier polylines and markers before this result is drawn.
                direction_map.Clear();
                foreach (Route route in result.routes)
                {


                    // latLngs and polylineOptions are recreated for each route, so the zoom after
                    // the loop covers only the last route.
                    latLngs = new List<LatLng>();
                    polylineOptions = new PolylineOptions();
                    foreach (Leg leg in route.legs)
                    {
                        foreach (Step step in leg.steps)
                        {

                            LayoutInflater layoutInflater = LayoutInflater.From(this);
                            View serviceView = layoutInflater.Inflate(Resource.Layout.ItemWalking, null, false);
                            // inc counts steps across every leg and route, and it gains one more
                            // after each route. It serves both as the row's view id and as the
                            // step position that picks the arrow.
                            serviceView.Id = inc;
                            LinearLayout ll = serviceView.FindViewById<LinearLayout>(Resource.Id.ll_main);
                            TextView txt_text = serviceView.FindViewById<TextView>(Resource.Id.txt_text);
                            txt_text.SetText(string.Format("Walk {0} then", step.distance.Text), TextView.BufferType.Normal);
                            TextView txt_directions = (TextView)serviceView.FindViewById(Resource.Id.txt_directions);
                            // Html.FromHtml parses the tags in the instruction, and ToString keeps
                            // only the plain text, which is both displayed and passed to
                            // GetDirection.
                            string html = Html.FromHtml(step.html_instructions).ToString();
                            txt_directions.SetText(html, TextView.BufferType.Normal);
                            int image = Resource.Drawable.cd_arrow_straight;
                            // The very first step gets Top, and the step where inc + 1 equals the
                            // current leg's step count gets Bottom; the rest are classified from
                            // the instruction text. For a single leg of five steps, inc 0 is Top,
                            // inc 1 to 3 are read from the text and inc 4 is Bottom. Because inc
                            // keeps counting across legs, the Bottom test matches a leg's length
                            // only while inc still counts from the first leg.
                            var direction = inc==0 ? StringHelper.Direction.Top : (inc + 1) == leg.steps.Length ? StringHelper.Direction.Bottom : StringHelper.GetDirection(html);
                            switch (direction)
                            {
                                case StringHelper.Direction.Top:
                                    image = Resource.Drawable.cd_arrow_top;
                                    break;
                                case StringHelper.Direction.TopLeft:
                                    image = Resource.Drawable.cd_arrow_top_left;
                                    break;
                                case StringHelper.Direction.Left:
                                    image = Resource.Drawable.cd_arrow_left;
                                    break;
                                case StringHelper.Direction.BottomLeft:
                                    image = Resource.Drawable.cd_arrow_bottom_left;
                                    break;
                                case StringHelper.Direction.BottomRight:
                                    image = Resource.Drawable.cd_arrow_bottom_right;
                                    break;
                                case StringHelper.Direction.Straight:
                                    image = Resource.Drawable.cd_arrow_straight;
                                    break;
                                case StringHelper.Direction.Right:
                                    image = Resource.Drawable.cd_arrow_right;
                                    break;
                                case StringHelper.Direction.TopRight:
                                    image = Resource.Drawable.cd_arrow_top_right;
                                    break;
                                case StringHelper.Direction.Bottom:
                                    image = Resource.Drawable.cd_arrow_bottom;
                                    break;
                                default:
                                    image = Resource.Drawable.cd_arrow_straight;
                                    break;

                            }


                            ll.SetBackgroundResource(image);
                            // Start and end rows hide the "Walk ... then" line and show only the
                            // instruction.
                            if (direction == StringHelper.Direction.Top || direction == StringHelper.Direction.Bottom)
                            {
                                txt_text.Visibility = ViewStates.Gone;
                            }
                            ll_walking_list.AddView(serviceView);

                            // Each step adds both its start and its end, so a point shared by
                            // consecutive steps appears twice; the polyline still draws one
                            // continuous path.
                            LatLng startPosition = new LatLng(step.start_location.lat, step.start_location.lng);
                            latLngs.Add(startPosition);
                            polylineOptions.Add(startPosition);
                            LatLng endPosition = new LatLng(step.end_location.lat, step.end_location.lng);
                            latLngs.Add(endPosition);
                            polylineOptions.Add(endPosition);
                            inc += 1;
                        }
                    }
                    // Width 4 in screen pixels and solid red for every route.
                    polylineOptions.InvokeWidth(4);
                    polylineOptions.InvokeColor((int)Color.Red);
                    inc += 1;
                    direction_map.AddPolyline(polylineOptions);
                }
                // Fits the camera to the last route's points, then reveals the summary that
                // InitDirections hid.
                ZoomMapsToPoints(latLngs, direction_map);
                ll_main_summary.Visibility = ViewStates.Visible;
            });

        }
        
        /// <summary>
        /// Renders a Bing route resource into the same list and map. Totals go only to the list's
        /// text views, and the summary's visibility is left as it is. Each itinerary item becomes
        /// an ItemWalking row, and each route leg becomes a red polyline through its items'
        /// maneuver points.
        /// </summary>
        private void LoadDirections(Dralenix.App.Services.Models.Api.Response.BingModels.Directions.Resource result)
        {

            base.RunOnUiThread(() =>
            {
                ll_walking_list.RemoveAllViews();
                VisibilityLayout(ll_main, true);
                // DateTimeHelper.Minutes turns travelDuration into whole minutes according to
                // durationUnit.
                int units = DateTimeHelper.Minutes(result.travelDuration, result.durationUnit);
                string units_text = StringHelper.ToPlural("min", units);
                txt_total_minutes.Text = string.Format("{0} {1}", units, units_text);
                string distance_text = StringHelper.ToPlural(result.distanceUnit, result.travelDistance);
                // Shows the total with two decimals by parsing its ToString text as a decimal, so
                // 1.5 appears as "1.50"; both conversions use the current culture.
                txt_total_distance.Text = string.Format("{0} {1}", decimal.Parse(result.travelDistance.ToString()).ToString("0.00"), distance_text);

                int inc = 0;
                List<LatLng> latLngs = null;
                PolylineOptions polylineOptions = null;
                MarkerOptions options = new MarkerOptions();
                direction_map.Clear();
                foreach (Routeleg route in result.routeLegs)
                {


                    latLngs = new List<LatLng>();
                    polylineOptions = new PolylineOptions();
                    foreach (Itineraryitem item in route.itineraryItems)
                    {

                        LayoutInflater layoutInflater = LayoutInflater.From(this);
                        View serviceView = layoutInflater.Inflate(Resource.Layout.ItemWalking, null, false);
                        serviceView.Id = inc;
                        LinearLayout ll = serviceView.FindViewById<LinearLayout>(Resource.Id.ll_main);
                        TextView txt_text = serviceView.FindViewById<TextView>(Resource.Id.txt_text);
                        // Every row reuses distance_text, which was pluralized for the route
                        // total, not for the item's own distance.
                        txt_text.SetText(string.Format("Walk {0} {1} then", item.travelDistance.ToString("0.00"), distance_text), TextView.BufferType.Normal);
                        TextView txt_directions = (TextView)serviceView.FindViewById(Resource.Id.txt_directions);

                        txt_directions.SetText(item.instruction.text, TextView.BufferType.Normal);
                        int image = Resource.Drawable.cd_arrow_straight;
                        // Only the first detail decides the arrow. An item with no details keeps
                        // whatever background the ItemWalking layout defines, and its "Walk" line
                        // stays visible.
                        Detail detail = item.details.Length > 0 ? item.details[0] : null;
                        if (detail != null)
                        {
                            string transitType = detail.mode;
                            // Only DepartStart and ArriveFinish choose their own arrow; every
                            // other maneuver, listed or not, keeps the straight arrow assigned
                            // above.
                            switch (detail.maneuverType)
                            {
                                case "DepartStart":
                                    image = Resource.Drawable.cd_arrow_top;
                                    break;
                                case "ArriveFinish":
                                    image = Resource.Drawable.cd_arrow_bottom;
                                    break;
                                case "TurnRight":
                                    break;
                                case "BearRight":
                                    break;
                                case "TurnLeft":
                                    break;
                                case "BearLeft":
                                    break;
                                case "TurnRightThenTurnLeft":
                                    break;
                                case "KeepStraight":
                                    break;
                                case "RoadNameChange":
                                    break;
                                default:
                                    image = Resource.Drawable.cd_arrow_straight;
                                    break;
                            }
                            ll.SetBackgroundResource(image);
                            if (detail.maneuverType == "DepartStart" || detail.maneuverType == "ArriveFinish")
                            {
                                txt_text.Visibility = ViewStates.Gone;
                            }
                        }
                        ll_walking_list.AddView(serviceView);

                        Maneuverpoint start = item.maneuverPoint;
                        // coordinates holds latitude then longitude. Items whose point is missing
                        // or is not exactly two numbers are left out of both the line and the
                        // zoom.
                        if (start != null && start.coordinates != null && start.coordinates.Length == 2)
                        {

                            LatLng startPosition = new LatLng(start.coordinates[0], start.coordinates[1]);
                            latLngs.Add(startPosition);
                            polylineOptions.Add(startPosition);
                        }

                        inc += 1;

                    }

                    polylineOptions.InvokeWidth(4);
                    polylineOptions.InvokeColor((int)Color.Red);
                    // Leaves a one-id gap between the rows of consecutive legs.
                    inc += 1;
                    direction_map.AddPolyline(polylineOptions);
                }
                // Fits the camera to the last leg's points only, since latLngs is recreated for
                // each leg.
                ZoomMapsToPoints(latLngs, direction_map);
            });

        }
        #endregion
    }
}
