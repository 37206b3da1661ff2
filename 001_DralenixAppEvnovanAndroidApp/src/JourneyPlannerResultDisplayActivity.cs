/*
 * Takes a planned journey passed as JSON in the launching Intent, together with the origin and
 * destination names, and shows it as one summary row above a list of step rows: an optional start
 * walk, leg one, an optional leg two, an optional end walk and a final arrival row. OnCreate reads
 * the extras, shows a progress dialog and starts initialisation on a background task. That task
 * queues all view building onto the UI thread and then calls Loaded. Every builder and click
 * handler reads the shared currentJourney field, and the builders add no rows while it is null.
 * Tapping the map area or a bus leg opens the journey map with the journey and the stops of both
 * legs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Dralenix.App.Services.Helpers;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Utils;
using Newtonsoft.Json;

namespace Dralenix.App.Evnovan.AndroidApp
{
    /// <summary>
    /// Portrait-only screen that is not the launcher entry point and is opened with extras from
    /// another activity.
    /// </summary>
    [Activity(Label = "Evnovan Surrey", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class JourneyPlannerResultDisplayActivity : BaseActivityWithLocation
    {
        /// <summary>
        /// Set in OnCreate from the "currentJourney" extra. If that extra is missing or empty, the
        /// exception is caught and the field stays null.
        /// </summary>
        JourneyPlanner currentJourney;

        /// <summary>
        /// Each extra defaults to an empty string rather than null, so later IsNullOrEmpty checks
        /// and string interpolation always get a string.
        /// </summary>
        string fromLocation = string.Empty;
        /// <summary>
        /// Shown as the start label of the start-walk row.
        /// </summary>
        string fromName = string.Empty;
        string toLocation = string.Empty;
        /// <summary>
        /// Used in the "Walk to" and "Arrive at" texts, which fall back to "your destination" when
        /// this is empty.
        /// </summary>
        string toName = string.Empty;

        /// <summary>
        /// These two are looked up in InitializeLoading, before the background work starts.
        /// </summary>
        LinearLayout ll_main;
        LinearLayout ll_journey_result_details;
        /// <summary>
        /// These two are looked up only when their display method runs.
        /// </summary>
        LinearLayout ll_view_map;
        LinearLayout ll_journey_result;

        /// <summary>
        /// Reads the Intent extras first, then opens the progress dialog and finds the layouts, and
        /// only then starts the build. StartInit is not awaited, so OnCreate returns while the
        /// build is still queued.
        /// </summary>
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            // Android only accepts window features that are requested before content is set, so
            // this call has to come before SetContentView.
            RequestWindowFeature(WindowFeatures.NoTitle);

            try
            {
                SetContentView(Resource.Layout.JourneyPlannerResulstDisplay);

                fromLocation = Intent.GetStringExtra("from") ?? string.Empty;
                fromName = Intent.GetStringExtra("fromName") ?? string.Empty;
                toLocation = Intent.GetStringExtra("to") ?? string.Empty;
                toName = Intent.GetStringExtra("toName") ?? string.Empty;

                string currentJourneyJson = Intent.GetStringExtra("currentJourney") ?? string.Empty;
                // Throwing here skips deserialisation and goes straight to the catch, so the
                // screen still loads with currentJourney left null.
                if (string.IsNullOrEmpty(currentJourneyJson))
                {
                    throw new Exception();
                }
                currentJourney = JsonConvert.DeserializeObject<JourneyPlanner>(currentJourneyJson);
            }
            catch (Exception)
            {
            }

            // InitializeLoading must run first because DisplayJourneyDetails later uses ll_main
            // and ll_journey_result_details, which it looks up.
            InitializeLoading();
            StartInit();
        }

        private void InitializeLoading()
        {
            // Indeterminate dialog stored in the inherited loading field, which Loaded deals with
            // after the build.
            loading = ProgressDialog.Show(this, "Please wait...", "Loading...", true);
            ll_main = FindViewById<LinearLayout>(Resource.Id.ll_main);
            ll_journey_result_details = FindViewById<LinearLayout>(Resource.Id.ll_journey_result_details);
        }

        /// <summary>
        /// Runs Init on a thread-pool thread. Any exception raised while starting it is caught
        /// here.
        /// </summary>
        private async System.Threading.Tasks.Task StartInit()
        {
            try
            {
                // The lambda calls Init and discards the Task it returns. Init only posts work to
                // the UI thread, so it returns almost at once.
                await System.Threading.Tasks.Task.Run(() => { Init(); });

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Only queues work: the view building and then Loaded are posted to the UI thread one
        /// after the other.
        /// </summary>
        private async System.Threading.Tasks.Task Init()
        {
            try
            {
                // Views can only be touched on the UI thread. Back handling, the summary and the
                // detail rows are built in that order inside one posted action.
                RunOnUiThread(() =>
                {
                    InitBack();
                    AddSummary();
                    DisplayJourneyDetails();
                });
            }
            catch (Exception)
            {
            }
            finally
            {
                // Posted after the build action. Actions posted from a background thread run in
                // order, so Loaded runs after the rows are added.
                RunOnUiThread(() => Loaded());
            }
        }


        /// <summary>
        /// Builds the single summary row with times, services, duration and origin stop, and shows
        /// only the walk and service icons that apply. Nothing is added while there is no journey.
        /// </summary>
        private void AddSummary()
        {
            if (currentJourney == null)
                return;

            // The summary container is looked up here rather than in InitializeLoading, so it is
            // only fetched when a journey exists.
            ll_journey_result = FindViewById<LinearLayout>(Resource.Id.ll_journey_result);
            var inflater = LayoutInflater.From(this);
            // Inflated without a parent and not attached. AddView below adds it to
            // ll_journey_result.
            var rowMain = inflater.Inflate(Resource.Layout.JpResult, null, false);

            // A start walk under two minutes counts as no walk here. For example, 1.5 minutes
            // hides both icons and 2 minutes shows them.
            if (currentJourney.StartWalkDetails == null || currentJourney.StartWalkDetails.WalkInMinutes < 2)
            {
                ImageView iv_to = rowMain.FindViewById<ImageView>(Resource.Id.iv_to);
                iv_to.Visibility = ViewStates.Gone;

                ImageView v_to = rowMain.FindViewById<ImageView>(Resource.Id.v_to);
                v_to.Visibility = ViewStates.Gone;
            }

            // The same two-minute rule applies to the end walk, with its own icon pair.
            if (currentJourney.EndWalkDetails == null || currentJourney.EndWalkDetails.WalkInMinutes < 2)
            {
                ImageView iv_from = rowMain.FindViewById<ImageView>(Resource.Id.iv_from);
                iv_from.Visibility = ViewStates.Gone;

                ImageView v_from = rowMain.FindViewById<ImageView>(Resource.Id.v_from);
                v_from.Visibility = ViewStates.Gone;
            }

            var tv_service2 = rowMain.FindViewById<TextView>(Resource.Id.tv_service2);
            // With no second leg, the second service icon, its connector and its text are all
            // hidden, leaving a single-service summary.
            if (currentJourney.Leg2LineDetails == null)
            {
                ImageView iv_service2 = rowMain.FindViewById<ImageView>(Resource.Id.iv_service2);
                iv_service2.Visibility = ViewStates.Gone;

                ImageView iv_to_service2 = rowMain.FindViewById<ImageView>(Resource.Id.iv_to_service2);
                iv_to_service2.Visibility = ViewStates.Gone;

                tv_service2.Visibility = ViewStates.Gone;
            }
            else
            {
                tv_service2.Text = currentJourney.Leg2LineDetails.LineFriendlyName;
            }

            var tv_service1 = rowMain.FindViewById<TextView>(Resource.Id.tv_service1);
            // LineDetails, FromBusStopDetails and both times are read without null checks, so a
            // journey is expected to carry them.
            tv_service1.Text = currentJourney.LineDetails.LineFriendlyName;
            var tv_departAt = rowMain.FindViewById<TextView>(Resource.Id.tv_departAt);
            tv_departAt.SetText(currentJourney.DepartTime.ToString("HH:mm"), TextView.BufferType.Normal);
            var tv_arriveAt = rowMain.FindViewById<TextView>(Resource.Id.tv_arriveAt);
            tv_arriveAt.SetText(currentJourney.ArriveTime.ToString("HH:mm"), TextView.BufferType.Normal);
            var tv_fromBusStop = rowMain.FindViewById<TextView>(Resource.Id.tv_fromBusStop);
            tv_fromBusStop.SetText(string.Format("from {0}", currentJourney.FromBusStopDetails.DisplayName), TextView.BufferType.Normal);

            var tv_time = rowMain.FindViewById<TextView>(Resource.Id.tv_time);
            // The duration is the TimeSpan between departure and arrival. For example, 08:10 to
            // 08:55 passes 45 minutes to DateTimeUtil.Time.
            tv_time.SetText(DateTimeUtil.Time(currentJourney.ArriveTime - currentJourney.DepartTime), TextView.BufferType.Normal);


            ll_journey_result.AddView(rowMain);
        }


        /// <summary>
        /// Builds the step rows for the current journey and makes the map area clickable. Nothing
        /// happens while the journey is null.
        /// </summary>
        private void DisplayJourneyDetails()
        {

            if (currentJourney != null)
            {
                ll_view_map = FindViewById<LinearLayout>(Resource.Id.ll_view_map);
                ll_view_map.Clickable = true;
                // Each call adds another Click subscription to the same layout.
                ll_view_map.Click += Ll_view_map_Click;

                // This is already called from a UI-thread action, so RunOnUiThread runs the lambda
                // straight away instead of queueing it.
                RunOnUiThread(() =>
                {
                    VisibilityLayout(ll_main, true);
                    // Clears any earlier rows so that rebuilding does not duplicate them.
                    ll_journey_result_details.RemoveAllViews();

                    // Each row gets the next value as its view Id, in display order. For example,
                    // with a start walk, one leg and an end walk, the Ids are 0, 1, 2 and the
                    // arrival row is 3.
                    int i = 0;

                    // START WALK
                    // A journey with no walk details at an end has no walk there, as in the summary.
                    decimal current_start_walking = currentJourney.StartWalkDetails?.WalkInMinutes ?? 0;
                    decimal current_end_walking = currentJourney.EndWalkDetails?.WalkInMinutes ?? 0;
                    // Any positive walk time adds a row here, unlike the summary's two-minute
                    // threshold. A 1-minute walk gets a row but no summary icons.
                    if (current_start_walking > 0)
                    {
                        var inflater = LayoutInflater.From(this);
                        var rowLeg1 = inflater.Inflate(Resource.Layout.JpRowLeg, null, false);

                        rowLeg1.Id = i;
                        var tv_start1 = rowLeg1.FindViewById<TextView>(Resource.Id.tv_start);
                        tv_start1.SetText(fromName, TextView.BufferType.Normal);
                        var tv_depart1 = rowLeg1.FindViewById<TextView>(Resource.Id.tv_depart);
                        tv_depart1.SetText(currentJourney.DepartTime.ToString("HH:mm"), TextView.BufferType.Normal);
                        // The departure time is filled in but hidden, so walk rows show no time.
                        tv_depart1.Visibility = ViewStates.Gone;

                        var ll_busIn1 = rowLeg1.FindViewById<LinearLayout>(Resource.Id.ll_busIn);
                        var ll_walking1 = rowLeg1.FindViewById<LinearLayout>(Resource.Id.ll_walking);

                        // Walk rows show the ll_busIn block with tv_action1 and tv_action2 and
                        // hide ll_walking. Bus rows do the opposite.
                        ll_busIn1.Visibility = ViewStates.Visible;
                        ll_walking1.Visibility = ViewStates.Gone;

                        var tvAction1 = rowLeg1.FindViewById<TextView>(Resource.Id.tv_action1);
                        tvAction1.SetText($"Walk to {currentJourney.FromBusStopDetails.DisplayName}", TextView.BufferType.Normal);

                        var tv_service1 = rowLeg1.FindViewById<TextView>(Resource.Id.tv_action2);
                        // The decimal minutes are truncated, so 4.7 minutes shows as 4 and is
                        // passed to ToPlural with 4.
                        tv_service1.SetText($"{(int)current_start_walking} {StringHelper.ToPlural("min", (int)current_start_walking)}", TextView.BufferType.Normal);

                        ll_journey_result_details.AddView(rowLeg1);

                        var ivVerticalLine1 = rowLeg1.FindViewById<ImageView>(Resource.Id.iv_verticalLine);
                        ivVerticalLine1.Visibility = ViewStates.Gone;
                        i = i + 1;
                    }

                    // Leg 1
                    var inflater2 = LayoutInflater.From(this);
                    var rowLeg = inflater2.Inflate(Resource.Layout.JpRowLeg, null, false);

                    rowLeg.Id = i;
                    var tv_start = rowLeg.FindViewById<TextView>(Resource.Id.tv_start);
                    tv_start.SetText(currentJourney.FromBusStopDetails.DisplayName, TextView.BufferType.Normal);
                    var tv_depart = rowLeg.FindViewById<TextView>(Resource.Id.tv_depart);
                    // Leg one's departure is the first entry of JourneyTiming.
                    tv_depart.SetText(currentJourney.JourneyTiming.FirstOrDefault().DepartureTime.ToString("HH:mm"), TextView.BufferType.Normal);

                    var ll_busIn = rowLeg.FindViewById<LinearLayout>(Resource.Id.ll_busIn);
                    var ll_walking = rowLeg.FindViewById<LinearLayout>(Resource.Id.ll_walking);

                    ll_busIn.Visibility = ViewStates.Gone;
                    ll_walking.Visibility = ViewStates.Visible;


                    var tvAction = rowLeg.FindViewById<TextView>(Resource.Id.tv_action);
                    tvAction.SetText(string.Format("{0}", currentJourney.LineDetails.LineFriendlyName), TextView.BufferType.Normal);
                    var tvDescription = rowLeg.FindViewById<TextView>(Resource.Id.tv_description);
                    tvDescription.SetText(string.Format("{0}", currentJourney.LineDetails.Towards), TextView.BufferType.Normal);

                    // Without a Towards value the description line is hidden instead of left
                    // blank.
                    if (string.IsNullOrEmpty(currentJourney.LineDetails.Towards))
                    {
                        tvDescription.Visibility = ViewStates.Gone;
                    }

                    var ivVerticalLine = rowLeg.FindViewById<ImageView>(Resource.Id.iv_verticalLine);
                    ivVerticalLine.SetImageResource(Resource.Drawable.left_bg_full);


                    var tv_time = rowLeg.FindViewById<TextView>(Resource.Id.tv_time);
                    // Minutes come from DateTimeUtil.Minutes over the timing list, and the stop
                    // count is the number of entries in BusStops. For example, 12 stops reads "(12
                    // stops)" with ToPlural's wording.
                    tv_time.SetText($"{DateTimeUtil.Minutes(currentJourney.JourneyTiming)} mins ({currentJourney.BusStops.Count} {StringHelper.ToPlural("stop", currentJourney.BusStops.Count)})", TextView.BufferType.Normal);


                    rowLeg.Clickable = true;
                    // Tapping a bus leg opens the same map as the map area.
                    rowLeg.Click += Ll_view_map_Click;

                    ll_journey_result_details.AddView(rowLeg);

                    i = i + 1;

                    // LEG 2

                    if (currentJourney.Leg2JourneyTiming != null)
                    {
                        // Leg two is shown only when Leg2JourneyTiming is set, and then
                        // Leg2LineDetails is read without a check. It starts at ToBusStopDetails,
                        // the stop where leg one ends.
                        var inflater3 = LayoutInflater.From(this);
                        var rowLeg2 = inflater3.Inflate(Resource.Layout.JpRowLeg, null, false);

                        rowLeg2.Id = i;
                        var tv_start2 = rowLeg2.FindViewById<TextView>(Resource.Id.tv_start);
                        tv_start2.SetText(currentJourney.ToBusStopDetails.DisplayName, TextView.BufferType.Normal);
                        var tv_depart2 = rowLeg2.FindViewById<TextView>(Resource.Id.tv_depart);
                        tv_depart2.SetText(currentJourney.Leg2JourneyTiming.FirstOrDefault().DepartureTime.ToString("HH:mm"), TextView.BufferType.Normal);

                        var ll_busIn2 = rowLeg2.FindViewById<LinearLayout>(Resource.Id.ll_busIn);
                        var ll_walking2 = rowLeg2.FindViewById<LinearLayout>(Resource.Id.ll_walking);

                        ll_busIn2.Visibility = ViewStates.Gone;
                        ll_walking2.Visibility = ViewStates.Visible;


                        var tvAction2 = rowLeg2.FindViewById<TextView>(Resource.Id.tv_action);
                        tvAction2.SetText(string.Format("{0}", currentJourney.Leg2LineDetails.LineFriendlyName), TextView.BufferType.Normal);
                        var tvDescription2 = rowLeg2.FindViewById<TextView>(Resource.Id.tv_description);
                        tvDescription2.SetText(string.Format("{0}", currentJourney.Leg2LineDetails.Towards), TextView.BufferType.Normal);

                        var ivVerticalLine2 = rowLeg2.FindViewById<ImageView>(Resource.Id.iv_verticalLine);
                        ivVerticalLine2.SetImageResource(Resource.Drawable.left_bg_full);

                        var tv_time2 = rowLeg2.FindViewById<TextView>(Resource.Id.tv_time);
                        tv_time2.SetText($"{DateTimeUtil.Minutes(currentJourney.Leg2JourneyTiming)} mins ({currentJourney.Leg2BusStops.Count()} {StringHelper.ToPlural("stop", currentJourney.Leg2BusStops.Count())})", TextView.BufferType.Normal);


                        rowLeg2.Clickable = true;
                        rowLeg2.Click += Ll_view_map_Click;

                        ll_journey_result_details.AddView(rowLeg2);
                        i = i + 1;
                    }

                    // END WALK
                    string whereToLocation = string.IsNullOrEmpty(toName) ? "your destination" : toName;

                    // End-walk row, added after the last bus leg.
                    if (current_end_walking > 0)
                    {
                        var inflater = LayoutInflater.From(this);
                        var rowLeg1 = inflater.Inflate(Resource.Layout.JpRowLeg, null, false);

                        rowLeg1.Id = i;
                        var tv_start1 = rowLeg1.FindViewById<TextView>(Resource.Id.tv_start);
                        // The walk starts at Leg2ToBusStop when that is set, otherwise at
                        // ToBusStopDetails.
                        tv_start1.SetText((currentJourney.Leg2ToBusStop == null ? currentJourney.ToBusStopDetails.DisplayName : currentJourney.Leg2ToBusStop.DisplayName), TextView.BufferType.Normal);
                        var tv_depart1 = rowLeg1.FindViewById<TextView>(Resource.Id.tv_depart);
                        // The time is the arrival at the last timing entry of the final bus leg:
                        // leg two when it exists, otherwise leg one.
                        tv_depart1.SetText((currentJourney.Leg2JourneyTiming != null ? currentJourney.Leg2JourneyTiming.LastOrDefault().ArrivalTime.ToString("HH:mm") : currentJourney.JourneyTiming.LastOrDefault().ArrivalTime.ToString("HH:mm")), TextView.BufferType.Normal);

                        var ll_busIn1 = rowLeg1.FindViewById<LinearLayout>(Resource.Id.ll_busIn);
                        var ll_walking1 = rowLeg1.FindViewById<LinearLayout>(Resource.Id.ll_walking);

                        ll_busIn1.Visibility = ViewStates.Visible;
                        ll_walking1.Visibility = ViewStates.Gone;

                        var tvAction1 = rowLeg1.FindViewById<TextView>(Resource.Id.tv_action1);
                        tvAction1.SetText($"Walk to {whereToLocation}", TextView.BufferType.Normal);

                        var tv_service1 = rowLeg1.FindViewById<TextView>(Resource.Id.tv_action2);
                        tv_service1.SetText($"{(int)current_end_walking} {StringHelper.ToPlural("min", (int)current_end_walking)}", TextView.BufferType.Normal);
                        var ivVerticalLine1 = rowLeg1.FindViewById<ImageView>(Resource.Id.iv_verticalLine);
                        ivVerticalLine1.Visibility = ViewStates.Gone;

                        ll_journey_result_details.AddView(rowLeg1);
                        i = i + 1;
                    }

                    var inflater1 = LayoutInflater.From(this);
                    var rowLeg3 = inflater1.Inflate(Resource.Layout.JpRowLeg, null, false);

                    rowLeg3.Id = i;
                    var tv_start3 = rowLeg3.FindViewById<TextView>(Resource.Id.tv_start);
                    tv_start3.SetText($"Arrive at {whereToLocation}", TextView.BufferType.Normal);
                    var tv_depart3 = rowLeg3.FindViewById<TextView>(Resource.Id.tv_depart);
                    var timeDest = currentJourney.ArriveTime;
                    // The arrival time adds the truncated end walk. For example, ArriveTime 09:12
                    // with a 6.5-minute walk gives 09:18, though the field is hidden below.
                    timeDest = timeDest.AddMinutes((int)current_end_walking);
                    string whenToTime = timeDest.ToString("HH:mm");
                    tv_depart3.Visibility = ViewStates.Gone;
                    tv_depart3.SetText(whenToTime, TextView.BufferType.Normal);

                    var ll_busIn3 = rowLeg3.FindViewById<LinearLayout>(Resource.Id.ll_busIn);
                    var ivTo = rowLeg3.FindViewById<ImageView>(Resource.Id.iv_to);
                    // The arrival row hides the icons, the line and both blocks, leaving only the
                    // "Arrive at" text.
                    ivTo.Visibility = ViewStates.Gone;
                    var fivVerticalLine = rowLeg3.FindViewById<ImageView>(Resource.Id.iv_verticalLine);
                    fivVerticalLine.Visibility = ViewStates.Gone;
                    var ll_walking3 = rowLeg3.FindViewById<LinearLayout>(Resource.Id.ll_walking);
                    ll_walking3.Visibility = ViewStates.Gone;

                    ll_busIn3.Visibility = ViewStates.Gone;

                    ll_journey_result_details.AddView(rowLeg3);
                });
            }
        }

        /// <summary>
        /// Opens the bus stop list for leg one. Origin and destination come from the first and last
        /// entries of the line's description list, and the direction is sent as the literal "NONE".
        /// </summary>
        void RowLeg1_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(BusStopsActivity));
            intent.PutExtra("busStops", JsonConvert.SerializeObject(currentJourney.BusStops));
            intent.PutExtra("service", currentJourney.LineDetails.LineFriendlyName);
            intent.PutExtra("direction", "NONE");
            intent.PutExtra("directionText", currentJourney.ToBusStopDetails.FullName);
            intent.PutExtra("serviceModel", JsonConvert.SerializeObject(new BusService()
            {
                LineName = currentJourney.LineDetails.LineFriendlyName,
                Destination = currentJourney.LineDetails.DescriptionList.LastOrDefault(),
                Origin = currentJourney.LineDetails.DescriptionList.FirstOrDefault(),
                NationalOperatorCode = currentJourney.OperatorDetails.NOC,
                OperatorShortName = currentJourney.OperatorDetails.Name
            }));
            StartActivity(intent);
        }


        void Ll_view_map_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(JourneyMapActivity));
            // The whole journey is sent, so the map can use every field alongside the combined
            // stop list.
            intent.PutExtra("currentJourney", JsonConvert.SerializeObject(currentJourney));

            // A copy of the journey's BusStops, so the journey itself is left as it is and each tap
            // sends leg 1's stops followed by leg 2's once.
            List<BusStopDetails> newBusStopDetails = new List<BusStopDetails>(currentJourney.BusStops);

            // A null or empty second-leg stop list adds nothing, so single-leg journeys send only
            // leg one's stops.
            if (currentJourney.Leg2BusStops != null && currentJourney.Leg2BusStops.Count() > 0)
            {
                newBusStopDetails.AddRange(currentJourney.Leg2BusStops);
            }

            intent.PutExtra("busStops", JsonConvert.SerializeObject(newBusStopDetails));
            intent.PutExtra("service", currentJourney.LineDetails.LineFriendlyName);
            StartActivity(intent);
        }

    }
}
