/*
 * Shows the user's saved and recent bus stops and bus services as four lists of inflated rows,
 * with tab headers switching between a saved panel and a recent panel. OnCreate shows a progress
 * dialog and runs Init, which binds the views, wires the tabs and fills the recent lists; OnResume
 * refills the saved lists from storage. Each row's view Id is its index in the matching cached
 * list, and the tap, long-press and delete handlers read that Id back to find the model. A tap
 * opens a departures or route screen with the model as JSON, and a delete removes the item through
 * storage and rebuilds that list.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Evnovan.AndroidApp.Service;

namespace Dralenix.App.Evnovan.AndroidApp
{
	[Activity (Label = "Evnovan Surrey", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]			
	public class FavouritesActivity : BaseActivityWithLocation
	{
		/// <summary>
		/// Root container of the screen; ViewLoaded sets it Visible once a list has been drawn.
		/// </summary>
		private LinearLayout ll_main;

		string searchTerm;

		LinearLayout ll_saved, ll_saved2, ll_saved_view;
		LinearLayout ll_recent, ll_recent2, ll_saved_tab, ll_recent_view;

		LinearLayout ll_bus_stop_list, ll_bus_route_list;
		LinearLayout ll_bus_stop_saved_list, ll_bus_route_saved_list;

		LinearLayout rl_1;


		/// <summary>
		/// Cached copies of the four lists as last read from storage. A row's Id is its index in
		/// one of these, so a list and its layout must be rebuilt together or taps would read the
		/// wrong item.
		/// </summary>
		List<PlacesResult> recentPlaces;
		List<PlacesResult> savedPlaces;
		List<BusService> savedServices;
		List<BusService> recentServices;

		/// <summary>
		/// The loading dialog is shown before StartInit and stays until ViewLoaded runs.
		/// </summary>
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate (bundle);

			// A window feature must be requested before SetContentView; Android throws if content
			// has already been added.
			RequestWindowFeature (WindowFeatures.NoTitle);

			SetContentView(Resource.Layout.Favourites);

			InitializeLoading ();

			StartInit ();
		}

		/// <summary>
		/// Saved lists are rebuilt on every resume so changes made in other screens appear; recent
		/// lists are loaded once, by Init.
		/// </summary>
		protected override void OnResume ()
		{
			InitializeSavedBusStops ();
			InitializeSavedBusServices ();

			base.OnResume ();
		}

		private void InitializeLoading()
		{
			// The dialog is kept in the inherited loading field.
			loading = ProgressDialog.Show(this, "Please wait...", "Loading info...", true);

			ll_main = FindViewById<LinearLayout> (Resource.Id.ll_main);
		}

		private void ViewLoaded()
		{
			// This runs once per list load: four times on first start (two recent lists from Init,
			// two saved lists from OnResume), twice on each later resume and once after every
			// delete.
			InitBack ();

			Loaded (); 

			ll_main.Visibility = ViewStates.Visible;
		}

		private void Ll_saved_Click (object sender, EventArgs e)
		{
			// Both saved headers share this handler, and Ll_recent_Click mirrors it, so exactly
			// one panel is visible at a time.
			ll_saved_view.Visibility = ViewStates.Visible;
			ll_recent_view.Visibility = ViewStates.Gone;
		}

		void Ll_recent_Click (object sender, EventArgs e)
		{
			ll_saved_view.Visibility = ViewStates.Gone;
			ll_recent_view.Visibility = ViewStates.Visible;
		}

		/// <summary>
		/// Init runs on the UI thread before OnResume fills the saved lists it looks up.
		/// </summary>
		private async Task StartInit()
		{
			// OnCreate calls this on the UI thread, where Activity.runOnUiThread runs the action
			// immediately, so Init completes inside OnCreate and before OnResume.
			RunOnUiThread (Init);
		}

		private void Init()
		{
			// The four list containers are looked up here, before any Initialize helper clears or
			// fills them.
			ll_bus_stop_list = FindViewById<LinearLayout> (Resource.Id.ll_bus_stop_list);
			ll_bus_route_list = FindViewById<LinearLayout> (Resource.Id.ll_bus_route_list);

			ll_bus_stop_saved_list = FindViewById<LinearLayout> (Resource.Id.ll_bus_stop_saved_list);
			ll_bus_route_saved_list = FindViewById<LinearLayout> (Resource.Id.ll_bus_route_saved_list);

			ll_saved = FindViewById<LinearLayout> (Resource.Id.ll_saved);
			ll_saved.Clickable = true;
			ll_saved.Click += Ll_saved_Click;

			ll_saved2 = FindViewById<LinearLayout> (Resource.Id.ll_saved2);
			ll_saved2.Clickable = true;
			ll_saved2.Click += Ll_saved_Click;

			ll_saved_view = FindViewById<LinearLayout> (Resource.Id.ll_saved_view);

			ll_recent = FindViewById<LinearLayout> (Resource.Id.ll_recent);
			ll_recent.Clickable = true;
			ll_recent.Click += Ll_recent_Click;

			ll_recent2 = FindViewById<LinearLayout> (Resource.Id.ll_recent2);
			ll_recent2.Clickable = true;
			ll_recent2.Click += Ll_recent_Click;

			ll_recent_view = FindViewById<LinearLayout> (Resource.Id.ll_recent_view);

			InitializeRecentBusStops ();
			InitializeRecentBusServices ();

			// Starts on the saved panel, hides ll_saved_tab and hands rl_1 and the Favourites page
			// value to InitBottomBar.
			RunOnUiThread (() => {
				ll_saved_view.Visibility = ViewStates.Visible;
				ll_recent_view.Visibility = ViewStates.Gone;

				ll_saved_tab = FindViewById<LinearLayout> (Resource.Id.ll_saved_tab);
				ll_saved_tab.Visibility = ViewStates.Gone;

				rl_1 = FindViewById<LinearLayout> (Resource.Id.rl_1);
				InitBottomBar (rl_1, (int)Pages.Favourites);
			});
		}

		private void InitializeSavedBusServices()
		{
			// Clearing first stops a second copy of every row from being appended when this runs
			// again on resume or after a delete.
			RemoveAllViews (ll_bus_route_saved_list);

			var savedServices = AppStorageService.Buses.GetSavedBusServices ();

			this.savedServices = savedServices;

			// saved true makes the rows' tap and delete handlers use savedServices and the saved
			// storage list; a null or empty list gets one no-items row instead.
			LoadBusServices (savedServices, ll_bus_route_saved_list, true);
		}

		private void InitializeRecentBusServices()
		{
			RemoveAllViews (ll_bus_route_list);

			var recentServices = AppStorageService.Buses.GetRecentBusServices ();

			this.recentServices = recentServices;

			LoadBusServices (recentServices, ll_bus_route_list, false);
		}

		private void InitializeSavedBusStops()
		{
			RemoveAllViews (ll_bus_stop_saved_list);

			var savedPlaces = AppStorageService.Buses.GetSavedBusStops ();

			this.savedPlaces = savedPlaces;

			LoadBusStopsFound (savedPlaces, ll_bus_stop_saved_list, true);
		}

		private void InitializeRecentBusStops()
		{
			RemoveAllViews (ll_bus_stop_list);

			var recentPlaces = AppStorageService.Buses.GetRecentBusStops ();

			this.recentPlaces = recentPlaces;

			LoadBusStopsFound (recentPlaces, ll_bus_stop_list, false);
		}

		/// <summary>
		/// Adds one row per place, or one no-items row for a null or empty list, then queues
		/// ViewLoaded. The counter advances even for null items, which AddStop skips, so Ids stay
		/// equal to list indices: for [A, null, C] the rows get Ids 0 and 2, and tapping C reads
		/// index 2. An exception while building rows is caught, so ViewLoaded is still queued.
		/// </summary>
		private async Task LoadBusStopsFound(List<PlacesResult> result, LinearLayout layout, bool saved = true)
		{				
			try
			{
				if (result != null && result.Count > 0)
				{
					int id = 0;

					foreach (var item in result)
					{
						AddStop (item, layout, id, saved);

						id++;
					}
				}
				else
				{
					RunOnUiThread (() => {
						LayoutInflater layoutInflater = LayoutInflater.From(this);
						View view_no_items = layoutInflater.Inflate(Resource.Layout.service_list_no_items, null, false);

						layout.AddView(view_no_items);
					});
				}
			}
			catch(Exception ex)
			{
				
			}

			RunOnUiThread (() => {
				ViewLoaded();
			});
		}

		/// <summary>
		/// Same shape as LoadBusStopsFound, but the loop, the empty-list row and ViewLoaded all run
		/// inside one UI-thread action.
		/// </summary>
		private void LoadBusServices(List<BusService> result, LinearLayout layout, bool saved = true)
		{
			RunOnUiThread (() => 
				{
					int id = 0;

					if (result != null && result.Count > 0)
					{
						foreach (var item in result)
						{
							AddService (item, layout, id, saved);

							id++;
						}
					}
					else
					{
						LayoutInflater layoutInflater = LayoutInflater.From(this);
						View view_no_items = layoutInflater.Inflate(Resource.Layout.service_list_no_items, null, false);

						layout.AddView(view_no_items);
					}

					ViewLoaded();
				}
			);
		}

		private void AddStop(PlacesResult item, LinearLayout layout, int id, bool saved)
		{
			if (item != null) {
				RunOnUiThread (() => {
					LayoutInflater layoutInflater = LayoutInflater.From(this);
					View view = layoutInflater.Inflate(Resource.Layout.bus_stop_nearby_item, null, false);

					// The index into the source list; every handler looks the model up with this
					// value.
					view.Id = id;

					TextView txt_view = (TextView)view.FindViewById (Resource.Id.txt_name);
					txt_view.SetText(string.Format("{0}", item.DisplayName), TextView.BufferType.Normal);

					view.Clickable = true;
					view.LongClickable = true;

					LinearLayout ll = view.FindViewById<LinearLayout>(Resource.Id.ll_saved_delete);
					ll.Clickable = true;

					// Picks which cached list, and which storage flag on delete, this row's
					// handlers use.
					if(saved)
					{
						ll.Click += bus_stop_saved_delete_Click;
						view.Click += BusStop_saved_Click;
					}
					else
					{
						ll.Click += bus_stop_recent_delete_Click;
						view.Click += BusStop_recent_Click;
					}

					// Shared by saved and recent rows; it only touches rows inside this row's own
					// layout.
					view.LongClick += BusStop_LongClick;

					layout.AddView (view);
				});
			}
		}

		private void AddService(BusService item, LinearLayout layout, int id, bool saved)
		{
			if (item != null) {			
				RunOnUiThread (() => {			
					var unselectedTextColorResourceId = Resource.Color.text_color;
					var resourceId = Resource.Drawable.round_pin;

					LayoutInflater layoutInflater = LayoutInflater.From(this);
					View view = layoutInflater.Inflate(Resource.Layout.bus_service_nearby_item, null, false);

					view.Id = id;

					ImageView image_view = (ImageView)view.FindViewById (Resource.Id.img_pin);
					image_view.SetImageResource (resourceId);

					TextView txt_view = (TextView)view.FindViewById (Resource.Id.txt_name);
					txt_view.SetText(string.Format("{0}", item.LineName), TextView.BufferType.Normal);
					txt_view.SetTextColor (Resources.GetColor (unselectedTextColorResourceId));

					TextView txt_origin = (TextView)view.FindViewById (Resource.Id.txt_origin);
					txt_origin.SetText(string.Format("{0}", item.Origin), TextView.BufferType.Normal);

					TextView txt_destination = (TextView)view.FindViewById (Resource.Id.txt_destination);
					txt_destination.SetText(string.Format("{0}", item.Destination), TextView.BufferType.Normal);

					view.Clickable = true;

					view.Focusable = false;
					view.FocusableInTouchMode = false;

					// With live data the count is worded by number: 1 gives "1 bus on route", 3
					// gives "3 buses on route". Without it the whole live frame is hidden.
					if (item.HasLiveBusData) {
						TextView txt_gbuses = (TextView)view.FindViewById (Resource.Id.txt_gbuses);
						txt_gbuses.SetText(string.Format("{0} {1} on route", item.LiveBusDataCount, item.LiveBusDataCount == 1 ? "bus" : "buses"), TextView.BufferType.Normal);
					}
					else
					{
						FrameLayout frame_live = (FrameLayout)view.FindViewById (Resource.Id.frame_live);
						frame_live.Visibility = ViewStates.Gone;
					}

					view.LongClickable = true;
					view.LongClick += BusService_LongClick;

					LinearLayout ll = view.FindViewById<LinearLayout>(Resource.Id.ll_saved_delete);
					ll.Clickable = true;

					if(saved)
					{
						ll.Click += bus_service_saved_delete_Click;
						view.Click += BusService_saved_Click;
					}
					else
					{
						ll.Click += bus_service_recent_delete_Click;
						view.Click += BusService_recent_Click;
					}

					layout.AddView (view);
				});
			}
		}

		private void bus_service_saved_delete_Click (object sender, EventArgs e)
		{
			// The sender is the ll_saved_delete strip; two Parent steps are expected to reach the
			// inflated row, whose Id is the list index.
			var view = (View)sender;

			var delete = (LinearLayout)view.Parent;

			var item = (LinearLayout)delete.Parent;

			// true selects the saved list in storage. The returned list replaces the cache, and
			// InitializeSavedBusServices reloads from storage and renumbers rows so Ids match
			// indices again.
			this.savedServices = AppStorageService.Buses.Delete (savedServices[item.Id], true);

			InitializeSavedBusServices ();
		}

		private void bus_service_recent_delete_Click (object sender, EventArgs e)
		{
			var view = (View)sender;

			var delete = (LinearLayout)view.Parent;

			var item = (LinearLayout)delete.Parent;

			// false selects the recent list in storage; the rebuild renumbers the remaining rows
			// from 0.
			this.recentServices = AppStorageService.Buses.Delete (recentServices[item.Id], false);

			InitializeRecentBusServices ();
		}

		private void bus_stop_saved_delete_Click (object sender, EventArgs e)
		{
			var view = (View)sender;

			var delete = (ViewGroup)view.Parent;

			var item = (ViewGroup)delete.Parent;

			// The row Id indexes savedPlaces; the rebuild below reloads the list and renumbers the
			// rows.
			var itemId = item.Id;

			this.savedPlaces = AppStorageService.Buses.Delete (savedPlaces[itemId], true);

			InitializeSavedBusStops ();
		}

		/// <summary>
		/// Climbs two parents to read the Id, as the saved-stop handler does; recent and saved
		/// rows share the row layout.
		/// </summary>
		private void bus_stop_recent_delete_Click (object sender, EventArgs e)
		{
			var view = (View)sender;

			var delete = (ViewGroup)view.Parent;

			var item = (ViewGroup)delete.Parent;

			var itemId = item.Id;

			this.recentPlaces = AppStorageService.Buses.Delete (recentPlaces[itemId], false);

			InitializeRecentBusStops ();
		}

		/// <summary>
		/// Texts of the last tapped service row, written by GetBusServiceActivity.
		/// </summary>
		private string serviceNameSelected = string.Empty;
		private string originSelected = string.Empty;
		private string destinationSelected = string.Empty;

		/// <summary>
		/// Shows the delete strip on the long-pressed row and hides it on every sibling. Rows are
		/// matched by Id, which is unique within one list because it is the list index.
		/// </summary>
		void BusService_LongClick (object sender, View.LongClickEventArgs e)
		{			
			var clickedView = (View)sender;

			var layout = (LinearLayout)clickedView.Parent;

			for(int i = 0; i < layout.ChildCount; i++) {
				View v = layout.GetChildAt(i);
				LinearLayout ll = (LinearLayout)v.FindViewById<LinearLayout>(Resource.Id.ll_saved_delete);

				if(clickedView.Id != v.Id)
					ll.Visibility = ViewStates.Gone;
				else
					ll.Visibility = ViewStates.Visible;
			}

		}

		/// <summary>
		/// Same reveal logic as BusService_LongClick, applied to stop rows.
		/// </summary>
		void BusStop_LongClick (object sender, View.LongClickEventArgs e)
		{			
			var clickedView = (View)sender;

			var layout = (LinearLayout)clickedView.Parent;

			for(int i = 0; i < layout.ChildCount; i++) {
				View v = layout.GetChildAt(i);
				LinearLayout ll = (LinearLayout)v.FindViewById<LinearLayout>(Resource.Id.ll_saved_delete);

				if(clickedView.Id != v.Id)
					ll.Visibility = ViewStates.Gone;
				else
					ll.Visibility = ViewStates.Visible;
			}

		}
			
		void BusService_saved_Click (object sender, EventArgs e)
		{
			var view = (View)sender;

			// view.Id is the row's index into savedServices, valid because the layout was built
			// from this same list.
			var model = savedServices [view.Id];

			var intent = GetBusServiceActivity (view, model);

			StartActivity(intent);
		}

		void BusService_recent_Click (object sender, EventArgs e)
		{
			var view = (View)sender;

			var model = recentServices [view.Id];

			var intent = GetBusServiceActivity (view, model);

			StartActivity(intent);
		}

		/// <summary>
		/// Takes the name, origin and destination from the row's text views rather than from the
		/// model, keeps them in the selected fields and adds them to the intent with the service as
		/// JSON. direction is always "inbound", and directionText repeats the origin text.
		/// </summary>
		private Intent GetBusServiceActivity(View v, BusService service)
		{			
			TextView txt_view = (TextView)v.FindViewById (Resource.Id.txt_name);
			serviceNameSelected = txt_view.Text;

			TextView txt_view_origin = (TextView)v.FindViewById (Resource.Id.txt_origin);
			originSelected = txt_view_origin.Text;

			TextView txt_view_destination = (TextView)v.FindViewById (Resource.Id.txt_destination);
			destinationSelected = txt_view_destination.Text;

			var intent = new Intent (this, typeof (BusServiceDirectionOverlayActivity));

			intent.PutExtra ("service", Convert.ToString (serviceNameSelected));
			intent.PutExtra ("origin", Convert.ToString (originSelected));
			intent.PutExtra ("destination", destinationSelected);
			intent.PutExtra ("direction", Convert.ToString ("inbound"));
			intent.PutExtra ("directionText", originSelected);
			intent.PutExtra ("serviceModel", JsonConvert.SerializeObject(service));

			return intent;
		}

		void BusStop_saved_Click (object sender, EventArgs e)
		{
			var view = (View)sender;

			var model = savedPlaces [view.Id];

			var intent = GetBusStopActivity (view, model);

			StartActivity(intent);
		}

		void BusStop_recent_Click (object sender, EventArgs e)
		{
			var view = (View)sender;

			var model = recentPlaces [view.Id];

			var intent = GetBusStopActivity (view, model);

			StartActivity(intent);
		}

		/// <summary>
		/// DeparturesActivity receives the stop's AtcoCode and Name as strings, plus the whole
		/// place serialized as JSON.
		/// </summary>
		private Intent GetBusStopActivity(View v, PlacesResult place)
		{			
			var intent = new Intent (this, typeof (DeparturesActivity));

			intent.PutExtra ("atcocode", Convert.ToString (place.AtcoCode));
			intent.PutExtra ("stopName", Convert.ToString (place.Name));
			intent.PutExtra ("place", JsonConvert.SerializeObject (place));

			return intent;
		}
	}
}
