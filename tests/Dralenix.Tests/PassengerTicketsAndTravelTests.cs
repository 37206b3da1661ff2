/*
 * Exercises the passenger app's ticket, basket, checkout, my-tickets, fare calculator, bus
 * service, departure, stop alert and journey planner screens against the fixture's backend. It
 * reuses the sign-in and navigation helpers of PassengerAppTests. Expected values are read
 * straight from the backend's JSON seed files through Seed, so the assertions follow whatever data
 * the fixture serves. Where a screen's action is a private event handler, Handle invokes it by
 * reflection with the arguments a control would pass. Rows are chosen with Select, and each
 * condition polled by Wait is evaluated inside AndroidDevice.Run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.Utils;
using Dralenix.App.ViewModels.Payment;
using Dralenix.App.ViewModels.Tickets;
using Dralenix.App.ViewModels.Tickets.v2;
using Dralenix.App.ViewModels.Travel;
using Dralenix.PassengerApp.Views.Account;
using Dralenix.PassengerApp.Views.Payments;
using Dralenix.PassengerApp.Views.Tickets;
using Dralenix.PassengerApp.Views.Travel;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using AndroidDevice = Android.App.AndroidDevice;
using Passenger = Dralenix.PassengerApp.App;
using MyTicketViewModel = Dralenix.App.ViewModels.Tickets.v2.MyTicketViewModel;
using Image = Xamarin.Forms.Image;
using JourneyPlanner = Dralenix.PassengerApp.Views.Travel.JourneyPlanner;
using static Dralenix.Tests.PassengerAppTests;

namespace Dralenix.Tests
{
    /// <summary>
    /// The passenger app's ticket, basket, fare, bus-service, departure and journey-planner screens,
    /// started on the stand-in device against stubs/Backend and used as a rider does.
    /// </summary>
    [Collection("Android device")]
    public class PassengerTicketsAndTravelTests : IClassFixture<PortalServerFixture>, IDisposable
    {
        /// <summary>
        /// Each test starts on a new data folder with a fresh launch, exactly as in
        /// PassengerAppTests.
        /// </summary>
        public PassengerTicketsAndTravelTests(PortalServerFixture portal)
        {
            NewDevice();
            Launch(portal);
            // GoogleService is also pointed at the fixture, so calls made through it reach the
            // test backend rather than a live service.
            RiseToolkit.GoogleServices.GoogleService.BaseUrl = portal.BaseUrl;
        }

        public void Dispose() => AndroidDevice.Reset();

        /// <summary>
        /// Parses a file from the fixture's data folder as a JSON array. The tests index its
        /// entries by names such as Region, Fares and Tickets, so the file must hold an array of
        /// objects.
        /// </summary>
        static JArray Seed(string file) => JArray.Parse(File.ReadAllText(Path.Combine(PortalServerFixture.DataFolder, file)));

        /// <summary>
        /// Finds a non-public instance method by name and invokes it with args, which must match
        /// the handler's parameters, for example a sender and EventArgs. A wrong name makes
        /// GetMethod return null, and the Invoke then fails.
        /// </summary>
        static void Handle(object page, string handler, params object[] args) => AndroidDevice.Run(() =>
            page.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, args));

        /// <summary>A tap on the row of the list that shows the item.</summary>
        static void Select(Page page, object item) => AndroidDevice.Run(() =>
            Find<ListView>(page, l => l.ItemsSource != null && l.ItemsSource.Cast<object>().Contains(item)).SelectedItem = item);

        /// <summary>
        /// The toolbar item is chosen by its text, and First throws when no item matches.
        /// </summary>
        static void Activate(Page page, string toolbarText) => AndroidDevice.Run(() => ((IMenuItemController)page.ToolbarItems.First(t => t.Text == toolbarText)).Activate());

        /// <summary>
        /// Each poll reads pages and view models through AndroidDevice.Run, the same way the rest
        /// of the UI access does.
        /// </summary>
        static bool Wait(Func<bool> condition) => AndroidDevice.WaitFor(() => AndroidDevice.Run(condition));

        [Fact]
        public void TicketsOnSaleAreTheRegionsMobileTicketsAndAChosenTagNarrowsThem()
        {
            SignIn();
            // Expected tickets are the seed entries in SeedRegion with category Mobile and at
            // least one Adult fare, kept in file order and compared by name.
            var tickets = Seed("tickets.json").Where(t => (string)t["Region"] == SeedRegion && (string)t["Category"] == "Mobile" && t["Fares"].Any(f => (string)f["Type"] == "Adult")).ToList();

            var page = Open(() => new TicketsPage());
            var shown = Model<BaseTicketsViewModel>(page);
            Assert.True(Wait(() => shown.Items != null && shown.Items.Select(x => x.Name).SequenceEqual(tickets.Select(t => (string)t["Name"]))));

            Activate(page, "Filter");
            Assert.True(Wait(() => Top() is TicketFilterPage filter && Model<TicketTagListViewModel>(filter).Items != null));
            var tags = Model<TicketTagListViewModel>(Top());
            // Choosing the Family tag must return to the same tickets page, narrowed to the
            // tickets tagged Family, and must store the tag in settings.
            Select(Top(), tags.Items.Single(t => t.Name == "Family"));

            var family = tickets.Where(t => t["Tags"].Any(x => (string)x == "Family")).Select(t => (string)t["Name"]);
            Assert.True(Wait(() => Top() == page && shown.Items.Select(x => x.Name).SequenceEqual(family)));
            Assert.Equal("Family", Passenger.Current.SettingsService.TicketTag);
        }

        [Fact]
        public void BasketTakesAQuantityAndAPromoCodeAndAFreeBasketChecksOutIntoMyTickets()
        {
            var api = Passenger.Current.ApiService;
            // This rider has a photo, so checkout does not stop to ask for one the way it does in
            // the next test.
            var registered = SignInNewRider(new byte[] { 1, 2, 3 });
            var single = Seed("tickets.json").Single(t => (string)t["Name"] == "Single");
            var adult = single["Fares"].Single(f => (string)f["Type"] == "Adult");

            var page = Open(() => new TicketsPage());
            var onSale = Model<BaseTicketsViewModel>(page);
            Assert.True(Wait(() => onSale.SplitFareItems != null && onSale.SplitFareItems.Any()));
            // Turning on HasSplitFares shows the per-fare list, from which the Adult fare of
            // Single is picked by its seed Id.
            AndroidDevice.Run(() => onSale.HasSplitFares = true);
            Select(page, AndroidDevice.Run(() => onSale.SplitFareItems.Single(x => x.Id == (int)adult["Id"])));

            Assert.True(Wait(() => Top() is CartPage cart && Model<CartViewModel>(cart).Items?.Count == 1));
            var basket = (CartPage)Top();
            var line = Model<CartViewModel>(basket).Items.Single();
            Assert.Equal(((string)single["Name"], (decimal)adult["Price"]), (line.Name, line.Total));

            // The handler is given a picker built like a basket row's: ClassId carries the line
            // Id, and index 2 of the items 1 to 5 selects 3. The total must then be three fares,
            // for example 2.50 each gives 7.50.
            Handle(basket, "Quantity_Changed", AndroidDevice.Run(() => new Picker { ClassId = line.Id.ToString(), ItemsSource = new[] { 1, 2, 3, 4, 5 }, SelectedIndex = 2 }), EventArgs.Empty);
            Assert.True(Wait(() => Model<CartViewModel>(basket).Total == 3 * (decimal)adult["Price"]));

            AndroidDevice.Run(() => Model<CartViewModel>(basket).PromoCodeEntry = "NOT-A-CODE");
            Tap("APPLY");
            Assert.True(Wait(() => Top() is GenericTextModal));
            // An unknown code shows a modal and leaves the total at three fares.
            Assert.Equal(3 * (decimal)adult["Price"], Model<CartViewModel>(basket).Total);
            // Back on the basket, the page loads the basket again into a new view model.
            var refused = Model<CartViewModel>(basket);
            AndroidDevice.Run(() => Passenger.Current.MainPage.Navigation.PopModalAsync());
            // Waiting for a different view model instance that has also finished loading avoids
            // reading the discarded one.
            Assert.True(Wait(() => Top() == basket && Model<CartViewModel>(basket) != refused && !Model<CartViewModel>(basket).IsLoading));

            // The first seed code with Percent 100 makes the basket free, and its message must
            // name the code.
            var free = Seed("promocodes.json").First(p => (int)p["Percent"] == 100);
            AndroidDevice.Run(() => Model<CartViewModel>(basket).PromoCodeEntry = (string)free["Code"]);
            Tap("APPLY");
            Assert.True(Wait(() => Model<CartViewModel>(basket).PromoCode?.Applied == true && Model<CartViewModel>(basket).Total == 0));
            Assert.Contains((string)free["Code"], Model<CartViewModel>(basket).PromoCode.Message);

            // Checkout leads to order review. Paying for a zero total must end with My Tickets at
            // the end of the navigation stack.
            Handle(basket, "Checkout_Clicked", null, EventArgs.Empty);
            Assert.True(Wait(() => Top() is ReviewOrderPage review && Model<CartViewModel>(review).HasItems));
            Tap("PAY WITH CARD");

            Assert.True(Wait(() => Passenger.Current.MainPage.Navigation.NavigationStack.Last() is MyTicketsTabbedPage));
            var mine = api.MyTickets(registered.Id).Result.Result.Tickets;
            // Three purchased tickets whose names start with Single, one for each unit of
            // quantity.
            Assert.Equal(3, mine.Count(t => t.Name.StartsWith((string)single["Name"]) && t.Status == TicketStatus.Purchased));
        }

        [Fact]
        public void CheckoutWithoutAPhotoAsksForOneAndTheDetailsPageUploadsItThenGoesOnToPayment()
        {
            var api = Passenger.Current.ApiService;
            // This rider is registered without a photo.
            var user = SignInNewRider();
            // The first fare of the first seed ticket is added through the API rather than through
            // the screens.
            Assert.True(api.AddToCart(user.Id, (int)Seed("tickets.json")[0]["Fares"][0]["Id"]).Result.Success);

            var basket = Open(() => new CartPage());
            Assert.True(Wait(() => Model<CartViewModel>(basket).HasItems));
            Handle(basket, "Checkout_Clicked", null, EventArgs.Empty);
            // Checking out without a photo shows NoPhotoModal, and its Upload leads to the details
            // page.
            Assert.True(Wait(() => Top() is NoPhotoModal));
            Tap("Upload");

            Assert.True(Wait(() => Top() is YourDetailsPage));
            // A picture file is written into the device's Pictures folder before Change photo is
            // tapped, and the page must then offer a photo for confirmation.
            var pictures = Directory.CreateDirectory(Path.Combine(Xamarin.Essentials.StandInDevice.DataFolder, "Pictures")).FullName;
            File.WriteAllBytes(Path.Combine(pictures, "IMG_0001.jpg"), new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            Tap("Change photo");
            Assert.True(Wait(() => Model<Dralenix.App.ViewModels.Account.RegisterViewModel>(Top()).ShowConfirmImage));
            Tap("CONFIRM PHOTO");

            Assert.True(Wait(() => Top() is ReviewOrderPage));
            // HasImage on a fresh login shows that the upload reached the server.
            Assert.True(api.Login(user.EmailAddress, "secret-pass").Result.Result.HasImage);
        }

        [Fact]
        public void MyTicketsAreSortedByStatusAndAnActivatedTicketOpensWithItsBarcode()
        {
            var user = SignIn();
            // A single "now" is shared by both filters, so each seed ticket lands in exactly one
            // of the expired or current lists.
            var now = DateTime.Now;
            var seed = Seed("users.json").Single(u => (string)u["EmailAddress"] == SeedEmail)["Tickets"].ToList();
            var expired = seed.Where(t => (DateTime)t["ExpiryDate"] < now).Select(t => (string)t["Code"]);
            var current = seed.Where(t => (DateTime)t["ExpiryDate"] >= now).Select(t => (string)t["Code"]);

            var page = Open(() => new MyTicketsTabbedPage());
            Assert.True(Wait(() => Model<TicketsPurchasedViewModel>(page)?.ItemsExpired?.SelectMany(g => g).Any() == true));
            var tickets = Model<TicketsPurchasedViewModel>(page);
            // The order of the active and purchased group is not asserted, so both sides are
            // sorted. Expired tickets must appear in seed order.
            Assert.Equal(current.OrderBy(c => c), tickets.ItemsActiveAndPurchased.SelectMany(g => g).Select(t => t.TicketCode).OrderBy(c => c));
            Assert.Equal(expired, tickets.ItemsExpired.SelectMany(g => g).Select(t => t.TicketCode));
            // Paused tickets must appear among the active ones in seed order.
            Assert.Equal(seed.Where(t => (bool?)t["Paused"] == true).Select(t => (string)t["Code"]), tickets.ItemsActiveAndPurchased.SelectMany(g => g).Where(t => t.Status == TicketStatus.Paused).Select(t => t.TicketCode));

            // The row of a purchased ticket is the purchased card; its ACTIVATE opens the activation.
            var carnet = tickets.ItemsActiveAndPurchased.SelectMany(g => g).First(t => t.Status == TicketStatus.Purchased && t.ActivationsRemaining > 0);
            // The row is built from the template selector outside the list. Its view is created,
            // bound to the ticket, and searched for a tappable layout holding the upper-cased
            // activate label, and then its tap command is run as a touch would.
            AndroidDevice.Run(() =>
            {
                var list = Find<ListView>(page, l => l.ItemsSource == tickets.ItemsActiveAndPurchased);
                var cell = (ViewCell)((DataTemplateSelector)list.ItemTemplate).SelectTemplate(carnet, list).CreateContent();
                cell.BindingContext = carnet;
                var activate = Find<Layout<View>>(cell.View, l => l.GestureRecognizers.Any() && Find<Label>(l, x => x.Text == Dralenix.App.Resources.AppResources.ActivateTrip.ToUpper() || x.Text == Dralenix.App.Resources.AppResources.ActivateTicket.ToUpper()) != null);
                var tap = (TapGestureRecognizer)activate.GestureRecognizers.Single();
                tap.Command.Execute(tap.CommandParameter);
            });
            Assert.True(Wait(() => Top() is TicketActivationModal));
            Tap("ACTIVATE");

            Assert.True(Wait(() => Top() is TicketPage));
            var shown = Model<MyTicketViewModel>(Top());
            Assert.Equal((carnet.TicketCode, OrderDetailStatus.Activated), (shown.Ticket.UniqueCode, shown.Ticket.Status));
            // The ticket page must carry an image with a source set.
            Assert.NotNull(AndroidDevice.Run(() => Find<Image>(Top(), i => true).Source));

            Tap("CLOSE");
            // After CLOSE the ticket must show as Active with one activation fewer, for example 10
            // remaining becomes 9.
            Assert.True(Wait(() => Model<TicketsPurchasedViewModel>(page).ItemsActiveAndPurchased.SelectMany(g => g).Any(t => t.TicketCode == carnet.TicketCode && t.Status == TicketStatus.Active)));
            var active = Model<TicketsPurchasedViewModel>(page).ItemsActiveAndPurchased.SelectMany(g => g).Single(t => t.TicketCode == carnet.TicketCode);
            Assert.Equal(carnet.ActivationsRemaining - 1, active.ActivationsRemaining);
            var activeCard = AndroidDevice.Run(() =>
            {
                var list = Find<ListView>(page, l => l.ItemsSource == Model<TicketsPurchasedViewModel>(page).ItemsActiveAndPurchased);
                var cell = (ViewCell)((DataTemplateSelector)list.ItemTemplate).SelectTemplate(active, list).CreateContent();
                cell.BindingContext = active;
                return cell.View;
            });
            // The card built for the active ticket must show its name.
            Assert.NotNull(Find<Label>(activeCard, l => l.Text == active.Name));
        }

        [Fact]
        public void ActivatingAnExpiredTicketShowsTheServersRefusal()
        {
            SignIn();
            // The code of the first seed ticket whose ExpiryDate has passed.
            var code = (string)Seed("users.json").Single(u => (string)u["EmailAddress"] == SeedEmail)["Tickets"].First(t => (DateTime)t["ExpiryDate"] < DateTime.Now)["Code"];

            // The modal is opened directly with a view model holding only the code, so the refusal
            // can only come from the server's answer.
            var modal = Open(() => new TicketActivationModal { BindingContext = new TicketActivationModalViewModel { Ticket = new DetailModel { TicketCode = code } } });
            Tap("ACTIVATE");

            Assert.True(Wait(() => Top() is GenericTextModal));
            var message = Model<Dralenix.App.ViewModels.GenericTextViewModel>(Top());
            Assert.Equal(("Cannot view ticket", "This ticket has expired."), (message.Title, message.Message));
        }

        [Fact]
        public void FareCalculatorPricesATripByTheStagesBetweenTheTwoStopsEitherWay()
        {
            SignIn();
            // The first seed service in SeedRegion. Its FareStages must become the calculator's
            // locations, in order.
            var line = Seed("services.json").First(l => (string)l["Region"] == SeedRegion);
            var stages = line["FareStages"].ToList();

            // With true, selecting a service on this list opens FareCalculatorPage instead of the
            // route.
            var services = Open(() => new BusServicesPage(true));
            var list = Model<BusServicesViewModel>(services);
            Assert.True(Wait(() => list.FilteredItems?.Any() == true));
            Select(services, AndroidDevice.Run(() => list.FilteredItems.Single(s => s.Service == (string)line["LineName"])));

            Assert.True(Wait(() => Top() is FareCalculatorPage fares && Model<FareCalculatorViewModel>(fares).Locations != null));
            var page = (FareCalculatorPage)Top();
            var fare = Model<FareCalculatorViewModel>(page);
            Assert.Equal(stages.Select(s => (string)s["Name"]), fare.Locations.Select(l => l.Name));
            AndroidDevice.Run(() =>
            {
                // Origin is the first stage and destination the last, the longest trip.
                page.FindByName<Picker>("Origin").SelectedIndex = 0;
                page.FindByName<Picker>("Destination").SelectedIndex = stages.Count - 1;
            });

            // The expected price per fare type is Base plus PerStage times the stages crossed,
            // which is stages.Count minus 1. For example, 4 stages with Base 1.20 and PerStage
            // 0.50 give 1.20 + 0.50 × 3 = 2.70.
            var expected = line["StageFares"].Select(f => ((string)f["Type"], (double)f["Base"] + (double)f["PerStage"] * (stages.Count - 1))).ToList();
            // Prices are rounded to 2 places so that floating-point noise cannot break the
            // comparison.
            List<(string, double)> Prices() => fare.Prices?.Select(p => (p.TypeName, Math.Round(p.Price, 2))).ToList();
            Assert.True(Wait(() => Prices()?.SequenceEqual(expected) == true));

            // Swapping must exchange the two ends and give the same prices, since only the stages
            // between them count.
            Handle(page, "SwitchOriginAndDestination", null, EventArgs.Empty);
            Assert.True(Wait(() => fare.Origin.Name == (string)stages.Last()["Name"] && !fare.IsLoading));
            Assert.Equal((string)stages.First()["Name"], fare.Destination.Name);
            Assert.Equal(expected, Prices());
        }

        [Fact]
        public void ABusServiceFoundBySearchOpensItsRouteBothWaysAndIsSavedAsAFavourite()
        {
            SignIn();
            // Stop names by AtcoCode, used to turn each route's stop codes into the names the page
            // shows.
            var stops = Seed("stops.json").ToDictionary(s => (string)s["AtcoCode"], s => (string)s["Name"]);
            var line = Seed("services.json").First(l => (string)l["Region"] == SeedRegion);

            var services = Open(() => new BusServicesPage());
            var list = Model<BusServicesViewModel>(services);
            Assert.True(Wait(() => list.FilteredItems?.Any() == true));
            // "HILLSIDE" must leave only this line, an unmatched term must leave none, and an
            // empty string must bring back the whole list.
            AndroidDevice.Run(() => list.SearchString = "HILLSIDE");
            Assert.Equal(new[] { (string)line["LineName"] }, list.FilteredItems.Select(s => s.Service));
            AndroidDevice.Run(() => list.SearchString = "no such place");
            Assert.Empty(list.FilteredItems);
            AndroidDevice.Run(() => list.SearchString = "");
            Select(services, AndroidDevice.Run(() => list.FilteredItems.Single(s => s.Service == (string)line["LineName"])));

            Assert.True(Wait(() => Top() is BusStopTabbedPage));
            var tabs = (BusStopTabbedPage)AndroidDevice.Run(() => Passenger.Current.MainPage.Navigation.NavigationStack.Last());
            // Each seed route must be one tab titled by its Direction and must list its stops'
            // names in order.
            foreach (var route in line["Routes"])
            {
                var tab = AndroidDevice.Run(() => tabs.Children.OfType<BusStopsPage>().Single(p => p.Title == (string)route["Direction"]));
                Assert.Equal(route["Stops"].Select(s => stops[(string)s["AtcoCode"]]), Model<BusStopListViewModel>(tab).Items.Select(s => s.Name));
            }

            var outbound = AndroidDevice.Run(() => tabs.Children.OfType<BusStopsPage>().First());
            // Save_Clicked toggles: the first call saves the service for the region and marks
            // IsSaved, and the second removes it.
            Handle(outbound, "Save_Clicked", null, EventArgs.Empty);
            var region = Passenger.Current.SettingsService.Region.Id;
            Assert.True(Favourites.IsBusServiceSaved((string)line["LineName"], region));
            Assert.True(Model<BusStopListViewModel>(outbound).IsSaved);
            Handle(outbound, "Save_Clicked", null, EventArgs.Empty);
            Assert.False(Favourites.IsBusServiceSaved((string)line["LineName"], region));
        }

        [Fact]
        public void AStopOnTheRouteShowsTheRestOfTodaysDeparturesOfThatService()
        {
            SignIn();
            var now = DateTime.Now;
            // The timetable key is the day's name on Saturday or Sunday, and "Weekdays" otherwise.
            var day = now.DayOfWeek == DayOfWeek.Saturday || now.DayOfWeek == DayOfWeek.Sunday ? now.DayOfWeek.ToString() : "Weekdays";
            var line = Seed("services.json").First(l => (string)l["Region"] == SeedRegion);
            var route = line["Routes"].First(r => (string)r["Direction"] == "Outbound");
            var stop = route["Stops"][1];
            // Expected departures are each of today's timetable start times plus the stop's
            // Minutes offset, keeping only those not yet past. For example, a 09:10 start with 6
            // minutes gives 09:16.
            var expected = route["Timetable"][day]
                .Select(t => now.Date + TimeSpan.Parse((string)t, CultureInfo.InvariantCulture) + TimeSpan.FromMinutes((int)stop["Minutes"]))
                .Where(at => at >= now)
                .Select(at => (at.ToString("HH:mm"), (string)route["Destination"]))
                .ToList();

            var services = Open(() => new BusServicesPage());
            var list = Model<BusServicesViewModel>(services);
            Assert.True(Wait(() => list.FilteredItems?.Any() == true));
            Select(services, AndroidDevice.Run(() => list.FilteredItems.Single(s => s.Service == (string)line["LineName"])));
            Assert.True(Wait(() => Top() is BusStopTabbedPage));
            var outbound = AndroidDevice.Run(() => ((BusStopTabbedPage)Passenger.Current.MainPage.Navigation.NavigationStack.Last()).Children.OfType<BusStopsPage>().First());
            Select(outbound, AndroidDevice.Run(() => Model<BusStopListViewModel>(outbound).Items.Single(s => s.Atcocode == (string)stop["AtcoCode"])));

            // The list filters the stop's departures down to the service, once they have come.
            Assert.True(Wait(() => Top() is BusStopDeparturesPage departures && Model<DeparturesViewModel>(departures).LastRefreshed > now));
            var stopPage = Model<DeparturesViewModel>(Top());
            // Late in the day no departures may remain, and then NoDepartures must be set instead.
            if (expected.Any())
                Assert.Equal(expected, AndroidDevice.Run(() => stopPage.Departures.Select(d => (d.EstimatedTime, d.Destination)).ToList()));
            else
                Assert.NotNull(stopPage.NoDepartures);
        }

        [Fact]
        public void TheRoutesFareItemOpensTheFareCalculatorOnItsService()
        {
            SignIn();
            var route = OpenRoute();
            // The route's service must match exactly one seed line by name.
            var line = Seed("services.json").Single(l => (string)l["LineName"] == Model<BusStopListViewModel>(route).Service.Service);

            // The route page's first toolbar item is the fare item.
            AndroidDevice.Run(() => ((IMenuItemController)route.ToolbarItems.First()).Activate());

            Assert.True(Wait(() => Top() is FareCalculatorPage fares && Model<FareCalculatorViewModel>(fares).Locations != null));
            Assert.Equal(line["FareStages"].Select(s => (string)s["Name"]), Model<FareCalculatorViewModel>(Top()).Locations.Select(l => l.Name));
        }

        [Fact]
        public void AStopsBellAlertsTheRiderAsTheDeviceComesNearIt()
        {
            SignIn();
            var route = OpenRoute();
            var stops = Model<BusStopListViewModel>(route).Items;
            // The device is placed at the first stop, away from the third stop that the bell is
            // set on.
            AndroidDevice.Run(() => Xamarin.Essentials.StandInDevice.SetLocation(stops[0].Latitude, stops[0].Longitude));
            var stop = stops[2];

            // The bell is the ImageButton in the third row's cell, and TemplatedItems index 2
            // matches stops[2].
            var bell = AndroidDevice.Run(() => Find<ImageButton>(((ViewCell)Find<ListView>(route, l => true).TemplatedItems[2]).View, b => true));
            AndroidDevice.Run(() => ((IButtonController)bell).SendClicked());
            Assert.True(Wait(() => stop.AlertOnly));
            // Moving the device to that stop must show NextStopModal named for it.
            AndroidDevice.Run(() => Xamarin.Essentials.StandInDevice.SetLocation(stop.Latitude, stop.Longitude));

            Assert.True(Wait(() => Top() is Dralenix.PassengerApp.Views.NextStopModal));
            Assert.Equal(stop.Name, Model<NextStopModalViewModel>(Top()).Name);
        }

        [Fact]
        public void JourneyPlannerFindsTheRoutesBetweenTwoPickedPlaces()
        {
            SignIn();
            var page = Open(() => new JourneyPlanner());
            var plan = Model<JourneyPlannerViewModel>(page);

            // Each search bar is focused and the page's focus handler is called directly, so the
            // page knows which field the next pick fills. The typed text must narrow the
            // suggestions to descriptions containing it.
            foreach (var (field, typed) in new[] { ("Origin...", "Market"), ("Destination...", "Hillside") })
            {
                var bar = AndroidDevice.Run(() => Find<SearchBar>(page, s => s.Placeholder == field));
                AndroidDevice.Run(() => bar.Focus());
                Handle(page, "FocusedEvent", bar, new FocusEventArgs(bar, true));
                AndroidDevice.Run(() => bar.Text = typed);
                Assert.True(Wait(() => plan.FilteredItems.Any() && plan.FilteredItems.All(p => p.description.Contains(typed))));
                Select(page, AndroidDevice.Run(() => plan.FilteredItems.First()));
            }
            Assert.StartsWith("Market", plan.OriginText);
            Assert.StartsWith("Hillside", plan.DestinationText);

            // The departure time is set to 9:00. Every route returned must leave at or after that
            // time, ordered earliest first.
            AndroidDevice.Run(() => plan.Time = new TimeSpan(9, 0, 0));
            Tap("SEARCH FOR ROUTES");

            Assert.True(Wait(() => Top() is JourneyPlannerResults));
            var results = Model<JourneyPlannerResultViewModel>(Top());
            // The results page must echo both picked places, and the response status must be OK.
            Assert.Equal((plan.OriginText, plan.DestinationText, "OK"), (results.Origin, results.Destination, results.Results.status));
            Assert.NotEmpty(results.Results.routes);
            var departures = results.Results.routes.Select(r => TimeSpan.Parse(r.legs[0].departure_time.text, CultureInfo.InvariantCulture)).ToList();
            Assert.All(departures, d => Assert.True(d >= plan.Time));
            Assert.Equal(departures.OrderBy(d => d), departures);
        }
    }
}
