/*
 * Shows the ordered stops of one bus service in one direction and lets the user switch direction,
 * save the service to favourites, open the route map or open departures for a tapped stop.
 * OnCreate reads the service name, direction, serialized service and an optional serialized stop
 * list from the intent. InitializeLoading shows a progress dialog and hides the main layout. Init,
 * posted to the UI thread, wires the header, direction tabs, map and save buttons, then calls
 * InitializeList. InitializeList draws the stops already held for the current direction, or
 * fetches and caches them, and each row carries its list index as its view id for OnClick.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Dralenix.App.Evnovan.AndroidApp.Service;
using Dralenix.App.Evnovan.AndroidApp.Utils;
using Dralenix.App.Services;
using Dralenix.App.Services.Models.Api.Response;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Dralenix.App.Evnovan.AndroidApp
{
    /// <summary>
    /// Portrait-only activity that implements IOnClickListener, so each stop row made by
    /// BuildListItem reports its taps to OnClick.
    /// </summary>
    [Activity(Label = "Evnovan Surrey", ScreenOrientation = ScreenOrientation.Portrait, Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash")]
    public class BusStopsActivity : BaseActivity, View.IOnClickListener
    {
        /// <summary>
        /// ll_main is hidden while loading, and ll_defaultList holds one row per stop and is
        /// cleared before each redraw.
        /// </summary>
        LinearLayout ll_main, ll_defaultList;
        TextView txt_page_title;

        string serviceName = string.Empty;
        string direction = string.Empty;
        string directionText = string.Empty;
        /// <summary>
        /// Stops cached per direction. Null means not loaded yet, which makes InitializeList fetch
        /// them. An empty list counts as loaded and shows the empty message instead.
        /// </summary>
        List<BusStopDetails> inboundBusStops = null;
        List<BusStopDetails> outboundBusStops = null;

        /// <summary>
        /// Deserialized from the "serviceModel" extra; it stays null when the intent carries none.
        /// </summary>
        BusService service = null;

        LinearLayout ll_header, ll_save, ll_view_map;
        ImageView img_save;

        /// <summary>
        /// Filled only by the ServiceWidgetViewModel overload of LoadList. While it is null,
        /// OnClick looks stops up in the per-direction lists instead.
        /// </summary>
        List<RoutePlanBusStopSummary> busStopList = null;

        /// <summary>
        /// rl_1 hosts the tab strip, and ll_pod1 and ll_pod2 are its inbound and outbound tabs.
        /// </summary>
        LinearLayout rl_1, ll_pod1, ll_pod2;

        protected override void OnResume()
        {
            // OnResume can run before the posted Init has found img_save, hence the null check.
            // After that, the icon is re-read from storage each time the screen returns to the
            // foreground.
            if (service != null && img_save != null)
            {
                if (AppStorageService.Buses.IsServiceSaved(service.LineName))
                    img_save.SetImageResource(Resource.Drawable.saved);
                else
                    img_save.SetImageResource(Resource.Drawable.unsaved);
            }
            base.OnResume();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.buses);

            serviceName = Intent.GetStringExtra("service") ?? string.Empty;

            // Without a service name there is nothing to list, so the user is sent to
            // BusServiceActivity and no views are built here.
            if (string.IsNullOrEmpty(serviceName))
            {
                StartActivity(typeof(BusServiceActivity));
                return;
            }

            // A missing direction defaults to "inbound".
            direction = Intent.GetStringExtra("direction") ?? "inbound";
            directionText = Intent.GetStringExtra("directionText") ?? string.Empty;

            var serviceJson = Intent.GetStringExtra("serviceModel") ?? string.Empty;
            if (!string.IsNullOrEmpty(serviceJson))
            {
                service = JsonConvert.DeserializeObject<BusService>(serviceJson);
                // Records the received service in bus storage with the flag false, whereas the
                // save button passes true.
                AppStorageService.Buses.Add(service, false);
            }

            var busStops = Intent.GetStringExtra("busStops") ?? string.Empty;

            // The single "busStops" extra belongs to the incoming direction, so at most one cache
            // is filled from it. For example, direction "outbound" with a stop list fills
            // outboundBusStops and leaves inboundBusStops null, to be fetched on the first switch.
            inboundBusStops = 
                !string.IsNullOrEmpty(busStops) && !JourneyUtil.IsOutbound(direction)
                    ? JsonConvert.DeserializeObject<List<BusStopDetails>>(busStops) 
                    : null;

            outboundBusStops = 
                !string.IsNullOrEmpty(busStops) && JourneyUtil.IsOutbound(direction)
                    ? JsonConvert.DeserializeObject<List<BusStopDetails>>(busStops) 
                    : null;
           

            // InitializeLoading must run first, because it finds txt_page_title and ll_main, which
            // ViewLoaded and the tab handlers use later.
            InitializeLoading();
            StartInit();
        }

        void InitializeLoading()
        {
            ll_main = FindViewById<LinearLayout>(Resource.Id.ll_main);
            txt_page_title = FindViewById<TextView>(Resource.Id.txt_page_title);
            txt_page_title.Text = JourneyUtil.PageHeader(service, direction);

            // loading and ll_loading are inherited from BaseActivity. The dialog stays up until
            // ViewLoaded calls Loaded.
            loading = global::Android.App.ProgressDialog.Show(this, "Please wait...", "Loading...", true);
            ll_loading = FindViewById<LinearLayout>(Resource.Id.ll_loading);

            VisibilityLayout(ll_loading, true);
            VisibilityLayout(ll_main, false);
        }

        /// <summary>
        /// Called when a list draw finishes or a fetch fails. It calls the base Loaded, then swaps
        /// the loading layout for the main content.
        /// </summary>
        void ViewLoaded()
        {
            Loaded();

            VisibilityLayout(ll_loading, false);
            VisibilityLayout(ll_main, true);
        }

        async Task StartInit()
        {
            // OnCreate does not await StartInit, so it returns before Init, posted to the UI
            // thread, looks the views up.
            await Task.Run(() => RunOnUiThread(Init));
        }

        void Init()
        {
            // The tab strip is built before the list is loaded, and the save icon is set from
            // storage once the views exist.
            InitBack();

            ll_defaultList = FindViewById<LinearLayout>(Resource.Id.ll_defaultList);

            rl_1 = FindViewById<LinearLayout>(Resource.Id.rl_1);

            ll_header = FindViewById<LinearLayout>(Resource.Id.ll_header);
            // The header uses the same colour that marks the active tab's text.
            var colorHead = Resources.GetColor(Resource.Color.departures_head_1);
            ll_header.SetBackgroundColor(colorHead);

            InitBottomTab(rl_1);
            InitializeList();

            ll_view_map = FindViewById<LinearLayout>(Resource.Id.ll_view_map);
            ll_view_map.Clickable = true;
            ll_view_map.Click += Ll_view_map_Click;

            ll_save = FindViewById<LinearLayout>(Resource.Id.ll_save);
            img_save = FindViewById<ImageView>(Resource.Id.img_save);
            ll_save.Clickable = true;

            if (AppStorageService.Buses.IsServiceSaved(service.LineName))
                img_save.SetImageResource(Resource.Drawable.saved);
            else
                img_save.SetImageResource(Resource.Drawable.unsaved);

            ll_save.Click += Ll_save_Click;
        }

        void Ll_view_map_Click(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(BusServiceTrackerActivity));
            intent.PutExtra("service", Convert.ToString(serviceName));
            intent.PutExtra("serviceModel", JsonConvert.SerializeObject(service));
            // The map opens on the direction shown, with the stops of each direction loaded so far
            // (a list not loaded yet is serialized as null and fetched by the map).
            intent.PutExtra("direction", direction);
            intent.PutExtra("outboundBusStops", JsonConvert.SerializeObject(outboundBusStops));
            intent.PutExtra("inboundBusStops", JsonConvert.SerializeObject(inboundBusStops));
            StartActivity(intent);
        }

        /// <summary>
        /// Only changes the icon and shows a toast; the stored favourites are left as they are.
        /// </summary>
        void Ll_unsave_Click(object sender, EventArgs e)
        {
            img_save.SetImageResource(Resource.Drawable.unsaved);
            Toast.MakeText(this, string.Format("Service {0} has been removed", service.LineName), ToastLength.Short).Show();
        }

        void Ll_save_Click(object sender, EventArgs e)
        {
            // Toggles favourite state. A saved service is deleted and no popup appears. An unsaved
            // one is added with the flag true and confirmed with the favourites popup.
            if (AppStorageService.Buses.IsServiceSaved(service.LineName))
            {
                AppStorageService.Buses.Delete(service, true);
                img_save.SetImageResource(Resource.Drawable.unsaved);
            }
            else
            {
                AppStorageService.Buses.Add(service, true);
                img_save.SetImageResource(Resource.Drawable.saved);

                var dialog = Popup(
                    "Saved to favourites", 
                    "You can now access this service from the favourites menu.", 
                    Resource.Drawable.minus,
                    120);

                RunOnUiThread(() => dialog.Show());
            }
        }

        /// <summary>
        /// Called from Init and from both tab handlers. Being async void, it returns to them at the
        /// first await, so a tab handler finishes while the request is still running.
        /// </summary>
        async void InitializeList()
        {
            List<BusStopDetails> busStops;
            var imgPresource = 0;
            var imgNonDresource = 0;
            var txtPresource = 0;
            var txtNonDresource = 0;

            // Any direction not treated as outbound reads the inbound cache.
            if (!JourneyUtil.IsOutbound(direction))
            {
                busStops = inboundBusStops;
                imgPresource = Resource.Drawable.pod2_pressed;
                imgNonDresource = Resource.Drawable.pod1_unpressed;
                txtPresource = Resource.Color.departures_head_1;
                txtNonDresource = Resource.Color.timetable_head_2;
            }
            else
            {
                busStops = outboundBusStops;
                imgPresource = Resource.Drawable.pod2_unpressed;
                imgNonDresource = Resource.Drawable.pod1_pressed;
                txtPresource = Resource.Color.timetable_head_2;
                txtNonDresource = Resource.Color.departures_head_1;
            }

            // Old rows are removed before drawing or fetching, so the list stays empty while a
            // request runs.
            RemoveAllViews(ll_defaultList);

            if (busStops != null)
                LoadList(busStops, ll_defaultList);
            else
            {
                var client = new DraleNixService("https://buses.example", "YOUR_API_KEY");

                var outbound = JourneyUtil.IsOutbound(direction);

                // outbound is captured before the await, so the result is cached under the
                // direction it was requested for even if the user switches tabs meanwhile.
                var response = await client.BusesOperatorServiceRoute(serviceName, outbound);
               
                if (response.Success)
                {
                    // Each route plan entry becomes one BusStopDetails in the same order, so list
                    // indexes match the row ids that BuildListItem assigns.
                    var b = response.Result.RoutePlanModel.Select(x =>
                        JourneyUtil.ConvertToBusStopDetails(x)).ToList();

                    if (outbound)
                        outboundBusStops = b;
                    else
                        inboundBusStops = b;

                    // A direction tapped while the request ran has its own rows; these stops are
                    // drawn only while their direction is still the one shown.
                    if (outbound == JourneyUtil.IsOutbound(direction))
                        LoadList(b, ll_defaultList);
                }
                else
                {
                    // On failure only a toast appears and loading ends. The cache stays null, so
                    // selecting this direction again retries the request.
                    RunOnUiThread(() =>
                    {
                        Toast.MakeText(this, string.Format("Cannot loading stops"), ToastLength.Long).Show();
                        ViewLoaded();
                    });
                }
            }           
        }

        /// <summary>
        /// Runs on the UI thread and numbers rows from 0, so row ids equal list indexes. A null or
        /// empty list draws the "cannot be found" placeholder instead. The parameter shadows the
        /// field of the same name.
        /// </summary>
        void LoadList(List<BusStopDetails> busStops, LinearLayout ll_defaultList)
        {
            RunOnUiThread(() => 
            {
                var i = 0;
                
                if (busStops != null && busStops.Count > 0)
                {
                    foreach (var k in busStops)
                    {
                        var c = BuildListItem(k.AtcoCode, k.DisplayName, i);
                        ll_defaultList.AddView(c);
                        i++;
                    }
                }
                else EmptyItem(ll_defaultList, "Bus stops cannot be found", false);

                ViewLoaded();              
            });
        }

        /// <summary>
        /// Stores the route plan in busStopList, which makes OnClick index that list, and labels
        /// rows with StopFullName rather than DisplayName.
        /// </summary>
        void LoadList(ServiceWidgetViewModel result, LinearLayout ll_defaultList)
        {
            RunOnUiThread(() => 
            {
                int i = 0;

                busStopList = result.RoutePlanModel.ToList();
                if (busStopList != null && busStopList.Count > 0)
                {
                    foreach (var l in busStopList)
                    {
                        var c = BuildListItem(l.AtcoCode, l.StopFullName, i);
                        ll_defaultList.AddView(c);
                        i++;
                    }
                }
                else EmptyItem(ll_defaultList, "Bus stops cannot be found", false);

                ViewLoaded();               
            });
        }

        /// <summary>
        /// Replaces the contents of ll with a freshly inflated tab strip. The pressed drawable and
        /// the departures_head_1 text colour mark the current direction; for "outbound", pod1 is
        /// unpressed and pod2 is pressed.
        /// </summary>
        internal void InitBottomTab(LinearLayout ll)
        {
            RunOnUiThread(() =>
            {
                ll.RemoveAllViews();

                var layoutInflater = LayoutInflater.From(this);
                var popupView = layoutInflater.Inflate(Resource.Layout.tab_bottom_2, null, false);

                var text_pod1 = popupView.FindViewById<TextView>(Resource.Id.txt_timetabble_pod_1);

                ll_pod1 = popupView.FindViewById<LinearLayout>(Resource.Id.ll_pod1);
                ll_pod1.Clickable = true;
                ll_pod1.Click += Ll_pod1_Click;

                ll_pod2 = popupView.FindViewById<LinearLayout>(Resource.Id.ll_pod2);
                ll_pod2.Clickable = true;
                ll_pod2.Click += Ll_pod2_Click;

                var imgResourceInbound = 0;
                var imgResourceOutbound = 0;

                var txtResourceInbound = 0;
                var txtResourceOutbound = 0;

                var img_pod1 = popupView.FindViewById<ImageView>(Resource.Id.img_timetable_pod_1);
                var img_pod2 = popupView.FindViewById<ImageView>(Resource.Id.img_timetable_pod_2);

                if (!JourneyUtil.IsOutbound(direction))
                {
                    imgResourceInbound = Resource.Drawable.pod1_pressed;
                    imgResourceOutbound = Resource.Drawable.pod2_unpressed;

                    txtResourceInbound = Resource.Color.departures_head_1;
                    txtResourceOutbound = Resource.Color.timetable_head_2;
                }
                else
                {
                    imgResourceInbound = Resource.Drawable.pod1_unpressed;
                    imgResourceOutbound = Resource.Drawable.pod2_pressed;

                    txtResourceInbound = Resource.Color.timetable_head_2;
                    txtResourceOutbound = Resource.Color.departures_head_1;
                }

                img_pod1.SetImageResource(imgResourceInbound);
                img_pod2.SetImageResource(imgResourceOutbound);

                var txt_pod1 = popupView.FindViewById<TextView>(Resource.Id.txt_timetabble_pod_1);
                txt_pod1.SetTextColor(this.Resources.GetColor(txtResourceInbound));

                var txt_pod2 = popupView.FindViewById<TextView>(Resource.Id.txt_timetabble_pod_2);
                txt_pod2.SetTextColor(this.Resources.GetColor(txtResourceOutbound));

                ll.AddView(popupView);
            });
        }

        /// <summary>
        /// Switches to inbound. The tab views are found from the activity because the strip was
        /// added into rl_1. InitializeList then redraws from the inbound cache, or fetches it if
        /// the cache is still null.
        /// </summary>
        void Ll_pod1_Click(object sender, EventArgs e)
        {
            direction = "inbound";

            int imgResourceInbound = Resource.Drawable.pod1_pressed;
            var img_pod1 = FindViewById<ImageView>(Resource.Id.img_timetable_pod_1);
            img_pod1.SetImageResource(imgResourceInbound);

            int imgResourceOutbound = Resource.Drawable.pod2_unpressed;
            var img_pod2 = FindViewById<ImageView>(Resource.Id.img_timetable_pod_2);
            img_pod2.SetImageResource(imgResourceOutbound);

            var txt_pod1 = FindViewById<TextView>(Resource.Id.txt_timetabble_pod_1);
            var txt_pod2 = FindViewById<TextView>(Resource.Id.txt_timetabble_pod_2);

            RunOnUiThread(() =>
            {
                txt_page_title.Text = JourneyUtil.PageHeader(service, direction);
                txt_pod1.SetTextColor(this.Resources.GetColor(Resource.Color.departures_head_1));
                txt_pod2.SetTextColor(this.Resources.GetColor(Resource.Color.timetable_head_2));
            });

            InitializeList();
        }

        /// <summary>
        /// Mirror of Ll_pod1_Click for outbound. The pressed state and colours move to pod2 before
        /// the list is redrawn.
        /// </summary>
        void Ll_pod2_Click(object sender, EventArgs e)
        {
            direction = "outbound";

            int imgResourceInbound = Resource.Drawable.pod1_unpressed;
            var img_pod1 = FindViewById<ImageView>(Resource.Id.img_timetable_pod_1);
            img_pod1.SetImageResource(imgResourceInbound);

            int imgResourceOutbound = Resource.Drawable.pod2_pressed;
            var img_pod2 = FindViewById<ImageView>(Resource.Id.img_timetable_pod_2);
            img_pod2.SetImageResource(imgResourceOutbound);

            var txt_pod1 = FindViewById<TextView>(Resource.Id.txt_timetabble_pod_1);
            var txt_pod2 = FindViewById<TextView>(Resource.Id.txt_timetabble_pod_2);

            RunOnUiThread(() =>
            {
                txt_page_title.Text = JourneyUtil.PageHeader(service, direction);
                txt_pod2.SetTextColor(this.Resources.GetColor(Resource.Color.departures_head_1));
                txt_pod1.SetTextColor(this.Resources.GetColor(Resource.Color.timetable_head_2));
            });

            InitializeList();
        }

        /// <summary>
        /// The id is the stop's position in its list. For example, the third stop gets Id 2, which
        /// OnClick later uses as an index.
        /// </summary>
        View BuildListItem(string atcoCode, string stopFullName, int id)
        {
            var layoutInflater = LayoutInflater.From(this);
            var popupView = layoutInflater.Inflate(Resource.Layout.next_bus_row, null, false);
            popupView.Id = id;

            var child1 = (TextView)popupView.FindViewById(Resource.Id.txt_atcocode);
            child1.SetText(atcoCode, TextView.BufferType.Normal);

            var child2 = (TextView)popupView.FindViewById(Resource.Id.txt_stop);
            child2.SetText(stopFullName, TextView.BufferType.Normal);

            popupView.Clickable = true;
            popupView.SetOnClickListener(this);

            return popupView;
        }

        /// <summary>
        /// The atcocode and stop name come from the tapped row's text. The "place" extra is built
        /// from the list entry at v.Id.
        /// </summary>
        public void OnClick(View v)
        {
            var atcoCode = v.FindViewById<TextView>(Resource.Id.txt_atcocode);
            var atcocode = atcoCode.Text;

            var fullName = v.FindViewById<TextView>(Resource.Id.txt_stop);
            var stopFullName = fullName.Text;

            var intent = new Intent(this, typeof(DeparturesActivity));
            intent.PutExtra("atcocode", Convert.ToString(atcocode));
            intent.PutExtra("stopName", Convert.ToString(stopFullName));

            // For example, tapping the row with Id 2 while the direction is outbound reads
            // outboundBusStops[2]. Any other direction reads inboundBusStops[2].
            if (busStopList == null)
            {
                var stop = 
                    JourneyUtil.IsOutbound(direction) 
                    ? outboundBusStops[v.Id] 
                    : inboundBusStops[v.Id];

                if (stop != null)
                    intent.PutExtra("place",
                        JsonConvert.SerializeObject(new PlacesResult
                        {
                            Name = stop.Name,
                            AtcoCode = stop.AtcoCode,
                            StopBearing = stop.Bearing,
                            Coords = new LatitudeLongitude { Latitude = stop.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture), Longitude = stop.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                            StopIndicator = stop.Indicator
                        }));
            }
            else
            {
                var stop = busStopList[v.Id];
                if (stop != null)
                    intent.PutExtra("place",
                        JsonConvert.SerializeObject(new PlacesResult
                        {
                            Name = stop.Name,
                            AtcoCode = stop.AtcoCode,
                            StopBearing = stop.Bearing,
                            Coords = new LatitudeLongitude { Latitude = stop.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture), Longitude = stop.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                            StopIndicator = stop.Indicator
                        }));
            }

            // Departures opens even when no "place" extra was added, with only the code and name.
            StartActivity(intent);
        }
    }
}
