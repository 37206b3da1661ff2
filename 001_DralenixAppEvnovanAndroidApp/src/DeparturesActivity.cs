/*
 * Shows upcoming departures for one bus stop, identified by an ATCO code passed in the intent, and
 * lets the user save the stop as a favourite. A place passed as JSON is recorded in app storage as
 * soon as the activity is created. Init loads the list from the departures service and builds one
 * row per departure. Each row's view Id is its index in the departures field, which OnClick uses
 * to open BusStopsActivity for that line and direction. The save toggle and OnResume both read the
 * saved state of the same place from AppStorageService.Buses.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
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
using Dralenix.App.Services.Models;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Utils;
using Newtonsoft.Json;

namespace Dralenix.App.Evnovan.AndroidApp
{
    [Activity(Label = "Evnovan Surrey", Icon = "@drawable/icon", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyTheme.Splash")]
    public class DeparturesActivity : BaseActivity, View.IOnClickListener
    {
        LinearLayout ll_main;
        LinearLayout ll_defaultList;
        TextView txt_page_title;

        string atcocode;
        string stopName;

        /// <summary>
        /// Replaced each time LoadList shows results; row view Ids index into this list, so the two
        /// must stay in step.
        /// </summary>
        List<DepartureInformation> departures = new List<DepartureInformation>();
        /// <summary>
        /// Set only when the "place" extra carries JSON; the save toggle and its label are keyed on
        /// its AtcoCode.
        /// </summary>
        PlacesResult place;

        LinearLayout ll_save;
        TextView txt_save;
        LinearLayout rl_1;

        APIUser user;

        /// <summary>
        /// Refreshes the Save/Saved label from storage on every resume. The null checks matter
        /// because OnResume first runs before the posted Init has found txt_save.
        /// </summary>
        protected override void OnResume()
        {
            if (place != null && txt_save != null)
            {
                if (AppStorageService.Buses.IsPlaceSaved(place.AtcoCode))
                {
                    txt_save.Text = "Saved";
                    txt_save.SetTextColor(Color.LightGray);
                }
                else
                {
                    txt_save.Text = "Save";
                    txt_save.SetTextColor(Color.White);
                }
            }

            base.OnResume();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.Departures);

            // Missing extras become empty strings, so the later IsNullOrEmpty checks cover both
            // absent and empty values.
            atcocode = Intent.GetStringExtra("atcocode") ?? string.Empty;
            stopName = Intent.GetStringExtra("stopName") ?? string.Empty;
            var place = Intent.GetStringExtra("place") ?? string.Empty;

            if (!string.IsNullOrEmpty(place))
            {
                this.place = JsonConvert.DeserializeObject<PlacesResult>(place);
                // The deserialized place is added to bus storage straight away, before the user
                // taps Save.
                AppStorageService.Buses.Add(this.place, false);
            }

            InitializeLoading();

            // With no stop code the activity starts BusServiceActivity and then carries on to
            // StartInit.
            if (string.IsNullOrEmpty(atcocode))
            {
                StartActivity(typeof(BusServiceActivity));
            }

            StartInit();
        }

        void InitializeLoading()
        {
            loading = ProgressDialog.Show(this, "Please wait...", "Loading...", true);
            txt_page_title = FindViewById<TextView>(Resource.Id.textview_title);
            txt_page_title.Text = string.Format("{0}", stopName);

            ll_main = FindViewById<LinearLayout>(Resource.Id.linearlayout_main);
            ll_loading = FindViewById<LinearLayout>(Resource.Id.linearlayout_loading);
            VisibilityLayout(ll_loading, true);
            VisibilityLayout(ll_main, false);
        }

        void ViewLoaded()
        {
            Loaded();
            VisibilityLayout(ll_loading, false);
            VisibilityLayout(ll_main, true);
        }

        /// <summary>
        /// Posts Init to the UI thread through Task.Run, so view setup runs after OnCreate returns.
        /// </summary>
        async Task StartInit()
        {
            await Task.Run(() =>
            {
                RunOnUiThread(Init);
            });
        }

        /// <summary>
        /// Sets up the back control and bottom bar, starts the list load (which continues
        /// asynchronously), then wires the save toggle and sets its first label.
        /// </summary>
        void Init()
        {
            InitBack();

            rl_1 = FindViewById<LinearLayout>(Resource.Id.include_bottom_bar);
            InitBottomBar(rl_1, (int)Pages.NONE);

            ll_defaultList = FindViewById<LinearLayout>(Resource.Id.ll_defaultList);
            InitializeList();

            ll_save = FindViewById<LinearLayout>(Resource.Id.linearlayout_3);
            txt_save = FindViewById<TextView>(Resource.Id.textview_3);
            ll_save.Clickable = true;
            ll_save.Click += Ll_save_Click;

            if (AppStorageService.Buses.IsPlaceSaved(place.AtcoCode))
            {
                txt_save.Text = "Saved";
                txt_save.SetTextColor(Color.LightGray);
            }
            else
            {
                txt_save.Text = "Save";
                txt_save.SetTextColor(Color.White);
            }
        }

        /// <summary>
        /// Flips the saved state. A saved stop is deleted and relabelled "Save" in white; an
        /// unsaved one is added, relabelled "Saved" in light grey, and gets a favourites popup. The
        /// toast is shown after either branch.
        /// </summary>
        private void Ll_save_Click(object sender, EventArgs e)
        {
            if (AppStorageService.Buses.IsPlaceSaved(place.AtcoCode))
            {
                txt_save.Text = "Save";
                txt_save.SetTextColor(Color.White);
                AppStorageService.Buses.Delete(place, true);
            }
            else
            {
                txt_save.Text = "Saved";
                txt_save.SetTextColor(Color.LightGray);
                AppStorageService.Buses.Add(place, true);
                 
                var dialog = Popup("Saved to favourites", "You can now access this bus stop from the favourites menu.", Resource.Drawable.flap, 120);
                RunOnUiThread(() =>
                {
                    dialog.Show();
                });
            }

            Toast.MakeText(this, string.Format("Service {0} has been saved", place.DisplayName), ToastLength.Short).Show();
        }

        /// <summary>
        /// Clears the list, then awaits departures for atcocode. A successful result goes to
        /// LoadList and a failed one shows an empty-state message. ViewLoaded is posted at the end
        /// in every case.
        /// </summary>
        async void InitializeList()
        {
            RemoveAllViews(ll_defaultList);

            var service = new DraleNixService("https://transit-api.example", "YOUR_API_KEY");
            var result = await service.BusStopsDepartures(atcocode, false, null, true);

            if (result.Success)
            {
                try
                {
                    LoadList(result.Result, ll_defaultList);
                }
                catch (System.Exception)
                {
                    RunOnUiThread(() =>
                    {
                        ViewLoaded();
                    });
                }
            }
            else
            {
                RunOnUiThread(() =>
                {
                    EmptyItem(ll_defaultList, "Cannot find any upcomming departures at the moment", false);
                });
            }

            RunOnUiThread(() =>
            {
                ViewLoaded();
            });
        }

        /// <summary>
        /// Builds all rows on the UI thread. With no departures it shows the next departure, else
        /// the last one, else a blank empty item; times use HH:mm, so a 14:05 departure reads "at
        /// 14:05".
        /// </summary>
        void LoadList(DisplayDeparturesForBusStopViewModel result, LinearLayout ll_defaultList)
        {
            RunOnUiThread(() =>
            {
                var i = 0;

                if (result.DepartureInformation == null || result.DepartureInformation.Count == 0)
                {
                    if (result.NextDeparture != null)
                    {
                        EmptyItem(ll_defaultList, string.Format("No upcoming departures.\nThe next departure today is the {0} towards {1} at {2}", result.NextDeparture.LineName, result.NextDeparture.Towards, result.NextDeparture.TimeOfDepartureFromStop.ToString("HH:mm")), true);
                    }
                    else if (result.LastDeparture != null)
                    {
                        EmptyItem(ll_defaultList, string.Format("No more departures today.\nThe last departure was the {0} towards {1} at {2}", result.LastDeparture.LineName, result.LastDeparture.Towards, result.LastDeparture.TimeOfDepartureFromStop.ToString("HH:mm")), true);
                    }
                    else
                    {
                        EmptyItem(ll_defaultList, "", false);
                    }
                }
                else
                {
                    if (result.DepartureInformation != null && result.DepartureInformation.Count > 0)
                    {
                        // Keeping this list is what lets OnClick map a tapped row back to its
                        // departure.
                        departures = result.DepartureInformation;

                        foreach (var service in departures)
                        {
                            var lineColor = Resource.Color.black;
                            var lineStatus = Resource.Drawable.arrow_right;

                            LayoutInflater inflater = LayoutInflater.From(this);
                            View view = inflater.Inflate(Resource.Layout.ItemDeparture, null, false);
                            // Gives each row its position as its Id, so the third row gets Id 2
                            // and a tap on it reads departures[2].
                            view.Id = i;

                            TimeResult departureTime;
                            var trackedService = false;
                            var lineName = "";
                            var destinationName = "";
                            var originName = "";

                            departureTime = DateTimeUtil.DepartureTime(service.DepartureTime);

                            lineName = service.LineFriendlyName;
                            trackedService = service.RealTime;

                            var textview_line = (TextView)view.FindViewById(Resource.Id.textview_line);
                            textview_line.SetText(lineName, TextView.BufferType.Normal);
                            textview_line.SetTextColor(ApplicationContext.Resources.GetColor(lineColor));

                            var textview_destination = (TextView)view.FindViewById(Resource.Id.textview_destination);
                            // Origin and destination are both taken from the description list
                            // using the departure's direction.
                            destinationName = JourneyUtil.Destination(service.DescriptionList, service.Direction);
                            originName = JourneyUtil.Origin(service.DescriptionList, service.Direction);
                            textview_destination.SetText(destinationName, TextView.BufferType.Normal);

                            var txt_departuretime = (TextView)view.FindViewById(Resource.Id.textview_departuretime);
                            // Shows "Due" when Due is set, otherwise Time if it has text,
                            // otherwise Minutes; for example Due false, Time empty and Minutes "7"
                            // shows "7".
                            var departureVal = departureTime.Due ? "Due" : !string.IsNullOrEmpty(departureTime.Time) ? departureTime.Time : departureTime.Minutes;
                            txt_departuretime.SetText(departureVal, TextView.BufferType.Normal);

                            var txt_duetime = (TextView)view.FindViewById(Resource.Id.textview_duetime);

                            // The minutes label is hidden when Minutes is empty. If Minutes
                            // parses, for example "7", the label gets the plural form from
                            // ToPlural("min", 7); if it does not parse, the label keeps its layout
                            // text.
                            if (string.IsNullOrEmpty(departureTime.Minutes))
                            {
                                txt_duetime.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                int numberVal = 0;
                                if (int.TryParse(departureTime.Minutes, out numberVal))
                                {
                                    txt_duetime.SetText(Dralenix.App.Services.Helpers.StringHelper.ToPlural("min", numberVal), TextView.BufferType.Normal);
                                }
                            }

                            var textView27 = (TextView)view.FindViewById(Resource.Id.textview_origin);
                            textView27.SetText(originName, TextView.BufferType.Normal);

                            var status = (ImageView)view.FindViewById(Resource.Id.imageview_status);
                            status.SetImageResource(lineStatus);

                            view.Clickable = true;
                            view.SetOnClickListener(this);

                            ll_defaultList.AddView(view);

                            i += 1;
                        }
                    }
                    else
                    {
                        EmptyItem(ll_defaultList, "Cannot find any upcomming departures", false);
                    }
                }

                ViewLoaded();

            });
        }

        /// <summary>
        /// Opens the stop list for the tapped departure's line. It passes the line name, the
        /// direction from JourneyUtil.Direction, and a BusService serialized as JSON.
        /// </summary>
        public void OnClick(View v)
        {
            var departure = departures[v.Id];

            var destination = JourneyUtil.Destination(departure.DescriptionList, departure.Direction);
            var origin = JourneyUtil.Origin(departure.DescriptionList, departure.Direction);

            Intent intent = new Intent(this, typeof(BusStopsActivity));
            intent.PutExtra("service", Convert.ToString(departure.LineName));

            var direction = JourneyUtil.Direction(departure.Direction);
            intent.PutExtra("direction", Convert.ToString(direction));
            // For an outbound direction origin and destination are kept as they are; otherwise
            // they are swapped, so the model always states the outbound pair. The operator fields
            // are fixed values.
            var serviceModel = new BusService { Origin = JourneyUtil.IsOutbound(direction) ? origin : destination, Destination = JourneyUtil.IsOutbound(direction) ? destination : origin, LineName = departure.LineName, OperatorShortName = "Evnovan", NationalOperatorCode = "ABSU" };
            intent.PutExtra("serviceModel", JsonConvert.SerializeObject(serviceModel));
            StartActivity(intent);
        }
    }
}
