/*
 * Runs the journey-planning screen, where the user picks a start place, a destination, a date and
 * a time, then opens JourneyPlannerResultActivity with these values as string extras. Tapping the
 * From or To text records the target in CurrentFeature and swaps the form for a search panel. That
 * panel lists default places plus town suggestions from DraleNixService. Tapping a row copies its
 * name and "lat,lng" text into the chosen field, returns to the form and redraws the start and end
 * markers on the Google map. Date and time come from picker dialogs created through ShowDialog and
 * OnCreateDialog, and are kept in the date, hour and minute fields.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Globalization;
using Dralenix.App.Evnovan.AndroidApp.Utils;
using Dralenix.App.Services;
using Dralenix.App.Services.Models.Api.Request;
using Dralenix.App.Services.Models.Api.Response;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Content.PM;
using LatLng = Android.Gms.Maps.Model.LatLng;
using Android.Gms.Maps;
using Android.Gms.Common.Apis;
using Android.Gms.Common;
using Android.Gms.Common.Images;
using Android.Locations;
using Android.Util;
using Android.Net;

namespace Dralenix.App.Evnovan.AndroidApp
{
    /// <summary>
    /// Locked to portrait and not the launcher entry, so another screen starts this activity with
    /// an explicit intent.
    /// </summary>
    [Activity(Label = "Evnovan Surrey", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation = ScreenOrientation.Portrait)]
    public class JourneyPlannerActivity : BaseActivityWithLocation
    {
        /// <summary>
        /// Dialog ids passed to ShowDialog and matched again in OnCreateDialog, so the two values
        /// must differ.
        /// </summary>
        const int DATE_DIALOG_ID = 0;
        const int TIME_DIALOG_ID = 1;

        LinearLayout ll_main;

        LinearLayout ll_back_to_result;

        LinearLayout ll_from;
        /// <summary>
        /// Set by the from, to, date and time click handlers and read by Row_Click to decide which
        /// field a tapped search row fills.
        /// </summary>
        Feature CurrentFeature;
        bool CurrentLocationSet = false;

        LinearLayout ll_to;

        TextView txt_to;
        TextView txt_to_location;

        TextView txt_from;
        TextView txt_from_location;

        LinearLayout ll_date;
        TextView txt_date;

        TextView txt_time;
        LinearLayout ll_time;

        LinearLayout ll_back_to_main;

        LinearLayout ll_search;
        LinearLayout ll_search_term;
        LinearLayout ll_back_to_result_list;

        LinearLayout ll_defaultList;
        LinearLayout ll_searchList;
        LinearLayout ll_suggested;
        LinearLayout ll_search_container;

        EditText et_search;
        Button btn_search;

        LinearLayout ll_journey_input;
        LinearLayout ll_switch;

        GoogleMap map;
        MapFragment mapFrag;

        /// <summary>
        /// Guard that lets only one PerformSearch run at a time; it stays set until one second
        /// after the results are shown.
        /// </summary>
        bool searching;

        /// <summary>
        /// Chosen departure time as a 24-hour clock; hour and minute are seeded from the current
        /// time in Init and replaced by the time picker.
        /// </summary>
        int hour;
        int minute;

        /// <summary>
        /// Chosen departure day; it starts as DateTime.Now, time of day included, and only its date
        /// part is used for display.
        /// </summary>
        DateTime date;

        /// <summary>
        /// Filled from the device's current location once the map is ready, with both parts
        /// formatted in the invariant culture.
        /// </summary>
        LatitudeLongitude FromPosition;
        LatitudeLongitude ToPosition;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Android requires window features to be requested before content is set, so this must
            // stay ahead of SetContentView.
            RequestWindowFeature(WindowFeatures.NoTitle);

            try
            {
                // The Main layout holds the form container, the map fragment and the search panel
                // that Init and SetUpMap look up by id.
                SetContentView(Resource.Layout.Main);
            }
            catch (Exception ex)
            {

            }

            // Shows the progress dialog before the form is built; Init calls Loaded once the form
            // is in place.
            InitializeLoading();
            // StartInit contains no await, so Init runs to completion on the UI thread before
            // OnCreate returns.
            StartInit();
      
        }

        private void InitializeLoading()
        {
            // Kept in the loading field, which PerformSearch later reassigns and Search hides.
            loading = ProgressDialog.Show(this, "Please wait...", "Loading...", true);

            ll_main = FindViewById<LinearLayout>(Resource.Id.ll_main);
        }

        async Task StartInit()
        {
            try
            {
                Init();
            }
            catch (Exception)
            {

            }
        }

        private void Init()
        {
            try
            {
                // Host for the form; JourneyInput is inflated detached and only added here after
                // all its views are wired.
                ll_journey_input = FindViewById<LinearLayout>(Resource.Id.ll_journey_input);

                LayoutInflater inflater = LayoutInflater.From(this);

                View view = inflater.Inflate(Resource.Layout.JourneyInput, null, false);

                ll_from = view.FindViewById<LinearLayout>(Resource.Id.ll_from);

                txt_from = view.FindViewById<TextView>(Resource.Id.txt_from);
                txt_from.Clickable = true;
                // The From and To text views, not their surrounding rows, receive the taps that
                // open the search panel.
                txt_from.Click += Ll_from_Click;

                txt_from_location = view.FindViewById<TextView>(Resource.Id.txt_from_location);

                ll_to = view.FindViewById<LinearLayout>(Resource.Id.ll_to);

                txt_to = view.FindViewById<TextView>(Resource.Id.txt_to);
                txt_to.Clickable = true;
                txt_to.Click += Ll_to_Click;

                txt_to_location = view.FindViewById<TextView>(Resource.Id.txt_to_location);

                ll_date = view.FindViewById<LinearLayout>(Resource.Id.ll_date);
                txt_date = view.FindViewById<TextView>(Resource.Id.txt_date);
                ll_date.Clickable = true;
                ll_date.Click += Ll_date_Click;

                ll_time = view.FindViewById<LinearLayout>(Resource.Id.ll_time);
                txt_time = view.FindViewById<TextView>(Resource.Id.txt_time);
                ll_time.Clickable = true;
                ll_time.Click += Ll_time_Click;

                ll_switch = view.FindViewById<LinearLayout>(Resource.Id.ll_switch);
                ll_switch.Clickable = true;
                ll_switch.Click += Ll_switch_Click;

                // ll_back is optional in the JourneyInput layout, so its click handler is attached
                // only when the view exists.
                ll_back = view.FindViewById<LinearLayout>(Resource.Id.ll_back);

                if (ll_back != null)
                {
                    ll_back.Clickable = true;
                    ll_back.Click += Btn_back_Click;
                }

                // Seeds the picker values with the current moment, so the form opens on "Today"
                // and the present time.
                hour = DateTime.Now.Hour;
                minute = DateTime.Now.Minute;
                date = DateTime.Now;

                // The map arrives asynchronously after this call, and its callback writes to
                // txt_from, which is already assigned above.
                SetUpMap();

                ll_journey_input.RemoveAllViews();
                ll_journey_input.AddView(view);

                // Both displays are refreshed only after date, hour and minute have their starting
                // values.
                UpdateDateDisplay();
                UpdateTimeDisplay();

                Loaded();

                ll_search = FindViewById<LinearLayout>(Resource.Id.ll_search);
                ll_back_to_main = FindViewById<LinearLayout>(Resource.Id.ll_back_to_main);
                ll_back_to_main.Clickable = true;
                ll_back_to_main.Click += Ll_back_to_main_Click;

                ll_suggested = FindViewById<LinearLayout>(Resource.Id.ll_suggested);

                ll_search_container = FindViewById<LinearLayout>(Resource.Id.ll_search_container);

                ll_defaultList = FindViewById<LinearLayout>(Resource.Id.ll_defaultList);

                ll_searchList = FindViewById<LinearLayout>(Resource.Id.ll_searchList);

                et_search = FindViewById<EditText>(Resource.Id.et_search);
                // Done is one of the actions Et_search_EditorAction accepts as a submit.
                et_search.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
                et_search.SetLines(1);
                et_search.SetMaxLines(1);
                et_search.SetSingleLine(true);
                // Turns off keyboard suggestions for the search box.
                et_search.SetRawInputType(Android.Text.InputTypes.TextFlagNoSuggestions);
                et_search.EditorAction += Et_search_EditorAction;

                // Fills the default place list before the results container is hidden, so the
                // panel opens with these entries.
                SetDefaultList();

                // Results stay hidden until the first search fills ll_searchList.
                VisibilityLayout(ll_search_container, false);

                btn_search = FindViewById<Button>(Resource.Id.btn_search);

                btn_search.Click += Btn_search_Click;
            }
            catch (Exception ex)
            {

                throw;
            }

        }

        private void SetUpMap()
        {
            // If the layout has no map fragment, no callback is registered and map stays null.
            mapFrag = (MapFragment)FragmentManager.FindFragmentById(Resource.Id.map);

            if (mapFrag != null)
            {
                OnMapReadyClass onMapReadyClass = new OnMapReadyClass();

                // Raised once GetMapAsync has a map ready; the Google Maps SDK delivers this on
                // the main thread.
                onMapReadyClass.MapReadyAction += (googleMap) =>
                {
                    map = googleMap;

                    if (map != null)
                    {
                        
                        map.MapType = GoogleMap.MapTypeNormal;
                        map.UiSettings.ZoomControlsEnabled = false;
                        map.UiSettings.CompassEnabled = false;

                        // First centres on the default coordinates at zoom 4, then zooms to 12 on
                        // the device position when one is known.
                        var cLocation = new Android.Gms.Maps.Model.LatLng(Constants.DraleNix.DefaultLatitude, Constants.DraleNix.DefaultLongitude);
                        var current = PlotMyLocation(cLocation);

                        ZoomMapsToLocation(current, map, 4);

                        // When a current location exists, it becomes the start: the name reads
                        // "Current Location" and a start marker is placed.
                        if (AppService._currentLocation != null)
                        {
                            txt_from.Text = "Current Location";
                            FromPosition = new LatitudeLongitude { Latitude = AppService._currentLocation.Latitude.ToString(CultureInfo.InvariantCulture), Longitude = AppService._currentLocation.Longitude.ToString(CultureInfo.InvariantCulture) };
                            txt_from_location.Text = FromPosition.ToString();

                            // The coordinates were written with the invariant culture, so reading
                            // them back the same way gives the same numbers on any device locale.
                            LatLng fromLoc = new LatLng(double.Parse(FromPosition.Latitude, CultureInfo.InvariantCulture), double.Parse(FromPosition.Longitude, CultureInfo.InvariantCulture));

                            // planLoc1 marks the start; PlotMapIcons uses planLoc2 for the
                            // destination.
                            MarkerOptions marker = new MarkerOptions()
                                                .SetPosition(fromLoc)
                                                .SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.planLoc1));

                            map.AddMarker(marker);

                            ZoomMapsToLocation(fromLoc, map, 12);
                        }

                    }

                };

                mapFrag.GetMapAsync(onMapReadyClass);

            }
        }


        /// <summary>
        /// Turns on the my-location layer and returns the given point unchanged, or null when none
        /// is passed; map must already be set.
        /// </summary>
        LatLng PlotMyLocation(LatLng defaultLocation = null)
        {
            LatLng location = defaultLocation;

            map.MyLocationEnabled = true;
            
            return location;
        }

        void Et_search_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Send, Search, Done, Go and Unspecified all count as a submit; a hardware Enter key
            // reports action id 0, which is the same value as Unspecified.
            if (e.ActionId == Android.Views.InputMethods.ImeAction.Send || e.ActionId == Android.Views.InputMethods.ImeAction.Search || e.ActionId == Android.Views.InputMethods.ImeAction.Unspecified || e.ActionId == Android.Views.InputMethods.ImeAction.Done || e.ActionId == Android.Views.InputMethods.ImeAction.Go)
            {
                EditText editTextView = (EditText)sender;

                // call search

                PerformSearch();

                // hide the keyboard

                var imm = (Android.Views.InputMethods.InputMethodManager)GetSystemService(InputMethodService);
                // PerformSearch is not awaited, so the keyboard hides while the search is still
                // running.
                imm.HideSoftInputFromWindow(et_search.WindowToken, 0);

                // Marking the event handled stops the editor's default action for these keys.
                e.Handled = (true);
            }
            else
            {
                // Handle whatever else
                e.Handled = (false);
            }
        }

        void SetDefaultList()
        {
            // The whole list rebuild is posted to the UI thread because it touches views.
            RunOnUiThread(() =>
            {
                ll_defaultList.RemoveAllViews();

                List<PlacesResult> placesResult = new List<PlacesResult>();

                // Current Location goes in first so it heads the list; its "postcode" type picks
                // the row icon through JourneyUtil.SearchIcon.
                if (AppService.HasLocation)
                {
                    placesResult.Add(new PlacesResult { Name = "Current Location", Coords = new LatitudeLongitude { Latitude = AppService._currentLocation.Latitude.ToString(CultureInfo.InvariantCulture), Longitude = AppService._currentLocation.Longitude.ToString(CultureInfo.InvariantCulture) }, Type = "postcode" });
                }

                // JourneyUtil.DefaultPlaces receives the list and returns the one to show; a null
                // or empty result is handled below.
                placesResult = JourneyUtil.DefaultPlaces(placesResult);

                int id = 0;

                // With nothing to show, the suggested section is hidden and no rows are added.
                if (placesResult == null || placesResult.Count == 0)
                {
                    VisibilityLayout(ll_suggested, false);

                    return;
                }

                foreach (PlacesResult r in placesResult)
                {
                    AddPlaceResultItem(r, ll_defaultList, id);
                    // Rows get ids 0, 1, 2… in list order, and each id is stored on the row view.
                    id++;
                }
            });
        }

        /// <summary>
        /// Inflates one SearchItem row, writes latitude and longitude into two text views so
        /// Row_Click can read them back, and appends the row to the given layout; item.Coords must
        /// be non-null.
        /// </summary>
        void AddPlaceResultItem(PlacesResult item, LinearLayout layout, int id)
        {
            LayoutInflater inflater = LayoutInflater.From(this);

            View view = inflater.Inflate(Resource.Layout.SearchItem, null, false);

            view.Id = id;

            ImageView imageView1 = view.FindViewById<ImageView>(Resource.Id.imageView1);

            TextView txt = view.FindViewById<TextView>(Resource.Id.search_item_title);
            txt.SetText(item.Name, TextView.BufferType.Normal);

            TextView txt_location = view.FindViewById<TextView>(Resource.Id.txt_location);
            txt_location.SetText(item.Coords.Latitude, TextView.BufferType.Normal);

            TextView txt_location2 = view.FindViewById<TextView>(Resource.Id.txt_location2);
            txt_location2.SetText(item.Coords.Longitude, TextView.BufferType.Normal);

            int searchIcon = JourneyUtil.SearchIcon(item.Type);

            imageView1.SetImageResource(searchIcon);

            view.Clickable = true;
            // All rows share Row_Click, which identifies the tapped row from the sender.
            view.Click += Row_Click;

            layout.AddView(view);
        }

        void Btn_search_Click(object sender, EventArgs e)
        {
            // The location texts hold the coordinates; both must be non-empty before the result
            // screen is opened.
            string from = txt_from_location.Text;
            string to = txt_to_location.Text;

            if (string.IsNullOrEmpty(from) || string.IsNullOrEmpty(to))
            {
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, "Please complete the form", ToastLength.Long).Show();
                });

                return;
            }

            Intent intent = new Intent(this, typeof(JourneyPlannerResultActivity));

            intent.PutExtra("fromName", Convert.ToString(txt_from.Text)); 
            intent.PutExtra("from", Convert.ToString(from));

            intent.PutExtra("toName", Convert.ToString(txt_to.Text)); 
            intent.PutExtra("to", Convert.ToString(to));
            // Every extra is a string; Convert.ToString formats the date in the current culture,
            // and hour and minute are sent without padding.
            intent.PutExtra("date", Convert.ToString(date));
            intent.PutExtra("hour", Convert.ToString(hour));
            intent.PutExtra("minute", Convert.ToString(minute));

            this.StartActivity(intent);
        }

        void Ll_switch_Click(object sender, EventArgs e)
        {
            // Swaps both the names and the coordinates, then redraws the markers so the start icon
            // moves to the new start.
            string from = txt_from.Text;
            string from_location = txt_from_location.Text;

            txt_from.Text = txt_to.Text;
            txt_from_location.Text = txt_to_location.Text;

            txt_to.Text = from;
            txt_to_location.Text = from_location;

            PlotMapIcons(txt_from_location.Text, txt_to_location.Text);
            
        }

        async Task PerformSearch()
        {
            // A second submit while a search runs, or within one second after it, is dropped; for
            // example, pressing Done twice quickly starts a single search.
            if (!searching)
            {
                searching = true;

                RunOnUiThread(() =>
                {
                    // The new dialog replaces the reference in loading, which Search hides when it
                    // finishes.
                    loading = ProgressDialog.Show(this, "Please wait...", "Searching...", true);
                });

                // The lambda returns the Task from Search, so Task.Run finishes only when the
                // suggestions have arrived.
                await Task.Run(() =>
                {
                    return Search(et_search.Text);
                });

                RunOnUiThread(() =>
                {
                    // Runs after Search has already called Loaded and hidden the dialog on its
                    // own.
                    Loaded();
                });

                // Task.Delay waits without blocking the thread that resumes after the await.
                await Task.Delay(1000);

                // Reset only after the delay, which gives the one-second quiet period after each
                // search.
                searching = false;
            }
            
        }

        async Task Search(string text)
        {
            try
            {
                // A new service client is created for every search, with the service address and
                // key passed in.
                DraleNixService sdk = new DraleNixService("https://transit.example", "YOUR_PUBLIC_KEY");

                // Queries town suggestions for whatever the search box contains at this moment.
                var result = await sdk.TownSuggestions(et_search.Text);

                RunOnUiThread(() =>
                {
                    ll_searchList.RemoveAllViews();

                    // Results are listed only when the call succeeded and returned at least one
                    // place; otherwise the Message layout is shown in their place.
                    if (result.Success && result.Result != null && result.Result.Results != null && result.Result.Results.Count > 0)
                    {
                        // show results

                        int id = 0;

                        foreach (PlacesResult r in result.Result.Results)
                        {
                            AddPlaceResultItem(r, ll_searchList, id);
                        }
                    }
                    else
                    {
                        LayoutInflater inflater = LayoutInflater.From(this);

                        View view = inflater.Inflate(Resource.Layout.Message, null, false);

                        ll_searchList.AddView(view);
                    }

                    // The results container is made visible in both cases, so the user sees either
                    // results or the message.
                    VisibilityLayout(ll_search_container, true);

                });
            }
            catch (Exception e)
            {

            }

            // Placed after the try/catch, so the progress dialog is hidden whether or not the
            // request succeeded.
            RunOnUiThread(() =>
            {
                Loaded();

                loading.Hide();
            });

        }

        /// <summary>
        /// Delegates to PerformSearch, so the same searching guard applies.
        /// </summary>
        async Task Ll_search_term_Click(object sender, EventArgs e)
        {
            PerformSearch();
        }

        void Row_Click(object sender, EventArgs e)
        {
            View v = (View)sender;

            // The views are looked up inside the tapped row only, so rows sharing these ids do not
            // clash.
            TextView c = v.FindViewById<TextView>(Resource.Id.search_item_title);
            TextView c1 = v.FindViewById<TextView>(Resource.Id.txt_location);
            TextView c2 = v.FindViewById<TextView>(Resource.Id.txt_location2);
            
            // When CurrentFeature is Date or Time, neither field changes, but the form is still
            // restored and the map redrawn.
            if (CurrentFeature == Feature.From)
            {
                txt_from.Text = c.Text;
                // Rebuilt as "lat,lng" so that PlotMapIcons and the search check see a single
                // comma-separated pair.
                txt_from_location.Text = $"{c1.Text},{c2.Text}";
            }
            else if (CurrentFeature == Feature.To)
            {
                txt_to.Text = c.Text;
                txt_to_location.Text = $"{c1.Text},{c2.Text}";
            }

            // Hide search screen and go back to the form
            ResetForm();

            PlotMapIcons(txt_from_location.Text, txt_to_location.Text);
        }

        void PlotMapIcons( string from, string to)
        {
            List<LatLng> iconLocations = new List<LatLng>();

            // Clearing removes every marker, including the one placed for the current location,
            // before up to two markers are added again.
            map.Clear();

            //from

            if (!string.IsNullOrEmpty(from))
            {
                string[] coords = from.Split(',');

                // Only text that splits into exactly two parts is plotted; for example,
                // "51.23,-0.57" gives latitude 51.23 and longitude -0.57, and any other comma
                // count is skipped.
                if (coords.Length == 2)
                {
                    // double.Parse uses the invariant culture, so the text is read with a point
                    // as the decimal separator whatever the device culture.
                    LatLng fromLoc = new LatLng(double.Parse(coords[0], CultureInfo.InvariantCulture), double.Parse(coords[1], CultureInfo.InvariantCulture));

                    iconLocations.Add(fromLoc);

                    MarkerOptions marker = new MarkerOptions()
                                        .SetPosition(fromLoc)
                                        .SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.planLoc1));

                    map.AddMarker(marker);
                }
            }


            //to

            if (!string.IsNullOrEmpty(to))
            {
                string[] coords = to.Split(',');

                if (coords.Length == 2)
                {
                    LatLng toLoc = new LatLng(double.Parse(coords[0], CultureInfo.InvariantCulture), double.Parse(coords[1], CultureInfo.InvariantCulture));

                    iconLocations.Add(toLoc);

                    MarkerOptions marker = new MarkerOptions()
                                        .SetPosition(toLoc)
                                        .SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.planLoc2));

                    map.AddMarker(marker);
                }

            }

            // Receives zero, one or two points, depending on which fields held a valid pair.
            ZoomMapsToPoints(iconLocations, map);
        }

        /// <summary>
        /// Clears the results and the search text, then shows the form again; it is used after a
        /// row is picked.
        /// </summary>
        void ResetForm()
        {
            ll_searchList.RemoveAllViews();
            et_search.Text = "";
            VisibilityLayout(ll_search, false);
            VisibilityLayout(ll_main, true);
        }

        void Ll_back_to_main_Click(object sender, EventArgs e)
        {
            // Unlike ResetForm, this keeps the search text and results for the next time the panel
            // opens.
            VisibilityLayout(ll_search, false);
            VisibilityLayout(ll_main, true);
        }

        void Ll_from_Click(object sender, EventArgs e)
        {
            CurrentFeature = Feature.From;
            // Shows the search panel in place of the form; the choice of field is remembered for
            // Row_Click.
            VisibilityLayout(ll_search, true);
            VisibilityLayout(ll_main, false);
        }

        void Ll_to_Click(object sender, EventArgs e)
        {
            CurrentFeature = Feature.To;
            VisibilityLayout(ll_search, true);
            VisibilityLayout(ll_main, false);
        }

        void Ll_date_Click(object sender, EventArgs e)
        {
            CurrentFeature = Feature.Date;

            // With the legacy ShowDialog API, Android builds the dialog through OnCreateDialog the
            // first time an id is shown and reuses it afterwards.
            ShowDialog(DATE_DIALOG_ID);
        }

        void Ll_time_Click(object sender, EventArgs e)
        {
            CurrentFeature = Feature.Time;

            ShowDialog(TIME_DIALOG_ID);
        }

        void UpdateTimeDisplay()
        {
            // The hour is not padded but the minute is; for example, hour 9 and minute 5 show as
            // "9:05".
            string time = $"{hour }:{minute.ToString().PadLeft(2, '0')}";

            txt_time.Text = time;
        }

        void UpdateDateDisplay()
        {
            // Only the calendar dates are compared, so any time of day still reads as Today or
            // Tomorrow; other days use the current culture's short date pattern.
            if (date.Date == DateTime.Now.Date)
            {
                txt_date.Text = "Today";    
            }
            else if (date.Date == DateTime.Now.AddDays(1).Date)
            {
                txt_date.Text = "Tomorrow";
            }
            else
            {
                txt_date.Text = date.ToString("d");
            }
        }


        void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Stores the picked day; the picker supplies only the date part.
            date = e.Date;
            UpdateDateDisplay();
        }

        //For timepiker
        void TimePickerCallback(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // HourOfDay is always 0–23, even though the dialog shows a 12-hour clock.
            hour = e.HourOfDay;
            minute = e.Minute;
            UpdateTimeDisplay();
        }

        protected override Dialog OnCreateDialog(int id)
        {
            int year = date.Year;
            int month = date.Month;
            int day = date.Day;

            switch (id)
            {
                case DATE_DIALOG_ID:
                    // DatePickerDialog counts months from zero, hence month - 1; for example,
                    // March (3) is passed as 2.
                    return new DatePickerDialog(this, OnDateSet, year, month - 1, day);

                case TIME_DIALOG_ID:
                    // false asks for a 12-hour display with AM/PM; the callback still receives the
                    // 24-hour value.
                    return new TimePickerDialog(this, TimePickerCallback, hour, minute, false);
            }
            // Any other id gets no dialog.
            return null;
        }

    }
}
