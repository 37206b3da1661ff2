/*
 * Checks the app's shared logic: push payloads turned into notification actions, purchased tickets
 * grouped and converted for their tabs and templates, ticket search, next-stop announcements along
 * a route, and saved favourite services. Each test builds its input with the small helpers here
 * and then reads the resulting view models or converter output. The static constructor chooses the
 * data folder before any test runs. Notifications.AudioAnnouncementEnabled and
 * Favourites.BusServices are static, so their values are shared by every test in the run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Dralenix.App.Converters;
using Dralenix.App.Extensions;
using Dralenix.App.Models;
using Dralenix.App.Resources;
using Dralenix.App.TemplateSelectors;
using Dralenix.App.Utils;
using Dralenix.App.ViewModels.Tickets;
using Dralenix.App.ViewModels.Travel;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.NextStop;
using Dralenix.NextStop.Models;
using Xamarin.Forms;
using Xunit;

namespace Dralenix.Tests
{
    public class AppTests
    {
        /// <summary>
        /// Runs once, before any test of this class. A folder already named in DRALENIX_DATA_DIR is
        /// kept; otherwise the Guid gives each test run a new, empty folder, so nothing written by
        /// an earlier run is found there.
        /// </summary>
        static AppTests()
        {
            // Settings live in the stand-in device's data folder; give the tests one of their own.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DRALENIX_DATA_DIR")))
                Environment.SetEnvironmentVariable("DRALENIX_DATA_DIR", Path.Combine(Path.GetTempPath(), "dralenix-tests-" + Guid.NewGuid()));
        }

        /// <summary>
        /// Pairs the arguments in order as key then value: Payload("a", "1", "b", "2") gives (a, 1)
        /// and (b, 2). With an odd count, the integer division by two drops the last key.
        /// </summary>
        static List<Tuple<string, string>> Payload(params string[] keysAndValues) =>
            Enumerable.Range(0, keysAndValues.Length / 2).Select(i => Tuple.Create(keysAndValues[2 * i], keysAndValues[2 * i + 1])).ToList();

        /// <summary>
        /// The second case checks that an id which is not a number leaves Id null, while the text
        /// fields of the payload are still read.
        /// </summary>
        [Theory]
        [InlineData("42", 42)]
        [InlineData("not-a-number", null)]
        public void PushPayloadForABookingOpensThatBooking(string id, int? expectedId)
        {
            var action = NotificationModels.Parse(Payload("actionView", "booking", "id", id, "subject", "Pick-up changed",
                "message", "Your bus now leaves at 08:10", "userId", "u-7", "event", "BookingUpdated"));

            // IsType both checks the concrete type and casts to it for the field checks below.
            var booking = Assert.IsType<BookingNotificationAction>(action);
            Assert.Equal(expectedId, booking.Id);
            Assert.Equal("Pick-up changed", booking.Subject);
            Assert.Equal("Your bus now leaves at 08:10", booking.Message);
            Assert.Equal("u-7", booking.UserId);
            Assert.Equal("BookingUpdated", booking.Event);
        }

        /// <summary>
        /// Each known actionView value gives its own action type, and an unknown one (timeline
        /// here) gives null rather than a default action.
        /// </summary>
        [Theory]
        [InlineData("notifications", typeof(NotificationsAction))]
        [InlineData("bookings", typeof(BookingsNotificationAction))]
        [InlineData("timeline", null)]
        public void PushPayloadPicksTheScreenNamedByActionView(string actionView, Type expected)
        {
            var action = NotificationModels.Parse(Payload("userId", "u-7", "actionView", actionView));

            Assert.Equal(expected, action?.GetType());
            // Only a non-null action is cast. Both expected types are read through
            // ActionViewModel.Name, which must equal the actionView string.
            if (action != null)
                Assert.Equal(actionView, ((ActionViewModel)action).Name);
        }

        [Fact]
        public void PushPayloadWithoutActionViewOpensNothing()
        {
            // An id alone is not enough: with no actionView key, the payload yields null.
            Assert.Null(NotificationModels.Parse(Payload("userId", "u-7", "id", "42")));
        }

        /// <summary>
        /// Derives every field from id so an assertion can be traced back: Ticket(2, ...) has
        /// TicketId 102, TicketName Adult 2 and TicketCode T2, all under type Day at price 4.5.
        /// </summary>
        static DetailModel Ticket(int id, TicketStatus status, DateTime purchased, DateTime? activated = null, DateTime? expiry = null, List<PaymentOrderDetailTripModel> trips = null) =>
            new DetailModel
            {
                Id = id, TicketId = 100 + id, TicketTypeName = "Day", TicketName = "Adult " + id, Price = 4.5m, Status = status,
                PurchasedDate = purchased, ActivatedDate = activated, ExpiryDate = expiry, TicketCode = "T" + id, Trips = trips
            };

        [Fact]
        public void MyTicketsShowTheActiveTicketRightNowAndGroupTheRestByPurchaseDate()
        {
            // DateTime.Now is read once, so every date in this test shares one anchor.
            var now = DateTime.Now;
            var older = new DateTime(2023, 3, 14, 9, 0, 0);
            var result = new MyTicketModel
            {
                Tickets = new List<DetailModel>
                {
                    Ticket(1, TicketStatus.Expired, older),
                    Ticket(2, TicketStatus.Active, now.AddMinutes(-1), activated: now.AddMinutes(-30), expiry: now.AddHours(2)),
                    Ticket(3, TicketStatus.Purchased, now.AddDays(-40))
                }
            };

            var vm = new TicketsPurchasedViewModel(result, canGift: true);

            // The expected order puts the active ticket first, then the purchased one, then the
            // expired one, not the input order 1, 2, 3.
            Assert.Equal(new[] { 2, 3, 1 }, vm.Items.Select(x => x.Id));
            // The active ticket has no trips of its own; its activation window is what is live now.
            var rightNow = Assert.Single(vm.ItemsActiveTicketsAndTripsRightNow);
            Assert.Equal("Day - Adult 2", rightNow.Name);
            Assert.Equal(now.AddHours(2), rightNow.ExpiryDate);
            // Ticket 2 was bought one minute before now, and the test expects it under the
            // PurchasedJustNow heading.
            Assert.Equal(AppResources.PurchasedJustNow, vm.ItemsActive.First().Heading);
            // The expired ticket's heading is its purchase month name and year, built with the
            // same format string and the current culture.
            Assert.Equal(older.ToString("MMMM yyyy"), vm.ItemsExpired.First().Heading);
            Assert.True(vm.ItemsPurchasedHasItems);
            // The canGift value passed to the constructor reaches every item.
            Assert.All(vm.Items, x => Assert.True(x.CanGift));
        }

        [Fact]
        public void ActiveTicketListsItsActivationWindowFirstAndDropsExpiredTrips()
        {
            var now = DateTime.Now;
            // Trip 7 ended a day ago and trip 8 starts in one hour, so only trip 8 is still to
            // come.
            var trips = new List<PaymentOrderDetailTripModel>
            {
                new PaymentOrderDetailTripModel { Id = 7, ActivationDate = now.AddDays(-2), ExpiryDate = now.AddDays(-1) },
                new PaymentOrderDetailTripModel { Id = 8, ActivationDate = now.AddHours(1), ExpiryDate = now.AddHours(3) }
            };

            var active = TicketPurchasedViewModel.Convert(Ticket(1, TicketStatus.Active, now.AddDays(-3), now.AddMinutes(-10), now.AddMinutes(50), trips), true);
            var paused = TicketPurchasedViewModel.Convert(Ticket(2, TicketStatus.Paused, now.AddDays(-3), now.AddMinutes(-10), now.AddMinutes(50), trips), true);

            // The active ticket gains a first entry with TripId 0 for its own activation window,
            // which started ten minutes ago, ahead of trip 8. Trip 7 is dropped.
            Assert.Equal(new[] { 0, 8 }, active.Trips.Select(t => t.TripId));
            Assert.Equal(now.AddMinutes(-10), active.Trips[0].ActivationDate);
            // With the same dates, a paused ticket gets no activation-window entry, only the trip
            // still to come.
            Assert.Equal(new[] { 8 }, paused.Trips.Select(t => t.TripId));
        }

        /// <summary>
        /// Cases read as fare type, paid flag, days from today to the activation date, and expected
        /// state. For example, TermPass unpaid with the date three days ahead gives
        /// NotPaidNotInDate, yet a Default fare in that state gives PaidNotInDate. A null paid flag
        /// with a past date gives PaymentError.
        /// </summary>
        [Theory]
        [InlineData(TicketFareType.Default, null, null, DateCanActivateState.OK)]
        [InlineData(TicketFareType.TermPass, false, null, DateCanActivateState.OK)]
        [InlineData(TicketFareType.TermPass, false, 3, DateCanActivateState.NotPaidNotInDate)]
        [InlineData(TicketFareType.TermPass, null, -1, DateCanActivateState.PaymentError)]
        [InlineData(TicketFareType.TermPass, true, 3, DateCanActivateState.PaidNotInDate)]
        [InlineData(TicketFareType.TermPass, true, -1, DateCanActivateState.OK)]
        [InlineData(TicketFareType.Default, false, 3, DateCanActivateState.PaidNotInDate)]
        [InlineData(TicketFareType.Default, false, 0, DateCanActivateState.OK)]
        public void PurchasedTicketCanBeActivatedOnlyWhenPaidAndInDate(TicketFareType fareType, bool? paid, int? activateAfterDays, DateCanActivateState expected)
        {
            var detail = Ticket(1, TicketStatus.Purchased, DateTime.Now.AddDays(-1));
            detail.FareType = fareType;
            detail.Paid = paid;
            // A null day count leaves no activation date. Otherwise the date is midnight today
            // plus the count, so 0 means today and -1 means yesterday.
            detail.ActivationAfterDate = activateAfterDays.HasValue ? DateTime.Today.AddDays(activateAfterDays.Value) : (DateTime?)null;

            Assert.Equal(expected, TicketPurchasedViewModel.Convert(detail, false).DateCanActivateState);
        }

        /// <summary>
        /// Each view model's Id is its index in the arguments, so the asserted Ids are positions in
        /// this list.
        /// </summary>
        static ObservableCollection<TicketPurchasedViewModel> Purchases(params TicketStatus[] statuses) =>
            new ObservableCollection<TicketPurchasedViewModel>(statuses.Select((s, i) => new TicketPurchasedViewModel { Id = i, Status = s }));

        [Fact]
        public void TicketListConvertersKeepTheTicketsOfTheirTab()
        {
            var tickets = Purchases(TicketStatus.Active, TicketStatus.Expired, TicketStatus.Purchased, TicketStatus.Active, TicketStatus.Paused);

            // Positions 0 and 3 are Active. The Paused ticket at position 4 appears in none of the
            // three tabs.
            Assert.Equal(new[] { 0, 3 }, ((List<TicketPurchasedViewModel>)new TicketsActiveConverter().Convert(tickets, null, null, null)).Select(x => x.Id));
            Assert.Equal(new[] { 1 }, ((List<TicketPurchasedViewModel>)new TicketsExpiredConverter().Convert(tickets, null, null, null)).Select(x => x.Id));
            Assert.Equal(new[] { 2 }, ((List<TicketPurchasedViewModel>)new TicketsPurchasedConverter().Convert(tickets, null, null, null)).Select(x => x.Id));
            // A null collection gives null, not an empty list.
            Assert.Null(new TicketsActiveConverter().Convert(null, null, null, null));
        }

        /// <summary>
        /// Zero is spelled out, one takes the singular, and a null count gives an empty string.
        /// </summary>
        [Theory]
        [InlineData(0, "No trips remaining")]
        [InlineData(1, "1 trip remaining")]
        [InlineData(3, "3 trips remaining")]
        [InlineData(null, "")]
        public void TripsRemainingReadsAsASentence(int? trips, string expected)
        {
            Assert.Equal(expected, new TripsRemainingConverter().Convert(trips, typeof(string), null, null));
        }

        /// <summary>
        /// Purchased tickets use the inactive template. A status with no template of its own
        /// (Cancelled here) falls back to the unknown one.
        /// </summary>
        [Theory]
        [InlineData(TicketStatus.Active, "active")]
        [InlineData(TicketStatus.Purchased, "inactive")]
        [InlineData(TicketStatus.Expired, "expired")]
        [InlineData(TicketStatus.Pending, "pending")]
        [InlineData(TicketStatus.Paused, "paused")]
        [InlineData(TicketStatus.Cancelled, "unknown")]
        public void TicketTemplateFollowsTheTicketStatus(TicketStatus status, string expected)
        {
            // Each template builds a Label carrying its own name, so building the chosen
            // template's content shows which one was picked.
            DataTemplate Named(string name) => new DataTemplate(() => new Label { Text = name });
            var selector = new TicketDataTemplateSelector
            {
                ActiveTemplate = Named("active"), InactiveTemplate = Named("inactive"), ExpiredTemplate = Named("expired"),
                PendingTemplate = Named("pending"), PausedTemplate = Named("paused"), UnknownTemplate = Named("unknown")
            };

            var template = selector.SelectTemplate(new TicketPurchasedViewModel { Status = status }, null);

            Assert.Equal(expected, ((Label)template.CreateContent()).Text);
        }

        /// <summary>
        /// Overrides the ticket load with a finished task, so the base view model's filtering runs
        /// only on the lists the test assigns.
        /// </summary>
        class TicketsUnderTest : BaseTicketsViewModel
        {
            public override System.Threading.Tasks.Task GetTickets_CommandAsync(bool forceRefresh = false) => System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Fare ids are id times ten plus the fare's index: TicketType(1, Day Saver, Adult, Child)
        /// has fares 10 and 11.
        /// </summary>
        static TicketTypeViewModel TicketType(int id, string name, params (string Type, decimal Price)[] fares) =>
            new TicketTypeViewModel { Id = id, Name = name, Fares = fares.Select((f, i) => new TicketFaresViewModel { Id = id * 10 + i, Type = f.Type, Price = f.Price }).ToList() };

        /// <summary>
        /// With split fares off, the search runs over the per-type Items, so "day" finds Day Saver
        /// once. With them on, it runs over SplitFareItems, named type - fare, and an empty search
        /// keeps all three. The lower-case search still matches.
        /// </summary>
        [Theory]
        [InlineData(false, "day", new[] { "Day Saver" })]
        [InlineData(true, "day", new[] { "Day Saver - Adult", "Day Saver - Child" })]
        [InlineData(true, "", new[] { "Day Saver - Adult", "Day Saver - Child", "Week Pass - Adult" })]
        public void TicketSearchFiltersByNameInTheChosenList(bool splitFares, string search, string[] expected)
        {
            var types = new[] { TicketType(1, "Day Saver", ("Adult", 5m), ("Child", 2.5m)), TicketType(2, "Week Pass", ("Adult", 20m)) };
            var vm = new TicketsUnderTest
            {
                SplitFareItems = types.SelectMany(TicketViewModel.Convert).ToList().ToObservableCollection(),
                Items = types.Select(TicketViewModel.ConvertToFares).ToList().ToObservableCollection(),
                HasSplitFares = splitFares,
                SearchString = search
            };

            Assert.Equal(expected, vm.FilteredItems.Select(x => x.Name));
        }

        [Fact]
        public void TicketSearchWithNoSplitFaresLoadedShowsNothing()
        {
            var vm = new TicketsUnderTest
            {
                Items = new[] { TicketType(1, "Day Saver", ("Adult", 5m), ("Child", 2.5m)) }.Select(TicketViewModel.ConvertToFares).ToList().ToObservableCollection(),
                HasSplitFares = true,
                SearchString = "day"
            };

            // HasSplitFares asks for the split list, but SplitFareItems was never assigned, and
            // FilteredItems is then null, not empty.
            Assert.Null(vm.FilteredItems);
        }

        [Fact]
        public void NextStopIsAnnouncedOnceForEachNewStopAlongTheRoute()
        {
            // Stops lie 0.003 degrees of latitude apart on one meridian, about 330 metres each. B
            // and C share the name Station Road.
            var stops = new List<BusStopModel>
            {
                new BusStopModel { Atcocode = "A", Name = "Market Square", Location = new LocationModel { Lat = 51.500, Lon = -0.1 } },
                new BusStopModel { Atcocode = "B", Name = "Station Road", Location = new LocationModel { Lat = 51.503, Lon = -0.1 } },
                new BusStopModel { Atcocode = "C", Name = "Station Road", Location = new LocationModel { Lat = 51.506, Lon = -0.1 } },
                new BusStopModel { Atcocode = "D", Name = "Hospital", Location = new LocationModel { Lat = 51.509, Lon = -0.1 } }
            };
            // A static setting shared with other tests; it is set here so every result can be
            // checked for AudioAnnouncement.
            Notifications.AudioAnnouncementEnabled = true;
            var service = new NextStopService(stops);
            // spoken carries each result's CurrentlySpokenStop into the next CalculateResult call,
            // so each stop is compared with the name said before it.
            var spoken = "";
            var results = new List<NextStopResult>();
            service.NextStopChanged += (s, e) =>
            {
                var result = NextStopUtil.CalculateResult(stops, e, spoken);
                spoken = result.CurrentlySpokenStop;
                results.Add(result);
            };

            // Walks north in steps of 0.0002 degrees, about 22 metres, from A towards D. The bound
            // sits just above D's 51.509 so that rounding in the repeated sum still lets the walk
            // reach D.
            for (var lat = 51.500; lat <= 51.5091; lat += 0.0002)
                service.UpdateLocation(lat, -0.1);

            // Each stop raises exactly one result, in route order, however many location updates
            // fall near it.
            Assert.Equal(new[] { "A", "B", "C", "D" }, results.Select(r => r.CurrentBusStop.Atcocode));
            // The first stop is where the rider got on, and C has the name just spoken for B.
            Assert.Equal(new[] { false, true, false, true }, results.Select(r => r.AnounceMe));
            Assert.All(results, r => Assert.True(r.AudioAnnouncement));
        }

        [Fact]
        public void NextStopPastTheEndOfTheRouteGivesNoResult()
        {
            var stops = new List<BusStopModel> { new BusStopModel { Atcocode = "A", Name = "Market Square" } };

            // CurrentPosition 1 points past the one-stop route, and CalculateResult returns null
            // instead of throwing.
            Assert.Null(NextStopUtil.CalculateResult(stops, new NextStopChangeEvent { CurrentPosition = 1, AnnounceChange = true }, ""));
        }

        [Fact]
        public void SavedFavouriteServiceIsShownAsSavedInItsRegionOnly()
        {
            // A fresh line name keeps this service from matching any favourite already stored.
            var service = new BusService { LineName = "X" + Guid.NewGuid().ToString("N"), Origin = "Town", Destination = "Coast" };
            // The list is read, added to and assigned back, so the new favourite is stored
            // whatever the getter hands out.
            var favourites = Favourites.BusServices;
            favourites.Add(new BusServiceModel(BusServiceItemViewModel.Convert(service, 3), 3));
            Favourites.BusServices = favourites;

            // The favourite was saved with region 3, so the same service in region 4 is not shown
            // as saved.
            Assert.True(BusServiceItemViewModel.Convert(service, 3).IsSaved);
            Assert.False(BusServiceItemViewModel.Convert(service, 4).IsSaved);

            // Assigning the list without this line name removes the favourite again, after which
            // the service is no longer saved in region 3.
            Favourites.BusServices = Favourites.BusServices.Where(x => x.Service != service.LineName).ToList();
            Assert.False(BusServiceItemViewModel.Convert(service, 3).IsSaved);
        }
    }
}
