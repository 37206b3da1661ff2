/*
 * Shows the results of a free-text transit search as two lists, one of matching bus stops and one
 * of matching bus services, and lets the user refine the term or open a result. OnCreate reads the
 * term from the intent and shows a progress dialog. StartInit then moves to the UI thread to wire
 * the search box and start both lookups. Each lookup renders one row per result, or a no-results
 * row, then clears its own busy flag and calls ViewLoaded. Together, the searchingStops and
 * searchingRoutes flags let PerformSearch start a new search only after both earlier lookups have
 * finished.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Dralenix.App.Services;
using Dralenix.App.Services.Models.Api.Response;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Dralenix.App.Evnovan.AndroidApp
{
    /// <summary>
    /// The loading dialog field, InitBack, Loaded and InitializeDeleteButton are not declared in
    /// this class, so they come from BaseActivityWithLocation.
    /// </summary>
    [Activity(Label = "Evnovan Surrey", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation = ScreenOrientation.Portrait)]
    public class HomeSearchResultActivity : BaseActivityWithLocation
    {
        private LinearLayout ll_main;
        /// <summary>
        /// Both lookups use this term. It starts from the intent extra and is replaced by the edit
        /// box text when the user submits.
        /// </summary>
        private string searchTerm;
        private EditText et_search;
        private LinearLayout ll_bus_stop_list;
        private LinearLayout ll_bus_route_list;
        /// <summary>
        /// These three fields are filled from the tapped service row's text views in
        /// BusService_Click and passed on to BusStopsActivity.
        /// </summary>
        private string serviceNameSelected = string.Empty;
        private string originSelected = string.Empty;
        private string destinationSelected = string.Empty;
        /// <summary>
        /// Each flag is true while its lookup runs. Each lookup resets its own flag on the UI
        /// thread when it ends, even after an exception, so PerformSearch is not blocked for good.
        /// </summary>
        private bool searchingStops;
        private bool searchingRoutes;
        /// <summary>
        /// Only the stop lookup uses this shared client; the service lookup creates its own client
        /// with the same arguments.
        /// </summary>
        private DraleNixService service = new DraleNixService("https://api.transit.example", "YOUR_API_KEY");
        /// <summary>
        /// These are the latest stop results. BusStop_Click indexes into this list by the tapped
        /// row's view Id, so it must line up with the rows on screen.
        /// </summary>
        private List<PlacesResult> places;
        private List<BusService> services;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.home_search_result_screen);

            // A missing extra becomes an empty term, which produces no-results rows instead of an
            // API call.
            this.searchTerm = this.Intent.GetStringExtra("searchTerm") ?? string.Empty;

            // The dialog is shown and ll_main looked up before StartInit, because the lookups end
            // by calling ViewLoaded, which makes ll_main visible.
            this.InitializeLoading();
            this.StartInit();
        }

        private void InitializeLoading()
        {
            this.loading = ProgressDialog.Show(this, "Please wait...", "Loading...", true);
            this.ll_main = this.FindViewById<LinearLayout>(Resource.Id.ll_main);
        }

        private void ViewLoaded()
        {
            this.InitBack();
            this.Loaded();
            // Each finished lookup calls this, so it runs at least twice per search.
            this.ll_main.Visibility = Android.Views.ViewStates.Visible;
        }

        /// <summary>
        /// The pool thread hands Init to the UI thread, which looks the views up and starts the two
        /// requests; anything touching views after that goes through RunOnUiThread.
        /// </summary>
        private async Task StartInit()
        {
            await Task.Run(() => this.RunOnUiThread(() =>
            {
                this.Init();
                // et_search is read inside the same UI-thread callback, after Init has assigned
                // it, so the delete button receives the real view.
                this.InitializeDeleteButton(et_search);
            }));
        }

        private void Init()
        {
            this.et_search = this.FindViewById<EditText>(Resource.Id.et_search);
            // Together, single-line mode and the Done action make the keyboard submit through
            // Et_search_EditorAction instead of inserting a newline.
            this.et_search.ImeOptions = ImeAction.Done;
            this.et_search.SetLines(1);
            this.et_search.SetMaxLines(1);
            this.et_search.SetSingleLine(true);
            this.et_search.SetRawInputType(Android.Text.InputTypes.TextFlagNoSuggestions);
            this.et_search.EditorAction += this.Et_search_EditorAction;
            this.et_search.Text = this.searchTerm;

            this.ll_bus_stop_list = FindViewById<LinearLayout>(Resource.Id.ll_bus_stop_list);
            this.ll_bus_route_list = FindViewById<LinearLayout>(Resource.Id.ll_bus_route_list);

            // Neither call is awaited, so the stop and service lookups run at the same time and
            // finish independently.
            this.InitializeBusStops();
            this.InitializeBusServices();
        }

        private void Et_search_EditorAction(object sender, Android.Widget.TextView.EditorActionEventArgs e)
        {
            // Unspecified is accepted because a hardware Enter key reports action 0, which matches
            // Unspecified.
            if (e.ActionId == ImeAction.Send || e.ActionId == ImeAction.Search || e.ActionId == ImeAction.Unspecified || e.ActionId == ImeAction.Done || e.ActionId == ImeAction.Go)
            {
                var et = (EditText)sender;
                this.searchTerm = et.Text;
                PerformSearch();

                // Marking the action handled stops the default IME behaviour for these action
                // codes.
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        private void PerformSearch()
        {
            // A submit that arrives while either lookup is still running is dropped, not queued.
            // searchTerm already holds the new text, but no request is made for it.
            if (!searchingStops && !searchingRoutes)
            {
                // Both flags are set before either lookup starts, so a second submit sees the
                // search as busy straight away.
                searchingStops = true;
                searchingRoutes = true;
                this.RunOnUiThread(() =>
                {
                    // A new dialog replaces the loading reference for the length of this search.
                    this.loading = ProgressDialog.Show(this, "Please wait...", "Searching...", true);
                });
                this.InitializeBusStops();
                this.InitializeBusServices();
            }
        }

        private async Task InitializeBusServices()
        {
            try
            {
                RemoveAllViews(this.ll_bus_route_list);

                // An empty term skips the request and shows a single no-results row in this list.
                if (!string.IsNullOrEmpty(searchTerm))
                {
                    var draleNixService = new DraleNixService("https://api.transit.example", "YOUR_API_KEY");
                    // ABSU is sent as the operator code. BusService_Click builds its service model
                    // with the same code.
                    var result = await draleNixService.LiveBusServices("ABSU", searchTerm);
                    // On failure the user sees a toast and the list stays empty; only successful
                    // results are rendered.
                    if (result.Success)
                    {
                        LoadBusServices(result.Result, ll_bus_route_list);
                    }
                    else
                    {
                        this.RunOnUiThread(() =>
                        {
                            Toast.MakeText(this, string.Format("Cannot load data"), ToastLength.Long).Show();
                        });
                    }
                }
                else
                {
                    this.RunOnUiThread(() =>
                    {
                        var inflater = LayoutInflater.From(this);
                        var noRecord = inflater.Inflate(Resource.Layout.no_results_found, null, false);
                        ll_bus_route_list.AddView(noRecord);
                    });
                }
            }
            catch (Exception)
            {
            }

            // This runs after the try/catch, so the busy flag is cleared and the view revealed
            // even when the request throws.
            this.RunOnUiThread(() =>
            {
                this.searchingRoutes = false;
                this.ViewLoaded();
            });
        }

        /// <summary>
        /// This follows the same steps as InitializeBusServices, but calls the shared service field
        /// and shows its own error toast.
        /// </summary>
        private async Task InitializeBusStops()
        {
            try
            {
                RemoveAllViews(this.ll_bus_stop_list);

                if (!string.IsNullOrEmpty(searchTerm))
                {
                    var result = await this.service.BusStopsSuggestions(searchTerm);
                    if (result.Success)
                    {
                        LoadBusStopsFound(result.Result, ll_bus_stop_list);
                    }
                    else
                    {
                        this.RunOnUiThread(() =>
                        {
                            Toast.MakeText(this, string.Format("Error loading bus stops"), ToastLength.Long).Show();
                        });
                    }
                }
                else
                {
                    this.RunOnUiThread(() =>
                    {
                        var inflater = LayoutInflater.From(this);
                        var noRecord = inflater.Inflate(Resource.Layout.no_results_found, null, false);
                        this.ll_bus_stop_list.AddView(noRecord);
                    });
                }
            }
            catch(Exception)
            {}
            
            this.RunOnUiThread(() =>
            {
                this.searchingStops = false;
                this.ViewLoaded();
            });
        }

        /// <summary>
        /// Nothing is awaited, so this runs synchronously and posts each stop row to the UI thread
        /// as a separate callback.
        /// </summary>
        private async void LoadBusStopsFound(PlacesResults result, LinearLayout layout)
        {
            this.places = result.Results;
            if (this.places != null && this.places.Count > 0)
            {
                // Every posted lambda captures the same id counter and increments it. The UI
                // thread runs the posts in order, so three places get row Ids 0, 1 and 2, matching
                // their indexes in places.
                var id = 0;
                foreach (var item in this.places)
                {
                    this.RunOnUiThread(() =>
                    {
                        var inflater = LayoutInflater.From(this);
                        var suggestionView = inflater.Inflate(Resource.Layout.place_found, null, false);
                        suggestionView.Id = id;
                        
                        TextView tv_result_name = suggestionView.FindViewById<TextView>(Resource.Id.tv_result_name);
                        tv_result_name.SetText(item.DisplayName, TextView.BufferType.Normal);

                        suggestionView.Clickable = true;
                        suggestionView.Click += this.BusStop_Click;

                        layout.AddView(suggestionView);

                        id++;
                    });
                }
            }
            else
            {
                this.RunOnUiThread(() =>
                {
                    var inflater = LayoutInflater.From(this);
                    var noRecord = inflater.Inflate(Resource.Layout.no_results_found, null, false);
                    layout.AddView(noRecord);
                });
            }

            // InitializeBusStops calls ViewLoaded again after this returns.
            this.RunOnUiThread(() =>
            {
                this.ViewLoaded();
            });
        }

        /// <summary>
        /// Builds all service rows in a single UI-thread post. Every row gets the same active
        /// colour and live-bus icon.
        /// </summary>
        private void LoadBusServices(List<BusService> result, LinearLayout layout)
        {
            this.RunOnUiThread(() =>
            {
                var id = 0;
                var colour = Resource.Color.active_bus;
                var liveBusServiceimage = Resource.Drawable.ic_bus_live_active;
                this.services = result;
                if (services != null && services.Count > 0)
                {
                    foreach (var item in result)
                    {
                        var inflater = LayoutInflater.From(this);
                        var busServiceView = inflater.Inflate(Resource.Layout.service_found, null, false);
                        // BusService_Click reads this row's text views, not its Id, so the Id is
                        // not used to look up services.
                        busServiceView.Id = id;

                        ImageView imgView = (ImageView)busServiceView.FindViewById(Resource.Id.iv_bus);
                        imgView.SetImageResource(liveBusServiceimage);

                        TextView tv_result_name = (TextView)busServiceView.FindViewById(Resource.Id.tv_result_name);
                        tv_result_name.SetText(string.Format("{0}", item.LineName), TextView.BufferType.Normal);
                        tv_result_name.SetTextColor(Resources.GetColor(colour));

                        TextView tv_origin = (TextView)busServiceView.FindViewById(Resource.Id.from_terminus);
                        tv_origin.SetText(string.Format("{0}", item.Origin), TextView.BufferType.Normal);

                        TextView tv_destination = (TextView)busServiceView.FindViewById(Resource.Id.to_terminus);
                        tv_destination.SetText(string.Format("{0}", item.Destination), TextView.BufferType.Normal);

                        if (item.HasLiveBusData)
                        {
                            TextView tv_live_running_no = (TextView)busServiceView.FindViewById(Resource.Id.tv_live_running_no);
                            // The noun follows the count: a count of 1 gives "1 bus on route" and
                            // a count of 3 gives "3 buses on route".
                            tv_live_running_no.SetText(string.Format("{0} {1} on route", item.LiveBusDataCount , item.LiveBusDataCount == 1 ? "bus" : "buses") , TextView.BufferType.Normal);
                        }
                        else
                        {
                            // Rows with no live data hide the whole live-status frame instead of
                            // showing a zero count.
                            FrameLayout fl_live_status = (FrameLayout)busServiceView.FindViewById(Resource.Id.fl_live_status);
                            fl_live_status.Visibility = Android.Views.ViewStates.Gone;
                        }

                        busServiceView.Clickable = true;
                        // With focus disabled in touch mode, the first tap raises Click instead of
                        // only giving the row focus.
                        busServiceView.Focusable = false;
                        busServiceView.FocusableInTouchMode = false;
                        busServiceView.Click += this.BusService_Click;

                        layout.AddView(busServiceView);

                        id++;
                    }
                }
                else
                {
                    var inflater = LayoutInflater.From(this);
                    var noRecord = inflater.Inflate(Resource.Layout.no_results_found, null, false);
                    layout.AddView(noRecord);
                }
            });
        }

        /// <summary>
        /// Rebuilds the selected service from the text shown in the tapped row, not from the
        /// services list.
        /// </summary>
        private void BusService_Click(object sender, EventArgs e)
        {
            var view = (View)sender;
            TextView tv_result_name = (TextView)view.FindViewById(Resource.Id.tv_result_name);
            this.serviceNameSelected = tv_result_name.Text;

            TextView tv_origin = (TextView)view.FindViewById(Resource.Id.from_terminus);
            this.originSelected = tv_origin.Text;

            TextView tv_destination = (TextView)view.FindViewById(Resource.Id.to_terminus);
            this.destinationSelected = tv_destination.Text;

            var intent = new Android.Content.Intent(this, typeof(BusStopsActivity));
            intent.PutExtra("service", System.Convert.ToString(this.serviceNameSelected));
            // The direction is always sent as outbound, with the row's destination text as its
            // label.
            intent.PutExtra("direction", System.Convert.ToString("outbound"));
            intent.PutExtra("directionText", System.Convert.ToString(this.destinationSelected));
            // The operator fields are fixed to the same operator code the service search used.
            var service = new BusService
            {
                Origin = this.originSelected,
                Destination = this.destinationSelected,
                LineName = this.serviceNameSelected,
                OperatorShortName = "Evnovan",
                NationalOperatorCode = "ABSU"
            };
            intent.PutExtra("serviceModel", System.Convert.ToString(JsonConvert.SerializeObject(service)));
            this.StartActivity(intent);
        }

        /// <summary>
        /// The row's Id is used as the index into places. This works because LoadBusStopsFound
        /// assigns Ids in list order; for example, the second row opens places[1].
        /// </summary>
        private void BusStop_Click(object sender, EventArgs e)
        {
            var view = (View)sender;
            var index = view.Id;
            var place = this.places[index];

            var intent = new Android.Content.Intent(this, typeof(DeparturesActivity));
            intent.PutExtra("atcocode", System.Convert.ToString(place.AtcoCode));
            intent.PutExtra("stopName", System.Convert.ToString(place.DisplayName));
            intent.PutExtra("place", System.Convert.ToString(JsonConvert.SerializeObject(this.places[view.Id])));
            this.StartActivity(intent);
        }
    }
}
