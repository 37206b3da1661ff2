/*
 * Shows the list of bus services for one operator code and lets the user narrow it with a search
 * box before choosing one. OnCreate opens a progress dialog, then Init (on the UI thread) wires
 * the footer and search views and starts an unawaited fetch. Each fetch result, search change or
 * clearing of the search redraws the list through LoadBusServices, which also ends the loading
 * state. A tapped row's position indexes the currently filtered list, and that service is sent as
 * JSON to BusStopsActivity.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Runtime;
using System.Linq;
using Dralenix.App.Services;
using System.Threading;
using Newtonsoft.Json;
using Dralenix.App.Services.Helpers;

namespace Dralenix.App.Evnovan.AndroidApp
{
	[Activity(Label = "Evnovan Surrey", Icon = "@drawable/icon", MainLauncher = false, Theme = "@style/MyTheme.Splash", ScreenOrientation = ScreenOrientation.Portrait)]
	public class BusServiceActivity : BaseActivity, View.IOnClickListener
	{
        public BusServiceActivity() { }
        
		/// <summary>
		/// Views looked up in Init and InitSearch; they are null until Init has run on the UI
		/// thread.
		/// </summary>
		private LinearLayout ll_close_overlay, ll_main, ll_defaultList, 
                                ll_show_search,
                                ll_hide_search,
                                ll_header,
                                ll_header_search;
		private EditText et_search;
        private LinearLayout rl_1;
		private LinearLayout ll_outbound, ll_inbound;
		private TextView txt_outbound, txt_inbound;
		/// <summary>
		/// Current filter text. FilteredServices lowercases it in place, so it is always compared
		/// lowercase after the first filtered search.
		/// </summary>
		private string searchTerm = string.Empty;
        /// <summary>
        /// Set for about one second after an editor-action search, so repeated IME actions in that
        /// window are ignored.
        /// </summary>
        private bool searching = false;
		private string serviceNameSelected = string.Empty;
		private string originSelected = string.Empty;
		private string destinationSelected = string.Empty;
		/// <summary>
		/// Full result of the last successful fetch; stays null until it arrives, and searches
		/// before then do nothing.
		/// </summary>
		private List<Services.Models.Api.Response.BusService> services = null;
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
            AppDomain apCurrent = AppDomain.CurrentDomain;
            // Subscribes to the process-wide event; OnDestroy removes it so the static AppDomain
            // keeps no reference to a destroyed activity.
            apCurrent.UnhandledException += GlobalError;
            RequestWindowFeature(WindowFeatures.NoTitle);
			SetContentView(Resource.Layout.busservice);
			InitializeLoading();
            StartInit();
		}
		protected override void OnDestroy()
		{
			AppDomain.CurrentDomain.UnhandledException -= GlobalError;
			base.OnDestroy();
		}
		private void InitializeLoading()
		{
			loading = ProgressDialog.Show(this, "Please wait...", "Loading...", true);
		    ll_main = FindViewById<LinearLayout>(Resource.Id.main);
		}
		/// <summary>
		/// Hops to a pool thread only to post Init back to the UI thread; the returned task
		/// completes once Init is queued, not when it has run.
		/// </summary>
		private async Task StartInit()
		{
            // The pool thread hands Init, which sets up the views, to the UI thread.
            await Task.Run(()=>{ RunOnUiThread(Init); });
		}
        private void Init()
        {
            InitBack();
            rl_1 = FindViewById<LinearLayout>(Resource.Id.include_footer);
            InitBottomBar(rl_1, (int)Pages.NONE);

            ll_defaultList = FindViewById<LinearLayout>(Resource.Id.busServicesDefaultList);

            // Not awaited, so InitSearch runs while the fetch is still pending.
            InitializeBusServices();
			InitSearch();
        }
        private void InitSearch()
        {
            // Show/Hide Search
            ll_hide_search = FindViewById<LinearLayout>(Resource.Id.ll_hide_search);
            ll_hide_search.Clickable = true;
            ll_hide_search.Click += Ll_hide_search_Click;
            ll_show_search = FindViewById<LinearLayout>(Resource.Id.ll_show_search);
            ll_show_search.Clickable = true;
            ll_show_search.Click += Ll_show_search_Click;
            ll_header_search = FindViewById<LinearLayout>(Resource.Id.ll_header_search);
            ll_header_search.Visibility = ViewStates.Gone;
            ll_header = FindViewById<LinearLayout>(Resource.Id.header);

            et_search = FindViewById<EditText>(Resource.Id.et_search);
            et_search.Text = searchTerm;
			et_search.AfterTextChanged += Et_search_AfterTextChanged;
        }

		private void Et_search_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
		{
			searchTerm = et_search.Text;
            PerformSearch();
		}

		private void Et_search_KeyPress(object sender, View.KeyEventArgs e)
		{
			// Fires on any key release as well as Enter, so typing each character re-filters the
			// list.
			if ((e.Event.Action == KeyEventActions.Up) || (e.KeyCode == Keycode.Enter))
			{
                
                // Perform action on key press
				searchTerm = et_search.Text;
                PerformSearch();
                e.Handled = true;
			}
		}

		private void Et_search_EditorAction(object sender, TextView.EditorActionEventArgs e)
		{
			e.Handled = false;
 
			if (e.ActionId == ImeAction.Send || 
				e.ActionId == ImeAction.Search || 
				e.ActionId == ImeAction.ImeNull || 
				e.ActionId == ImeAction.Done || 
				e.ActionId == ImeAction.Go)
			{
                if (!searching)
                {
                    var editText = (EditText)sender;
                    searchTerm = editText.Text;
                    PerformSearch();
                    e.Handled = true;
                    searching = true;
                    // Clears the flag from a pool thread after about a second.
                    Task.Run(() => { Thread.Sleep(1000); searching = false; });
                }
			}
		}

		private void PerformSearch()
		{
            // Before the fetch succeeds there is nothing to filter, so the search box has no
            // effect.
            if (services != null)
            {
                var filteredList = FilteredServices();
                LoadBusServices(filteredList, ll_defaultList);
            }
		}

		/// <summary>
		/// Returns matches on line name, origin or destination in either direction of containment.
		/// For example, term "42" matches LineName "142", and term "route 42 north" matches
		/// LineName "42" because the term contains it. An empty term returns the unfiltered list
		/// itself.
		/// </summary>
		private List<Services.Models.Api.Response.BusService> FilteredServices()
		{
			if(!string.IsNullOrEmpty(searchTerm) && services != null)
			{
                searchTerm = searchTerm.ToLower();
				
				return services.Where(x => x.LineName.ToLower().Contains(searchTerm) ||
				                          searchTerm.Contains(x.LineName.ToLower())||
				                          x.Origin.ToLower().Contains(searchTerm) ||
				                          searchTerm.Contains(x.Origin.ToLower()) ||
				                          x.Destination.ToLower().Contains(searchTerm) ||
				                          searchTerm.Contains(x.Destination.ToLower())).ToList();
			}
            return services;
		}

        private void Ll_show_search_Click(object sender, EventArgs e)
        {
            VisibilityLayout(ll_header, false);
            VisibilityLayout(ll_header_search, true);
        }
        /// <summary>
        /// Clears the text and the filter, then re-runs the search so the full list is shown again.
        /// </summary>
        private void Ll_hide_search_Click(object sender, EventArgs e)
        {
            VisibilityLayout(ll_header, true);
            VisibilityLayout(ll_header_search, false);

            if (et_search != null)
            {
                et_search.Text = string.Empty;
            }
            
            searchTerm = string.Empty;
            PerformSearch();
        }

		private async Task InitializeBusServices()
		{
        try
            {
                // Builds a new client on each call, using a fixed base address and key.
                var service = new DraleNixService("https://transit-api.example", "YOUR_API_KEY");
                // Fetches services for the "ABSU" code with an empty second argument.
                var result = await service.LiveBusServices("ABSU", "");

                if (result.Success)
                {
                    services = result.Result;
                    LoadBusServices(services, ll_defaultList);
                }
                else
                {
                    // On a failed result, shows the joined error messages in place of the list and
                    // ends the loading state.
                    this.RunOnUiThread(() => { EmptyItem(ll_defaultList, StringHelper.ErrorMessage(result.Messages), false); });
                    this.RunOnUiThread(() => { Loaded(); });
                }
            }
            catch (Exception)
            {
                // Any exception, including a network failure, leaves a single message row instead
                // of the list.
                this.RunOnUiThread(() => { EmptyItem(ll_defaultList, "Issue loading bus services", false); Loaded(); });
            }

		}
		/// <summary>
		/// Redraws the list on the UI thread, whatever thread calls it, and calls Loaded on every
		/// path.
		/// </summary>
		private void LoadBusServices(List<Services.Models.Api.Response.BusService> result, LinearLayout layout)
		{
			this.RunOnUiThread(() =>
			{
                // Clears ll_defaultList before the rows are added; every caller passes that same
                // layout.
                RemoveAllViews(ll_defaultList);

				if (result != null && result.Count > 0)
				{
					int i = 0;
					foreach (var service in result)
					{
						var inflater = LayoutInflater.From(this);
						View row = inflater.Inflate(Resource.Layout.list_item_busservice2, null, false);
						// The row's id is its 0-based position in result. OnClick passes it to
						// DisplayRouteOverlay, which uses it as an index into FilteredServices.
						row.Id = i;
						var serviceName = service.LineName;
                        var origin = service.Origin;
                        var destination = service.Destination;
						// The view with id txt_origin holds the line name, and txt_serviceName
						// holds the origin. OnClick reads them back using the same ids.
						TextView txt_service = (TextView)row.FindViewById(Resource.Id.txt_origin);
						txt_service.SetText(serviceName, TextView.BufferType.Normal);
						TextView txt_orgin = (TextView)row.FindViewById(Resource.Id.txt_serviceName);
						txt_orgin.SetText(origin, TextView.BufferType.Normal);
                        TextView txt_destination = (TextView)row.FindViewById(Resource.Id.txt_destination);
						txt_destination.SetText(destination, TextView.BufferType.Normal);
						
						if (service.HasLiveBusData){
							TextView txt_liveData = (TextView)row.FindViewById(Resource.Id.txt_liveTracking);
							// Count 1 gives "1 bus on route"; 3 gives "3 buses on route".
							txt_liveData.SetText(String.Format("{0} {1} on route", service.LiveBusDataCount, service.LiveBusDataCount == 1 ? "bus" : "buses"), TextView.BufferType.Normal);
						}
						else {
							var card_livebus = (FrameLayout)row.FindViewById(Resource.Id.card_livebus);
							card_livebus.Visibility = ViewStates.Gone;
						}

						row.Clickable = true;
						row.Focusable = false;
						row.FocusableInTouchMode = false;
						// All rows share this activity as their single click listener, handled in
						// OnClick.
						row.SetOnClickListener(this);
						
						layout.AddView(row);
						i++;
					}
                }
                else
                {
                    EmptyItem(layout, "No bus services found.", false);
                }
                Loaded();
			});
		}

		private void Row_Click(object sender, EventArgs e)
		{
		}
        /// <summary>
        /// Reads the three labels back from the tapped row, then opens the stops screen for that
        /// row's position.
        /// </summary>
        public void OnClick(View v)
        {
             TextView txt_service = (TextView)v.FindViewById(Resource.Id.txt_origin);
                serviceNameSelected = txt_service.Text;
                TextView txt_orgin = (TextView)v.FindViewById(Resource.Id.txt_serviceName);
                originSelected = txt_orgin.Text;
                TextView txt_destination = (TextView)v.FindViewById(Resource.Id.txt_destination);
                destinationSelected = txt_destination.Text;
                DisplayRouteOverlay(v.Id);
        }

		private void DisplayRouteOverlay(int id)
		{
            Intent activity = new Intent(this, typeof(BusStopsActivity));
			activity.PutExtra("service", Convert.ToString(serviceNameSelected));
            // Always opens the outbound direction, labelled with the destination.
            activity.PutExtra("direction", Convert.ToString("outbound"));
			activity.PutExtra("directionText", destinationSelected);
            // Recomputes the same filter that built the rows. The index only lines up if
            // searchTerm and services are unchanged since the last redraw.
            var filteredList = FilteredServices();
            var selectedService = filteredList[id];
            activity.PutExtra("serviceModel", Newtonsoft.Json.JsonConvert.SerializeObject(selectedService));
            StartActivity(activity);
		}
	}

}
