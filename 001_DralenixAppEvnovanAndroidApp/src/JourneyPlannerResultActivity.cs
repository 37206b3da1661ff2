/*
 * Shows planned journeys between two places and lets the user change the query and plan again. On
 * creation it reads the origin, destination, date, hour and minute from the intent, builds the
 * editable header and the place picker, then asks the journey service for a plan off the UI thread
 * and renders each route as a tappable row. Tapping the from or to field records which end is
 * being edited in CurrentFeature and swaps to the search panel. Picking a suggested or searched
 * place writes its name and "lat,long" back to that end. Pressing search launches a fresh instance
 * of this same activity with the edited values, while tapping a route serializes it to JSON and
 * opens the detail activity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Views;
using System.Threading.Tasks;
using System.Threading;
using Android.Views.InputMethods;
using Android.Content;
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using Android.Text;
using Dralenix.App.Services;
using System.Diagnostics;
using Java.IO;

namespace Dralenix.App.Evnovan.AndroidApp
{
    /// <summary>
    /// Portrait-only and not a launcher entry, so this screen is reached only through an intent
    /// that carries the journey extras read in OnCreate.
    /// </summary>
    [Activity(Label = "Evnovan Surrey", MainLauncher = false, Icon = "@drawable/icon", Theme = "@android:style/Theme.Holo.Light", ScreenOrientation = ScreenOrientation.Portrait)]
    public class JourneyPlannerResultActivity : BaseActivityWithLocation
    {
        /// <summary>
        /// Location strings passed to JourneyPlan and forwarded to the detail activity; when set by
        /// a picked place they have the form "lat,long".
        /// </summary>
        string fromLocation = string.Empty;
        string toLocation = string.Empty;
        string fromName = string.Empty;
        string toName = string.Empty;
        /// <summary>
        /// Defaults to now with hour 9 and minute 0, and these stay in place whenever the intent
        /// extras are missing or fail to parse.
        /// </summary>
        DateTime date = DateTime.Now;
        int hour = 9;
        /// <summary>
        /// Set by the from, to, date and time click handlers; Row_Click reads it to decide which
        /// end of the journey a picked place fills.
        /// </summary>
        Feature CurrentFeature;
        LinearLayout ll_main;

        int minute;

        LinearLayout ll_journey_input;
        LinearLayout ll_from;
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
        LinearLayout ll_defaultList;
        LinearLayout ll_searchList;
        LinearLayout ll_suggested;
        LinearLayout ll_search_container;
        EditText et_search;
        Button btn_search;
        LinearLayout ll_switch;
        /// <summary>
        /// Guard that keeps PerformSearch from starting a second search while one is still running
        /// or within its one-second cool-down.
        /// </summary>
        bool searching;

        /// <summary>
        /// Values compared with PlacesResult.Type in AddPlaceResultItem to choose a row icon;
        /// PlaceLocation is also the type given to the "Current Location" entry.
        /// </summary>
        const string PlaceBusStop = "bus-stop";
        const string PlaceLocality = "locality";
        const string PlaceStreet = "street";
        const string PlaceLocation = "postcode";
        const string PlacePOI = "full";

        /// <summary>
        /// Ids passed to ShowDialog and matched in OnCreateDialog to choose a date or a time
        /// picker.
        /// </summary>
        const int DATE_DIALOG_ID = 0;
        const int TIME_DIALOG_ID = 1;

        LinearLayout ll_journey_result;
        /// <summary>
        /// The whole plan returned by the service; row view Ids index into its Routes list, so it
        /// must stay unchanged while rows are shown.
        /// </summary>
        Dralenix.App.Services.Models.Api.Response.JourneyResultModel JourneyFound;
        Dralenix.App.Services.Models.Api.Response.JourneyPlanner currentJourney;
        /// <summary>
        /// Route index of the last tapped row, kept together with currentJourney.
        /// </summary>
        int currentJourneyId;

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // Android requires window features to be requested before SetContentView, so this call
            // has to come first.
            RequestWindowFeature(WindowFeatures.NoTitle);

            try
            {
                SetContentView(Resource.Layout.JourneyPlannerResult);
                fromName = Intent.GetStringExtra("fromName") ?? string.Empty;
                fromLocation = Intent.GetStringExtra("from") ?? string.Empty;
                toName = Intent.GetStringExtra("toName") ?? string.Empty;
                toLocation = Intent.GetStringExtra("to") ?? string.Empty;
                // The parses run in order inside one try block, so a missing or malformed "date"
                // skips the hour and minute parses as well. For example, with no extras at all,
                // date stays now, hour stays 9 and minute stays 0, and both names and locations
                // stay empty.
                date = DateTime.Parse(Intent.GetStringExtra("date"));
                hour = int.Parse(Intent.GetStringExtra("hour"));
                minute = int.Parse(Intent.GetStringExtra("minute"));
            }
            catch (Exception)
            { }

            // InitializeLoading reads the fields set above into the header, so it has to run after
            // the extras are parsed and before the plan request starts.
            InitializeLoading();
            StartInit();
        }

        private void InitializeLoading()
        {
            // Assigns the progress dialog to a field that is not declared in this class, so it
            // comes from the base activity. Loaded and loading.Hide later dismiss this dialog.
            loading = ProgressDialog.Show(this, "Please wait...", "Loading...", true);

            ll_main = FindViewById<LinearLayout>(Resource.Id.ll_main);
            ll_journey_result = FindViewById<LinearLayout>(Resource.Id.ll_journey_result);
            ll_journey_input = FindViewById<LinearLayout>(Resource.Id.ll_journey_input);

            var inflater = LayoutInflater.From(this);
            // The header is inflated detached (null root), so its controls are looked up on this
            // view rather than on the activity until it is attached at the end of this method.
            var view = inflater.Inflate(Resource.Layout.JourneyPlanerHero, null, false);

            ll_from = view.FindViewById<LinearLayout>(Resource.Id.ll_from);
            txt_from = view.FindViewById<TextView>(Resource.Id.txt_from);
            txt_from.Clickable = true;
            txt_from.Click += Ll_from_Click;
            txt_from_location = view.FindViewById<TextView>(Resource.Id.txt_from_location);

            // The header starts filled with the journey being shown, so editing one end and
            // searching again keeps the other end.
            txt_from.Text = fromName;
            txt_from_location.Text = fromLocation;

            ll_to = view.FindViewById<LinearLayout>(Resource.Id.ll_to);
            txt_to = view.FindViewById<TextView>(Resource.Id.txt_to);
            txt_to.Clickable = true;
            txt_to.Click += Ll_to_Click;
            txt_to_location = view.FindViewById<TextView>(Resource.Id.txt_to_location);

            txt_to.Text = toName;
            txt_to_location.Text = toLocation;

            ll_date = view.FindViewById<LinearLayout>(Resource.Id.ll_date);
            txt_date = view.FindViewById<TextView>(Resource.Id.txt_date);
            txt_date.Clickable = true;
            txt_date.Click += Ll_date_Click;
            ll_time = view.FindViewById<LinearLayout>(Resource.Id.ll_time);
            txt_time = view.FindViewById<TextView>(Resource.Id.txt_time);
            txt_time.Clickable = true;
            txt_time.Click += Ll_time_Click;

            // Both display helpers write into txt_time and txt_date, so they can run only after
            // those views are found above.
            UpdateTimeDisplay();
            UpdateDateDisplay();

            ll_switch = view.FindViewById<LinearLayout>(Resource.Id.ll_switch);
            ll_switch.Clickable = true;
            ll_switch.Click += Ll_switch_Click;

            //OnBackViewClick
            ll_back = view.FindViewById<LinearLayout>(Resource.Id.ll_back);
            ll_back.Clickable = true;
            ll_back.Click += Btn_back_Click;

            // These panels live in the activity layout, not in the inflated header, so they are
            // found through the activity itself.
            ll_search = FindViewById<LinearLayout>(Resource.Id.ll_search);
            ll_back_to_main = FindViewById<LinearLayout>(Resource.Id.ll_back_to_main);
            ll_back_to_main.Clickable = true;
            ll_back_to_main.Click += Ll_back_to_main_Click;

            btn_search = view.FindViewById<Button>(Resource.Id.btn_search);
            btn_search.Click += Btn_search_Click;

            // Clearing first means the placeholder content is replaced rather than stacked under
            // the header.
            ll_journey_input.RemoveAllViews();
            ll_journey_input.AddView(view);

            ll_suggested = FindViewById<LinearLayout>(Resource.Id.ll_suggested);
            ll_search_container = FindViewById<LinearLayout>(Resource.Id.ll_search_container);

            ll_defaultList = FindViewById<LinearLayout>(Resource.Id.ll_default);
            ll_searchList = FindViewById<LinearLayout>(Resource.Id.ll_search_list);

            et_search = FindViewById<EditText>(Resource.Id.et_search);

            //OnSearchViaEnter
            et_search.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
            // Single-line input makes Enter raise an editor action instead of inserting a newline,
            // and Et_search_EditorAction turns that action into a search.
            et_search.SetLines(1);
            et_search.SetMaxLines(1);
            et_search.SetSingleLine(true);
            et_search.SetRawInputType(InputTypes.TextFlagNoSuggestions);
            et_search.EditorAction += Et_search_EditorAction;

            SetDefaultList();

            // The search results container stays hidden until Search fills it.
            VisibilityLayout(ll_search_container, false);
        }

        /// <summary>
        /// Swaps both the display names and the location strings, so each name stays paired with
        /// its own coordinates.
        /// </summary>
        private void Ll_switch_Click(object sender, EventArgs e)
        {
            var newFrom = txt_from.Text;
            var newFromLocation = txt_from_location.Text;

            txt_from.Text = txt_to.Text;
            txt_from_location.Text = txt_to_location.Text;

            txt_to.Text = newFrom;
            txt_to_location.Text = newFromLocation;
        }

        private void UpdateTimeDisplay()
        {
            // Only the minute is padded, so hour 9 and minute 5 give "9:05", while hour 14 and
            // minute 30 give "14:30".
            var timeStr = $"{hour}:{minute.ToString().PadLeft(2, '0')}";
            txt_time.Text = timeStr;
        }

        private void UpdateDateDisplay()
        {
            // Compares the date parts only, so any time of day on the current date shows "Today".
            // Other days use the current culture's short date pattern.
            if (date.Date == DateTime.Now.Date)
                txt_date.Text = "Today";
            else if (date.Date == DateTime.Now.AddDays(1).Date)
                txt_date.Text = "Tomorrow";
            else
                txt_date.Text = date.ToString("d");
        }

        void Et_search_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Marked unhandled by default, so editor actions not in the list below keep their
            // normal behaviour.
            e.Handled = false;
            // Unspecified is included because a hardware Enter key can report no specific action.
            if (e.ActionId == Android.Views.InputMethods.ImeAction.Send
                || e.ActionId == Android.Views.InputMethods.ImeAction.Search
                || e.ActionId == Android.Views.InputMethods.ImeAction.Unspecified
                || e.ActionId == Android.Views.InputMethods.ImeAction.Done
                || e.ActionId == Android.Views.InputMethods.ImeAction.Go)
            {
                EditText v = (EditText)sender;
                // PerformSearch is started without being awaited, so the keyboard is hidden at
                // once while the search carries on.
                PerformSearch();

                // Hide the keyboard
                var inputManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
                inputManager.HideSoftInputFromWindow(et_search.WindowToken, HideSoftInputFlags.None);
                e.Handled = true;
            }
        }

        private void SetDefaultList()
        {
            // Marshalled to the UI thread because it adds views and this method may be reached
            // from any thread.
            RunOnUiThread(() =>
            {
                this.ll_defaultList.RemoveAllViews();

                List<Services.Models.Api.Response.PlacesResult> NearPlaces = new List<Services.Models.Api.Response.PlacesResult>();

                // The device position is formatted with the invariant culture so the decimal
                // separator is always '.'; Row_Click later joins latitude and longitude with a
                // comma, and a comma decimal separator would make that string ambiguous.
                if (AppService.HasLocation)
                {
                    NearPlaces.Add(
                        new Services.Models.Api.Response.PlacesResult
                        {
                            Name = "Current Location",
                            Coords = new Services.Models.Api.Response.LatitudeLongitude
                            {
                                Latitude = AppService._currentLocation.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                Longitude = AppService._currentLocation.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture)
                            },
                            Type = PlaceLocation
                        });
                }

                // The fixed suggestions below always follow the optional current location, in this
                // order, and the row Ids are assigned in the same order.
                NearPlaces.Add(
                    new Services.Models.Api.Response.PlacesResult
                    {
                        Name = "Addlestone Train Station",
                        Coords = new Services.Models.Api.Response.LatitudeLongitude
                        {
                            Latitude = "51.3727784",
                            Longitude = "-0.484543988"
                        },
                        Type = PlaceLocality
                    });

                NearPlaces.Add(
                   new Services.Models.Api.Response.PlacesResult
                   {
                       Name = "Chertsey Train Station",
                       Coords = new Services.Models.Api.Response.LatitudeLongitude
                       {
                           Latitude = "51.38736342",
                           Longitude = "-0.50829378"
                       },
                       Type = PlaceLocality
                   });

                NearPlaces.Add(
                   new Services.Models.Api.Response.PlacesResult
                   {
                       Name = "Esher Train Station",
                       Coords = new Services.Models.Api.Response.LatitudeLongitude
                       {
                           Latitude = "51.38102697",
                           Longitude = "-0.354722553"
                       },
                       Type = PlaceLocality
                   });

                NearPlaces.Add(
                   new Services.Models.Api.Response.PlacesResult
                   {
                       Name = "Hersham",
                       Coords = new Services.Models.Api.Response.LatitudeLongitude
                       {
                           Latitude = "51.37601471",
                           Longitude = "-0.390738273"
                       },
                       Type = PlaceLocality
                   });

                NearPlaces.Add(
                   new Services.Models.Api.Response.PlacesResult
                   {
                       Name = "Heathrow Bus Station",
                       Coords = new Services.Models.Api.Response.LatitudeLongitude
                       {
                           Latitude = "51.47168294",
                           Longitude = "-0.452543064"
                       },
                       Type = PlaceLocality
                   });

                NearPlaces.Add(
                   new Services.Models.Api.Response.PlacesResult
                   {
                       Name = "Kingston Bus Station",
                       Coords = new Services.Models.Api.Response.LatitudeLongitude
                       {
                           Latitude = "51.41239148",
                           Longitude = "-0.298534304"
                       },
                       Type = PlaceLocality
                   });

                NearPlaces.Add(
                   new Services.Models.Api.Response.PlacesResult
                   {
                       Name = "Staines Bus Station",
                       Coords = new Services.Models.Api.Response.LatitudeLongitude
                       {
                           Latitude = "51.432485",
                           Longitude = "-0.509129"
                       },
                       Type = PlaceLocality
                   });

                NearPlaces.Add(
                   new Services.Models.Api.Response.PlacesResult
                   {
                       Name = "Staines Train Station",
                       Coords = new Services.Models.Api.Response.LatitudeLongitude
                       {
                           Latitude = "51.43350277",
                           Longitude = "-0.503252149"
                       },
                       Type = PlaceLocality
                   });

                NearPlaces.Add(
                   new Services.Models.Api.Response.PlacesResult
                   {
                       Name = "Shepperton Train Station",
                       Coords = new Services.Models.Api.Response.LatitudeLongitude
                       {
                           Latitude = "51.39667467",
                           Longitude = "-0.446996918"
                       },
                       Type = PlaceLocality
                   });

                NearPlaces.Add(
                   new Services.Models.Api.Response.PlacesResult
                   {
                       Name = "Woking Train Station",
                       Coords = new Services.Models.Api.Response.LatitudeLongitude
                       {
                           Latitude = "51.31914976",
                           Longitude = "-0.555985677"
                       },
                       Type = PlaceLocality
                   });

                int id = 0;
                if (NearPlaces == null || NearPlaces.Count == 0)
                {
                    VisibilityLayout(ll_suggested, false);
                    return;
                }

                // Each row gets its list position as its view Id, so with a current location the
                // first row has Id 0 and the fixed places have Ids 1 to 10.
                foreach (var place in NearPlaces)
                {
                    AddPlaceResultItem(place, ll_defaultList, id);
                    id++;
                }
            });
        }

        /// <summary>
        /// The flag is set synchronously before the first await, so a second call made on the same
        /// thread returns without doing anything.
        /// </summary>
        async Task PerformSearch()
        {
            if (!searching)
            {
                searching = true;
                RunOnUiThread(() =>
                {
                    // The dialog is stored in the shared loading field, replacing any reference to
                    // an earlier dialog.
                    loading = ProgressDialog.Show(this, "Please wait...", "Searching...", true);
                });

                await Task.Run(() =>
                {
                    Search(et_search.Text);
                });

                RunOnUiThread(() =>
                {
                    // Called once the background work has returned; Search also calls Loaded and
                    // hides the dialog itself.
                    Loaded();
                });

                // The delay is awaited, so the thread that resumes here (the UI thread, when the
                // search came from the editor) is not blocked while the flag stays set.
                await Task.Delay(1000);
                searching = false;
            }
        }

        /// <summary>
        /// Queries town suggestions with the current text of the search box, then rebuilds
        /// ll_searchList on the UI thread.
        /// </summary>
        async Task Search(string text)
        {
            try
            {
                Services.DraleNixService api = new Services.DraleNixService("https://journeys.example", "YOUR_API_KEY");
                var result = await api.TownSuggestions(et_search.Text);

                RunOnUiThread(() =>
                {
                    // Old results are cleared before new rows are added, so each search shows only
                    // its own results.
                    ll_searchList.RemoveAllViews();

                    // A row list is built only for a successful, non-empty result. A failed call,
                    // a null result or an empty list all fall through to a single "no result" row,
                    // so the container never opens blank.
                    if (result.Success && result.Result != null && result.Result.Results != null && result.Result.Results.Count > 0)
                    {
                        int id = 0;
                        foreach (var place in result.Result.Results)
                        {
                            AddPlaceResultItem(place, ll_searchList, id);
                        }
                    }
                    else
                    {
                        var inflater = LayoutInflater.From(this);
                        var view = inflater.Inflate(Resource.Layout.RowLineInformationNoResult, null, false);

                        ll_searchList.AddView(view);
                    }

                    // This is the point where the container hidden in InitializeLoading is shown.
                    VisibilityLayout(ll_search_container, true);
                });
            }
            catch (Exception)
            { }

            // Runs after both the success path and a caught exception, so the progress dialog is
            // dismissed in either case.
            RunOnUiThread(() =>
            {
                Loaded();
                loading.Hide();
            });
        }

        /// <summary>
        /// Builds one place row and appends it to the given layout. The place's name and
        /// coordinates are stored in the row's own text views, so Row_Click can read them back from
        /// the tapped view without a separate list.
        /// </summary>
        private void AddPlaceResultItem(Services.Models.Api.Response.PlacesResult item, LinearLayout layout, int id)
        {
            var inflater = LayoutInflater.From(this);
            var view = inflater.Inflate(Resource.Layout.RowNearbySearch, null, false);

            view.Id = id;
            var ic_map = view.FindViewById<ImageView>(Resource.Id.ic_map);
            var row_nearby_search_label = view.FindViewById<TextView>(Resource.Id.row_nearbysearch_label);
            row_nearby_search_label.SetText(item.Name, TextView.BufferType.Normal);

            var lblLat = view.FindViewById<TextView>(Resource.Id.txt_latitude);
            lblLat.SetText(item.Coords.Latitude, TextView.BufferType.Normal);
            var lblLong = view.FindViewById<TextView>(Resource.Id.txt_longitude);
            lblLong.SetText(item.Coords.Longitude, TextView.BufferType.Normal);

            // The default icon covers types that no case matches; for example "street" selects
            // nearby_street, while an unlisted type such as "station" keeps transport.
            int icon = Resource.Drawable.transport;
            switch (item.Type)
            {
                case PlaceLocation:
                    icon = Resource.Drawable.nearby_location;
                    break;
                case PlaceBusStop:
                    icon = Resource.Drawable.nearby_bus_stop;
                    break;
                case PlaceLocality:
                    icon = Resource.Drawable.transport;
                    break;
                case PlaceStreet:
                    icon = Resource.Drawable.nearby_street;
                    break;
                case PlacePOI:
                    icon = Resource.Drawable.nearby_poi;
                    break;
            }
            ic_map.SetImageResource(icon);

            view.Clickable = true;
            view.Click += Row_Click;

            layout.AddView(view);
        }

        private void Btn_search_Click(object sender, EventArgs e)
        {
            var from = txt_from_location.Text;
            var to = txt_to_location.Text;

            // Only the location strings are checked, so a journey may be searched with blank
            // display names but not with a blank end.
            if (string.IsNullOrEmpty(from) || string.IsNullOrEmpty(to))
            {
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, "Please complete the form", ToastLength.Short).Show();
                });

                return;
            }

            // Restarts this same activity rather than refreshing in place, so the new plan is
            // requested by the new instance's OnCreate. The extra keys must match the ones read
            // there.
            var results = new Intent(this, typeof(JourneyPlannerResultActivity));
            results.PutExtra("fromName", Convert.ToString(txt_from.Text));
            results.PutExtra("from", Convert.ToString(from));
            results.PutExtra("toName", Convert.ToString(txt_to.Text));
            results.PutExtra("to", Convert.ToString(to));
            // Convert.ToString uses the current culture and DateTime.Parse in OnCreate reads with
            // the current culture as well, so the value can be parsed back on the same device.
            results.PutExtra("date", Convert.ToString(date));
            results.PutExtra("hour", Convert.ToString(hour));
            results.PutExtra("minute", Convert.ToString(minute));

            this.StartActivity(results);
        }
        private async Task Ll_search_term_Click(object sender, EventArgs e)
        {
            PerformSearch();
        }

        void Row_Click(object sender, EventArgs e)
        {
            // The sender is a row built by AddPlaceResultItem, whose label and coordinate views
            // hold the picked place.
            View v = (View)sender;
            var valueName = v.FindViewById<TextView>(Resource.Id.row_nearbysearch_label);
            var valueLat = v.FindViewById<TextView>(Resource.Id.txt_latitude);
            var valueLong = v.FindViewById<TextView>(Resource.Id.txt_longitude);

            // With any other CurrentFeature neither end changes, but the form is still reset
            // below.
            if (CurrentFeature == Feature.From)
            {
                txt_from.Text = valueName.Text;
                // The coordinates are joined as they were stored, for example "51.3727784" and
                // "-0.484543988" give "51.3727784,-0.484543988".
                txt_from_location.Text = $"{valueLat.Text},{valueLong.Text}";
            }
            else if (CurrentFeature == Feature.To)
            {
                txt_to.Text = valueName.Text;
                txt_to_location.Text = $"{valueLat.Text},{valueLong.Text}";
            }

            ResetForm();
        }

        /// <summary>
        /// Clears the search text and results before returning to the main panel, so the next from
        /// or to search starts empty.
        /// </summary>
        private void ResetForm()
        {
            ll_searchList.RemoveAllViews();
            et_search.Text = "";

            VisibilityLayout(ll_search, false);
            VisibilityLayout(ll_main, true);
        }

        /// <summary>
        /// Unlike ResetForm, this leaves the search text and results in place for the next time the
        /// panel opens.
        /// </summary>
        private void Ll_back_to_main_Click(object sender, EventArgs e)
        {
            VisibilityLayout(ll_search, false);
            VisibilityLayout(ll_main, true);
        }

        private void Ll_from_Click(object sender, EventArgs e)
        {
            // Recorded before the panel opens, because Row_Click relies on it to decide which end
            // a picked place fills.
            CurrentFeature = Feature.From;

            VisibilityLayout(ll_search, true);
            VisibilityLayout(ll_main, false);
        }

        private void Ll_to_Click(object sender, EventArgs e)
        {
            CurrentFeature = Feature.To;

            VisibilityLayout(ll_search, true);
            VisibilityLayout(ll_main, false);
        }

        private void Ll_date_Click(object sender, EventArgs e)
        {
            CurrentFeature = Feature.Date;

            // ShowDialog calls OnCreateDialog with this id to build the dialog on first use.
            ShowDialog(DATE_DIALOG_ID);
        }

        private void Ll_time_Click(object sender, EventArgs e)
        {
            CurrentFeature = Feature.Time;

            ShowDialog(TIME_DIALOG_ID);
        }

        void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Only the date is replaced here; hour and minute are kept in their own fields and
            // sent to the service separately.
            date = e.Date;
            UpdateDateDisplay();
        }

        void TimePickerCallback(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // HourOfDay runs from 0 to 23 whatever display mode the picker uses, so hour always
            // holds a 24-hour value.
            hour = e.HourOfDay;
            minute = e.Minute;
            UpdateTimeDisplay();
        }

        protected override Dialog OnCreateDialog(int id)
        {
            switch (id)
            {
                case DATE_DIALOG_ID:
                    // DatePickerDialog takes a zero-based month, so March (3) is passed as 2; the
                    // returned e.Date is a normal DateTime.
                    return new DatePickerDialog(this, OnDateSet, date.Year, date.Month - 1, date.Day);
                case TIME_DIALOG_ID:
                    // The false argument selects 12-hour display in the picker; the value is still
                    // stored as a 24-hour hour.
                    return new TimePickerDialog(this, TimePickerCallback, hour, minute, false);
            }
            // Any id other than the two dialog ids yields no dialog.
            return null;
        }

        /// <summary>
        /// Moves the plan request off the UI thread; Init marshals its own view changes back with
        /// RunOnUiThread.
        /// </summary>
        private async void StartInit()
        {
            try
            {
                await Task.Run(() =>
                {
                    Init();
                });
            }
            catch (Exception)
            { }
        }

        private async void Init()
        {
            try
            {
                // IsOnline comes from the base activity; when it is false no request is made and a
                // message row replaces the results.
                if (!IsOnline)
                {
                    RunOnUiThread(() =>
                    {
                        ll_journey_result.RemoveAllViews();
                        this.EmptyItem(ll_journey_result, "Not currently online", false);
                    });
                }
                else
                {
                    Services.DraleNixService api = new Services.DraleNixService("https://journeys.example", "YOUR_API_KEY");
                    // Sends the raw location strings from the intent together with the date, hour
                    // and minute fields.
                    var result = await api.JourneyPlan(this.fromLocation, this.toLocation, this.date, hour, minute);
                    if (result.Success)
                    {
                        // Stored before DisplaySearchResult runs, because that method and
                        // Journey_result_click both read JourneyFound.
                        this.JourneyFound = result.Result;
                        DisplaySearchResult();
                    }
                    else
                        RunOnUiThread(() =>
                        {
                            // On failure the service's messages are turned into a single text and
                            // shown as an empty item.
                            this.EmptyItem(ll_journey_result, Services.Helpers.StringHelper.ErrorMessage(result.Messages), false);
                        });
                }
            }
            catch (Exception)
            { }

            // Runs after every branch, including a caught exception, so the loading state always
            // ends.
            RunOnUiThread(() =>
            {
                InitBack();
                Loaded();
            });
        }

        /// <summary>
        /// Rebuilds the route list from JourneyFound on the UI thread, one row per shown route, or
        /// a single message row when none is shown.
        /// </summary>
        private void DisplaySearchResult()
        {
            RunOnUiThread(() =>
            {
                ll_journey_result.RemoveAllViews();
                int id = 0;

                if (JourneyFound != null && JourneyFound.Routes.Count > 0)
                {
                    // The main panel is made visible only when there is at least one route to
                    // list.
                    VisibilityLayout(ll_main, true);

                    foreach (var search in JourneyFound.Routes)
                    {
                        // A route is shown when it has one leg, or when its second leg's friendly
                        // name differs from its first. For example, legs named "X1" and "X1" are
                        // skipped, while "X1" followed by "35" is shown.
                        if (search.Leg2LineDetails == null || (search.Leg2LineDetails != null && search.Leg2LineDetails.LineFriendlyName != search.LineDetails.LineFriendlyName))
                        {
                            var inflater = LayoutInflater.From(this);
                            var view = inflater.Inflate(Resource.Layout.RowJourneyPlannerResult, null, false);

                            // IndexOf gives the position in the full Routes list, not the count of
                            // shown rows, so when route 1 is skipped the shown rows get Ids 0 and
                            // 2 and still map to the right routes.
                            view.Id = JourneyFound.Routes.IndexOf(search);

                            // Walk markers are hidden for a missing walk or one under two minutes;
                            // a 1-minute walk is hidden and a 2-minute walk is shown.
                            if (search.StartWalkDetails == null || search.StartWalkDetails.WalkInMinutes < 2)
                            {
                                var indicator_start_1 = view.FindViewById<ImageView>(Resource.Id.indicator_start_1);
                                indicator_start_1.Visibility = ViewStates.Gone;

                                var indicator_start_2 = view.FindViewById<ImageView>(Resource.Id.indicator_start_2);
                                indicator_start_2.Visibility = ViewStates.Gone;
                            }

                            if (search.EndWalkDetails == null || search.EndWalkDetails.WalkInMinutes < 2)
                            {
                                // The end2 and end1 views are both hidden here.
                                var indicator_end2 = view.FindViewById<ImageView>(Resource.Id.indicator_end2);
                                indicator_end2.Visibility = ViewStates.Gone;

                                var indicator_end1 = view.FindViewById<ImageView>(Resource.Id.indicator_end1);
                                indicator_end1.Visibility = ViewStates.Gone;
                            }

                            var startBusLine1 = view.FindViewById<TextView>(Resource.Id.out_bus_linename1);
                            // With no second leg, the connecting markers and the second line name
                            // are removed from the row.
                            if (search.Leg2LineDetails == null)
                            {
                                var indicator_middle = view.FindViewById<ImageView>(Resource.Id.indicator_middle);
                                indicator_middle.Visibility = ViewStates.Gone;

                                var indicator_middle2 = view.FindViewById<ImageView>(Resource.Id.indicator_middle2);
                                indicator_middle2.Visibility = ViewStates.Gone;

                                startBusLine1.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                startBusLine1.Text = search.Leg2LineDetails.LineFriendlyName;
                            }

                            var startBusLine = view.FindViewById<TextView>(Resource.Id.outbus_linename1);
                            startBusLine.Text = search.LineDetails.LineFriendlyName;

                            var out_depart_time = view.FindViewById<TextView>(Resource.Id.out_depart_time);
                            // "HH:mm" is a 24-hour format, so a 14:05 departure shows "14:05"
                            // whatever the device's 12/24-hour setting.
                            out_depart_time.SetText(search.DepartTime.ToString("HH:mm"), TextView.BufferType.Normal);

                            var out_arrive_time = view.FindViewById<TextView>(Resource.Id.out_arrive_time);
                            out_arrive_time.SetText(search.ArriveTime.ToString("HH:mm"), TextView.BufferType.Normal);

                            var txt_from_location = view.FindViewById<TextView>(Resource.Id.txt_from_location);
                            txt_from_location.SetText($"from {search.FromBusStopDetails.DisplayName}", TextView.BufferType.Normal);

                            var txt_result_time = view.FindViewById<TextView>(Resource.Id.txt_result_time);
                            // The duration is the TimeSpan between arrival and departure, turned
                            // into text by DateTimeUtil.Time.
                            txt_result_time.SetText(Services.Utils.DateTimeUtil.Time(search.ArriveTime - search.DepartTime), TextView.BufferType.Normal);

                            view.Clickable = true;
                            view.Click += Journey_result_click;

                            ll_journey_result.AddView(view);
                            // Counts the rows actually added; it is not used for view Ids and only
                            // decides whether the empty message appears below.
                            id++;
                        }
                    }
                }

                // Covers both an empty route list and a list where every route was skipped by the
                // filter above.
                if (id == 0)
                {
                    EmptyItem(ll_journey_result, "No results have been found", false);
                }
            });
        }

        private void Journey_result_click(object sender, EventArgs e)
        {
            View v = (View)sender;
            var id = v.Id;
            currentJourneyId = id;
            // The row's view Id is its route's index in JourneyFound.Routes.
            currentJourney = JourneyFound.Routes[id];

            var results = new Intent(this, typeof(JourneyPlannerResultDisplayActivity));
            // The chosen route is passed as Json.NET text, so the detail activity has to
            // deserialize it into the same model type.
            results.PutExtra("currentJourney", JsonConvert.SerializeObject(currentJourney));
            // Forwards the fields read from this activity's intent, not the header's text views,
            // so edits made in the header without searching are not carried over.
            results.PutExtra("from", fromLocation);
            results.PutExtra("fromName", fromName);
            results.PutExtra("to", toLocation);
            results.PutExtra("toName", toName);

            this.StartActivity(results);
        }
    }
}
