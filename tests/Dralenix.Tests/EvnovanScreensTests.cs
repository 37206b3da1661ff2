/*
 * Drives the Evnovan app's screens end to end on the shared Android device against the fixture's
 * server. It checks each screen against the seed JSON in PortalServerFixture.DataFolder rather
 * than against fixed values. Small static helpers build on EvnovanDevice's: they type into fields,
 * wait for lists to fill, test visibility up the view tree and reach a screen's map or menu rows.
 * The constructor clears the saved location and user and sets the device online, and Dispose
 * resets the device. Tests that need a signed-in user call SignIn first, which logs in through the
 * fixture's client rather than the login screen.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.App;
using Android.Gms.Maps;
using Android.Views;
using Android.Widget;
using Dralenix.App.Evnovan.AndroidApp;
using Dralenix.App.Evnovan.AndroidApp.Service;
using Newtonsoft.Json.Linq;
using Xunit;
using static Dralenix.Tests.EvnovanDevice;
using R = Dralenix.App.Evnovan.AndroidApp.Resource;

namespace Dralenix.Tests
{
    /// <summary>
    /// The Evnovan app's jobs from its launcher, on the stand-in device, against the portal server stand-in:
    /// each test starts a screen as the host does and taps its views as a user would.
    /// </summary>
    [Collection("Android device")]
    public class EvnovanScreensTests : IDisposable
    {
        /// <summary>
        /// EvnovanNoc picks the one line in services.json that several tests follow; Single fails
        /// there if the seed has none or more than one. SeedEmail must match exactly one user in
        /// users.json.
        /// </summary>
        const string EvnovanNoc = "ABSU", SeedEmail = "alice@example.com", SeedPassword = "Passw0rd!";

        readonly EvnovanDevice device;

        public EvnovanScreensTests(EvnovanDevice device)
        {
            this.device = device;
            // Cleared so that a position kept by an earlier test is not seen by this one.
            AppService._currentLocation = null;
            AndroidDevice.Online = true;
            AuthenticationService.SaveCurrentUser(null);
        }

        public void Dispose() => AndroidDevice.Reset();

        /// <summary>
        /// Reads and parses the file on each call; JArray.Parse throws if the file does not hold a
        /// JSON array.
        /// </summary>
        static JArray Seed(string file) => JArray.Parse(File.ReadAllText(Path.Combine(PortalServerFixture.DataFolder, file)));

        static void Enter(int id, string text) => AndroidDevice.Run(() => View<EditText>(id).Text = text);

        /// <summary>The rows a list shows once it has filled.</summary>
        static View[] Rows(int listId)
        {
            // The ?. makes a list that is not there yet count as empty, so polling goes on until
            // it exists and has a child; the rows are then copied into an array.
            Assert.True(AndroidDevice.WaitFor(() => View<ViewGroup>(listId)?.ChildCount > 0), "the list stays empty on " + AndroidDevice.Current);
            return AndroidDevice.Run(() => View<ViewGroup>(listId).Children.ToArray());
        }

        static string Text(View row, int id) => AndroidDevice.Run(() => row.FindViewById<TextView>(id).Text);

        /// <summary>Whether the view and all that hold it are visible.</summary>
        static bool Shown(int id) => AndroidDevice.Run(() =>
        {
            // Walks up the Parent chain while each parent is a View, so a visible view inside a
            // hidden container counts as not shown.
            for (var v = View<View>(id); v != null; v = v.Parent as View)
                if (v.Visibility != ViewStates.Visible)
                    return false;
            return true;
        });

        /// <summary>
        /// The fragment with id map is cast to MapFragment, so a screen with another fragment type
        /// there makes this throw.
        /// </summary>
        static GoogleMap Map() => AndroidDevice.Run(() => ((MapFragment)AndroidDevice.Current.FragmentManager.FindFragmentById(R.Id.map)).Map);

        /// <summary>
        /// Single fails unless exactly one menu row's tv_info has this text; rows without tv_info
        /// give null and never match.
        /// </summary>
        static View MenuItem(string text) => AndroidDevice.Run(() =>
            View<ViewGroup>(R.Id.ll_menu_list).Children.Select(row => row.FindViewById<TextView>(R.Id.tv_info)).Single(label => label?.Text == text));

        void SignIn()
        {
            // The first Result waits for the login task, and the second is the user in its
            // response.
            var user = device.Client().Login(SeedEmail, SeedPassword).Result.Result;
            user.Password = SeedPassword;
            AuthenticationService.SaveCurrentUser(user);
        }

        /// <summary>Types a place in the journey form's search and taps the first suggestion.</summary>
        static void ChoosePlace(int fieldId, string name)
        {
            Tap(View<View>(fieldId));
            Enter(R.Id.et_search, name);
            // The Search editor action is sent to submit the typed term.
            AndroidDevice.Run(() => View<EditText>(R.Id.et_search).OnEditorAction(Android.Views.InputMethods.ImeAction.Search));
            var suggestion = Rows(R.Id.ll_searchList).First();
            // The first suggestion must carry the exact name before it is tapped.
            Assert.Equal(name, Text(suggestion, R.Id.search_item_title));
            Tap(suggestion);
        }

        /// <summary>
        /// The right password opens MainActivity; a wrong one and empty fields must both give the
        /// same single toast and save no user.
        /// </summary>
        [Theory]
        [InlineData(SeedEmail, SeedPassword, null)]
        [InlineData(SeedEmail, "not-" + SeedPassword, "The user name or password is incorrect.")]
        [InlineData("", "", "The user name or password is incorrect.")]
        public void LogInOpensTheHomeScreenOrSaysWhyNot(string email, string password, string refusal)
        {
            AndroidDevice.Launch(typeof(LoginActivity));
            Opens<LoginActivity>();
            Enter(R.Id.ui_edit_username, email);
            Enter(R.Id.ui_edit_password, password);

            Tap(View<Button>(R.Id.ll_login));

            if (refusal == null)
            {
                Opens<MainActivity>();
                var user = Seed("users.json").Single(u => (string)u["EmailAddress"] == email);
                // The menu must show the seed user's first and last name joined by a space;
                // WaitFor allows the name to arrive after the screen opens.
                Assert.True(AndroidDevice.WaitFor(() => View<TextView>(R.Id.txt_name).Text == $"{user["FirstName"]} {user["LastName"]}"), "the menu names " + View<TextView>(R.Id.txt_name).Text);
            }
            else
            {
                Assert.True(AndroidDevice.WaitFor(() => AndroidDevice.Toasts.Any()));
                Assert.Equal(refusal, AndroidDevice.Toasts.Single());
                Assert.IsType<LoginActivity>(AndroidDevice.Current);
                Assert.Null(AppService.user);
            }
            NoCrash();
        }

        [Fact]
        public void GuestSeesTheLiveBusesOnTheHomeMap()
        {
            AndroidDevice.Launch(typeof(LoginActivity));
            Opens<LoginActivity>();

            Tap(View<View>(R.Id.ll_guest));

            Opens<MainActivity>();
            var map = Map();
            var buses = Seed("vehicles.json");
            // One marker is expected for each vehicle in vehicles.json.
            Assert.True(AndroidDevice.WaitFor(() => map.Markers.Count == buses.Count), "markers: " + map.Markers.Count);
            NoCrash();
        }

        [Fact]
        public void TheHomeScreenShowsItsContentAndItsMenuButtonOpensAndClosesTheMenu()
        {
            AndroidDevice.Launch(typeof(MainActivity));
            Opens<MainActivity>();
            // Both checks are made as one tuple: content shown, menu hidden.
            Assert.Equal((true, false), (Shown(R.Id.ll_main), Shown(R.Id.ll_menu_list)));

            Tap(View<View>(R.Id.ll_menu_button));
            Assert.True(Shown(R.Id.ll_menu_list));

            Tap(View<View>(R.Id.ll_back_menu));
            Assert.Equal((true, false), (Shown(R.Id.ll_main), Shown(R.Id.ll_menu_list)));
            NoCrash();
        }

        [Fact]
        public void TheHomeSearchListsTheStopsOfThePlaceTyped()
        {
            const string term = "Abbey";
            // The expected stops are those whose name and locality, joined by a space, contain the
            // term, in seed order.
            var stops = Seed("stops.json").Where(s => $"{s["Name"]} {s["Locality"]}".Contains(term)).Select(s => (string)s["Name"]);
            AndroidDevice.Launch(typeof(MainActivity));
            Opens<MainActivity>();
            Tap(View<View>(R.Id.ll_show_search));

            Enter(R.Id.et_search, term);
            // The field's own ImeOptions are sent as the action, so the test submits however the
            // layout sets it.
            AndroidDevice.Run(() => View<EditText>(R.Id.et_search).OnEditorAction(View<EditText>(R.Id.et_search).ImeOptions));

            Opens<HomeSearchResultActivity>();
            // Row text is cut at " (" so only the stop name before it is compared.
            Assert.Equal(stops, Rows(R.Id.ll_bus_stop_list).Select(r => Text(r, R.Id.tv_result_name).Split(" (")[0]));
            NoCrash();
        }

        [Fact]
        public void ALiveBusMarkerOpensItsInfoWindowWhoseTapShowsTheBusRoute()
        {
            var line = Seed("services.json").Single(s => (string)s["NOC"] == EvnovanNoc);
            // This is the single bus on the followed line; its Direction picks the route whose
            // stop AtcoCodes the route screen must list in order.
            var bus = Seed("vehicles.json").Single(v => (int)v["LineId"] == (int)line["Id"]);
            var stops = line["Routes"].Single(r => (string)r["Direction"] == (string)bus["Direction"])["Stops"].Select(s => (string)s["AtcoCode"]);
            AndroidDevice.Launch(typeof(MainActivity));
            Opens<MainActivity>();
            var map = Map();
            // Markers are matched by latitude alone, so the seed must give this bus a latitude no
            // other marker has.
            Assert.True(AndroidDevice.WaitFor(() => map.Markers.Any(m => m.Position.Latitude == (double)bus["Latitude"])));

            // The marker click opens the info window, which must be titled with the line name;
            // then the info window itself is clicked.
            AndroidDevice.Run(() => map.PerformMarkerClick(map.Markers.Single(m => m.Position.Latitude == (double)bus["Latitude"])));
            Assert.Equal((string)line["LineName"], Text(map.InfoWindowView, R.Id.title));
            AndroidDevice.Run(() => map.PerformInfoWindowClick());

            Opens<BusStopsActivity>();
            Assert.Equal(stops, Rows(R.Id.ll_defaultList).Select(r => Text(r, R.Id.txt_atcocode)));
            NoCrash();
        }
    
        [Fact]
        public void BackOnTheHomeScreenTheAppFollowsTheDeviceAgain()
        {
            AndroidDevice.Launch(typeof(MainActivity));
            Opens<MainActivity>();
            // The test waits for LocationService before leaving the home screen, so the home
            // screen is known to have started following the device.
            Assert.True(AndroidDevice.WaitFor(() => Dralenix.App.Evnovan.AndroidApp.App.Current.LocationService != null));
            Tap(MenuItem("Help"));
            Opens<HelpActivity>();
            AndroidDevice.Back();
            Opens<MainActivity>();
            Tap(View<View>(R.Id.ll_pod4));
            Opens<FavouritesActivity>();
            AndroidDevice.Back();
            Opens<MainActivity>();

            // The device moves only after two trips away and back; the journey planner's first
            // suggestion must then be Current Location.
            AndroidDevice.SetLocation(51.3, -0.45);
            Tap(MenuItem("Journey planner"));

            Opens<JourneyPlannerActivity>();
            Assert.Equal("Current Location", Text(Rows(R.Id.ll_defaultList).First(), R.Id.search_item_title));
            NoCrash();
        }

        [Fact]
        public void RouteFinderLeadsFromAServiceToItsStopsAndAStopsDepartures()
        {
            var line = Seed("services.json").Single(s => (string)s["NOC"] == EvnovanNoc);
            // Maps each AtcoCode to its stop name, so the stop text on each row can be checked.
            var stops = Seed("stops.json").ToDictionary(s => (string)s["AtcoCode"], s => (string)s["Name"]);
            var outbound = line["Routes"].Single(r => (string)r["Direction"] == "Outbound")["Stops"].Select(s => (string)s["AtcoCode"]).ToList();
            AndroidDevice.Launch(typeof(BusServiceActivity));
            Opens<BusServiceActivity>();

            // Single means the screen must list exactly one service.
            var service = Rows(R.Id.busServicesDefaultList).Single();
            Assert.Equal((string)line["LineName"], Text(service, R.Id.txt_origin));
            Tap(service);

            Opens<BusStopsActivity>();
            var stopRows = Rows(R.Id.ll_defaultList);
            Assert.Equal(outbound, stopRows.Select(r => Text(r, R.Id.txt_atcocode)));
            Assert.All(stopRows, r => Assert.Contains(stops[Text(r, R.Id.txt_atcocode)], Text(r, R.Id.txt_stop)));
            // The second stop is tapped, so the departures below are asked for outbound[1].
            Tap(stopRows[1]);

            Opens<DeparturesActivity>();
            // The expected departures come from the fixture's client for that stop; when there are
            // none, the screen must show exactly one row.
            var departures = device.Client().BusStopsDepartures(outbound[1], false, null, true).Result.Result.DepartureInformation;
            var rows = Rows(R.Id.ll_defaultList);
            if (departures.Count > 0)
                Assert.Equal(departures.Select(d => d.LineFriendlyName), rows.Select(r => Text(r, R.Id.textview_line)));
            else
                Assert.Single(rows);
            NoCrash();
        }

        [Theory]
        [InlineData("en-GB")]
        [InlineData("fr-FR")]
        public void JourneyPlannerFindsABusFromASuggestedPlaceToAPlaceSearchedAndShowsItsDetailAndMap(string culture)
        {
            var before = AndroidDevice.Run(() => CultureInfo.CurrentCulture);
            // The culture is changed through AndroidDevice.Run and restored in finally, so even a
            // failing run does not pass fr-FR on to later tests.
            AndroidDevice.Run(() => CultureInfo.CurrentCulture = new CultureInfo(culture));
            try
            {
                FindABusOnTheJourneyPlanner();
            }
            finally
            {
                AndroidDevice.Run(() => CultureInfo.CurrentCulture = before);
            }
        }

        void FindABusOnTheJourneyPlanner()
        {
            var line = Seed("services.json").Single(s => (string)s["NOC"] == EvnovanNoc);
            var route = line["Routes"].Single(r => (string)r["Direction"] == "Inbound");
            var stops = route["Stops"].Select(s => (string)s["AtcoCode"]).ToList();
            AndroidDevice.Launch(typeof(JourneyPlannerActivity));
            Opens<JourneyPlannerActivity>();
            Tap(View<View>(R.Id.txt_from));
            // The list offered on tapping the From field must hold the row titled Addlestone Train
            // Station exactly once.
            Tap(Rows(R.Id.ll_defaultList).Single(r => Text(r, R.Id.search_item_title) == "Addlestone Train Station"));
            ChoosePlace(R.Id.txt_to, (string)route["Destination"]);
            // At most two of any three days in a row are weekend days, so First always finds one:
            // a Saturday gives the Monday two days on.
            var weekday = Enumerable.Range(0, 3).Select(i => DateTime.Today.AddDays(i)).First(d => d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday);
            Tap(View<View>(R.Id.ll_date));
            var date = AndroidDevice.Run(() => AndroidDevice.Dialogs.OfType<DatePickerDialog>().Single());
            // DatePicker months count from zero, so the month is lowered by one: March, month 3,
            // is passed as 2.
            AndroidDevice.Run(() => date.UpdateDate(weekday.Year, weekday.Month - 1, weekday.Day));
            Tap(date.GetButton((int)DialogButtonType.Positive));
            Tap(View<View>(R.Id.ll_time));
            var time = AndroidDevice.Run(() => AndroidDevice.Dialogs.OfType<TimePickerDialog>().Single());
            AndroidDevice.Run(() => time.UpdateTime(10, 0));
            Tap(time.GetButton((int)DialogButtonType.Positive));

            Tap(View<View>(R.Id.btn_search));

            Opens<JourneyPlannerResultActivity>();
            var results = Rows(R.Id.ll_journey_result);
            // Every result must be on the followed line; the last one's departure time is kept to
            // compare on its detail screen.
            Assert.All(results, r => Assert.Equal((string)line["LineName"], Text(r, R.Id.outbus_linename1)));
            var departs = Text(results.Last(), R.Id.out_depart_time);
            Tap(results.Last());

            Opens<JourneyPlannerResultDisplayActivity>();
            Assert.True(AndroidDevice.WaitFor(() => View<TextView>(R.Id.tv_service1)?.Text == (string)line["LineName"]));
            Assert.Equal(departs, View<TextView>(R.Id.tv_departAt).Text);
            Tap(View<View>(R.Id.ll_view_map));

            Opens<JourneyMapActivity>();
            var map = Map();
            // Waits for more than one marker, then expects their titles to equal the last
            // called.Count inbound stops in order: with 8 stops and 5 markers, Skip(3) leaves
            // stops 4 to 8.
            Assert.True(AndroidDevice.WaitFor(() => map.Markers.Count > 1));
            var called = AndroidDevice.Run(() => map.Markers.Select(m => m.Title).ToList());
            Assert.Equal(stops.Skip(stops.Count - called.Count), called);
            NoCrash();
        }

        [Fact]
        public void ATicketsFareGoesThroughTheBasketToCheckoutWhereTheCardIsNotCharged()
        {
            SignIn();
            var ticket = Seed("tickets.json").Single(t => (string)t["Name"] == "Evnovan Single");
            // This is the Child fare of the ticket named Evnovan Single in tickets.json.
            var child = ticket["Fares"].Single(f => (string)f["Type"] == "Child");
            AndroidDevice.Launch(typeof(TicketsActivity));
            Opens<TicketsActivity>();

            var row = Rows(R.Id.ll_defaultList).Single(r => Text(r, R.Id.txt_ticket_title) == (string)ticket["Name"]);
            // ll_fare_1 must be that Child fare, and tapping it must put its price, formatted by
            // ToCurrency, on the row.
            var fare = AndroidDevice.Run(() => row.FindViewById<View>(R.Id.ll_fare_1));
            Assert.Equal((string)child["Type"], Text(fare, R.Id.txt_fare_name));
            Tap(fare);
            Assert.Equal(Dralenix.App.Services.Helpers.StringHelper.ToCurrency((decimal)child["Price"]), Text(row, R.Id.txt_fare_price));
            Tap(row);

            Opens<CartActivity>();
            // The item just added is expected last in the basket.
            var item = Rows(R.Id.ll_defaultList).Last();
            Assert.Equal(((string)ticket["Name"], (string)child["Type"]), (Text(item, R.Id.tv_validity), Text(item, R.Id.tv_name)));
            Tap(View<View>(R.Id.txt_pay));

            Opens<CheckoutActivity>();
            // The first card listed is chosen.
            Tap(Rows(R.Id.ll_defaultList).First());
            Tap(View<View>(R.Id.btn_pay));

            Assert.True(AndroidDevice.WaitFor(() => AndroidDevice.Toasts.Any()));
            // There must be exactly one toast, and the app must stay on the checkout screen.
            Assert.Equal("The payment was not taken. Please try another card.", AndroidDevice.Toasts.Single());
            Assert.IsType<CheckoutActivity>(AndroidDevice.Current);
            NoCrash();
        }

        [Fact]
        public void SpecialOffersOpenTheOfferTapped()
        {
            AndroidDevice.Launch(typeof(SpecialOffersActivity));
            Opens<SpecialOffersActivity>();
            var tiles = Rows(R.Id.ll_list);
            // Each tile's view Id is the offer's Id in offers.json, which is how the expected
            // offer for the last tile is found.
            var offer = Seed("offers.json").Single(o => (int)o["Id"] == tiles.Last().Id);

            Tap(tiles.Last());

            Opens<SpecialOfferActivity>();
            Assert.True(AndroidDevice.WaitFor(() => View<TextView>(R.Id.txt_special_title)?.Text == (string)offer["Title"]));
            Assert.Equal((string)offer["ContactNumber"], View<TextView>(R.Id.txt_special_phone).Text);
            NoCrash();
        }

        [Fact]
        public void ActivatingATicketShowsTheTripsDateAndValidity()
        {
            SignIn();
            // Takes the first of the seed user's tickets that is not paused, not expired now and
            // has activations left.
            var held = Seed("users.json").Single(u => (string)u["EmailAddress"] == SeedEmail)["Tickets"]
                .First(t => (bool?)t["Paused"] != true && (DateTime)t["ExpiryDate"] > DateTime.Now && (int)t["ActivationsRemaining"] > 0);
            // Finds the ticket type whose fares include that ticket's FareId.
            var type = Seed("tickets.json").Single(t => t["Fares"].Any(f => (int)f["Id"] == (int)held["FareId"]));
            AndroidDevice.Launch(typeof(MyTicketsActivity));
            Opens<MyTicketsActivity>();
            Tap(Rows(R.Id.ll_defaultList).Single(r => Text(r, R.Id.txt_ticket_type) == (string)type["Name"]));
            // Taken just before Activate, as the lower bound for the expiry.
            var start = DateTime.Now;
            Tap(AndroidDevice.Run(() => AndroidDevice.Dialogs.OfType<AlertDialog>().Single().FindViewById<Button>(R.Id.btn_activate)));

            Opens<TicketActivity>();
            Assert.True(AndroidDevice.WaitFor(() => View<TextView>(R.Id.txt_unique_code)?.Text == (string)held["Code"]));
            Assert.Equal(start.ToShortDateString(), View<TextView>(R.Id.txt_activated).Text);
            // " at " is removed so DateTime.Parse reads both date and time; with ValidMinutes 60
            // and start 10:00:30, the expiry must fall between 10:59:30 and 60 minutes after the
            // check.
            var expires = DateTime.Parse(View<TextView>(R.Id.txt_expires_at).Text.Replace(" at ", " "));
            Assert.InRange(expires, start.AddMinutes((int)type["ValidMinutes"] - 1), DateTime.Now.AddMinutes((int)type["ValidMinutes"]));
            NoCrash();
        }
    }
}
