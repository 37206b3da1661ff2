/*
 * Runs the portal client against an in-process server loaded with the seed data. The tests cover
 * registration refusals, stop departures compared with times worked out directly from the seed
 * timetable, and the free and paid checkout flows from cart to held ticket. xUnit creates
 * PortalServerFixture once per test class and shares it among that class's tests, so each
 * registration uses a fresh e-mail address to avoid clashing with accounts made earlier. Each call
 * blocks on its task with Result or Wait, and the steps within a test run in the order the
 * server's state needs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dralenix.App.Services;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.ApiV2.Response;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dralenix.Tests
{
    /// <summary>
    /// Starts the portal server stand-in (stubs/Backend) in the test process on a free loopback
    /// port, with the seed data copied next to the tests.
    /// </summary>
    public class PortalServerFixture : IDisposable
    {
        public static readonly string DataFolder = Path.Combine(AppContext.BaseDirectory, "data");
        /// <summary>
        /// Port 0 lets the operating system pick a free port, and the address actually bound is
        /// read back from Urls.
        /// </summary>
        readonly WebApplication server = Backend.Server.Start("http://127.0.0.1:0", DataFolder);

        public string BaseUrl => server.Urls.First();

        /// <summary>
        /// Each call builds a new client on the same server, with a trailing slash added to the
        /// base URL.
        /// </summary>
        public DraleNixService Client() => new DraleNixService(BaseUrl + "/", "company-guid");

        /// <summary>
        /// Stops the server synchronously, since Dispose cannot await.
        /// </summary>
        public void Dispose() => server.StopAsync().GetAwaiter().GetResult();
    }

    public class DraleNixServiceTests : IClassFixture<PortalServerFixture>
    {
        const string SeedEmail = "alice@example.com";
        readonly PortalServerFixture portal;
        readonly DraleNixService service;

        public DraleNixServiceTests(PortalServerFixture portal)
        {
            this.portal = portal;
            service = portal.Client();
        }

        /// <summary>Registers a new user and signs in, as the app does after registration.</summary>
        APIUser NewUser()
        {
            // The N format writes the Guid as 32 hex digits without hyphens, which gives an
            // address that no earlier registration on the shared server has used.
            var email = $"rider-{Guid.NewGuid():N}@example.com";
            Assert.True(service.Register("Rider", "Test", "07700 900123", email, "secret-pass", "", "", true, null).Result.Success);
            // The login result supplies the user Id and e-mail address that the checkout tests
            // pass on.
            return service.Login(email, "secret-pass").Result.Result;
        }

        [Fact]
        public void RefusedCallSurfacesTheServersModelStateMessage()
        {
            // Reuses an e-mail address that a seed account already holds, so the server refuses
            // the registration.
            var result = service.Register("Alice", "Again", "", SeedEmail, "another-pass", "", "", true, null).Result;

            Assert.False(result.Success);
            Assert.Equal(System.Net.HttpStatusCode.BadRequest, result.ResponseCode);
            Assert.Equal(new List<string> { "An account already exists for this e-mail address." }, result.Messages);
        }

        /// <summary>
        /// The departures the seed timetable gives for a stop from a time to the end of that day:
        /// every route calling there (not ending there), journey start plus the stop's minutes.
        /// </summary>
        static List<(DateTime Time, string Line)> ExpectedDepartures(string atcoCode, DateTime after)
        {
            // The seed timetable keys Saturdays and Sundays by day name and files every other day
            // under Weekdays.
            var dayKind = after.DayOfWeek == DayOfWeek.Saturday || after.DayOfWeek == DayOfWeek.Sunday ? after.DayOfWeek.ToString() : "Weekdays";
            // Leaving out each route's last stop drops routes that only end at this stop. For
            // example, a stop at minute offset 11 of a journey starting at 08:15 gives a departure
            // at 08:26.
            return (from line in JArray.Parse(File.ReadAllText(Path.Combine(PortalServerFixture.DataFolder, "services.json")))
                    from route in line["Routes"]
                    let stops = route["Stops"].ToList()
                    let stop = stops.Take(stops.Count - 1).FirstOrDefault(s => (string)s["AtcoCode"] == atcoCode)
                    where stop != null && route["Timetable"][dayKind] != null
                    from start in route["Timetable"][dayKind].Select(t => after.Date + TimeSpan.Parse((string)t))
                    let time = start.AddMinutes((int)stop["Minutes"])
                    where time >= after
                    orderby time
                    select (time, (string)line["LineName"])).ToList();
        }

        [Theory]
        [InlineData("0500NT0002", "2025-03-10T16:50:00")] // Monday, both services
        [InlineData("0500NT0002", "2025-03-15T09:00:00")] // Saturday timetable
        [InlineData("0500HS0001", "2025-03-16T07:00:00")] // Sunday at the end of route 1
        public void DeparturesOfAStopForAGivenTimeComeFromTheTimetable(string atcoCode, string time)
        {
            var after = DateTime.Parse(time);
            var expected = ExpectedDepartures(atcoCode, after);

            var result = service.BusStopsDepartures(atcoCode, false, after, true).Result;

            Assert.True(result.Success);
            // Guards against both lists being empty, which would pass the comparison without
            // testing anything.
            Assert.NotEmpty(expected);
            Assert.Equal(expected, result.Result.DepartureInformation.Select(d => (d.DepartureTime, d.LineName)).ToList());
            Assert.Equal(expected[0].Time, result.Result.NextDeparture.TimeOfDepartureFromStop);
        }

        [Fact]
        public void AfterTheLastBusTheStopTellsTheLastDepartureOfTheDay()
        {
            var lateEvening = new DateTime(2025, 3, 16, 21, 0, 0); // Sunday
            // Starting from midnight covers the whole day, and Last picks the latest departure
            // because the list is ordered by time.
            var lastOfDay = ExpectedDepartures("0500NT0002", lateEvening.Date).Last();

            var result = service.BusStopsDepartures("0500NT0002", false, lateEvening, true).Result;

            Assert.Empty(result.Result.DepartureInformation);
            Assert.Null(result.Result.NextDeparture);
            Assert.Equal((lastOfDay.Time, lastOfDay.Line), (result.Result.LastDeparture.TimeOfDepartureFromStop, result.Result.LastDeparture.LineName));
        }

        [Fact]
        public void FreeCheckoutIssuesATicketThatActivatesOnlyWhileActivationsRemain()
        {
            var user = NewUser();
            var single = service.GetTickets("Northtown").Result.Result.MobileTickets.Single(t => t.Name == "Single");
            var fare = single.Fares.Single(f => f.Type == "Adult");

            // Each step depends on the one before it. The basket holds the fare at full price, the
            // free checkout is refused while the total is above zero, the promo code brings the
            // total to zero, and only then does the free checkout issue a ticket.
            var basket = service.AddToCart(user.Id, fare.Id).Result.Result;
            var unpaid = service.PayFree(user.Id, "BH-App").Result;
            var discounted = service.ApplyPromoCode(user.Id, "FREETRIAL").Result.Result;
            var order = service.PayFree(user.Id, "BH-App").Result;
            var held = service.MyTickets(user.Id).Result.Result.Tickets.Single();
            var activated = service.ActivateMyTicket(user.Id, held.TicketCode, "53.80,-1.54").Result;
            // A second activation of the same ticket, made after its single activation has been
            // used.
            var again = service.ActivateMyTicket(user.Id, held.TicketCode, null).Result;

            Assert.Equal(fare.Price, basket.OrderTotal);
            Assert.False(unpaid.Success);
            Assert.Equal(0m, discounted.OrderTotal);
            Assert.True(order.Success);
            Assert.Equal((fare.Id, TicketStatus.Purchased, 1), (held.TicketId, held.Status, held.ActivationsRemaining));
            Assert.True(activated.Success);
            Assert.Equal(held.TicketCode, activated.Result.Ticket.UniqueCode);
            Assert.NotEmpty(activated.Result.Ticket.Barcode.Base64.Uri);
            Assert.False(again.Success);
            Assert.Equal(new List<string> { "This ticket has no activations remaining." }, again.Messages);
            // The successful order also leaves the cart empty.
            Assert.Empty(service.Cart(user.Id).Result.Result.Details);
        }

        [Fact]
        public void PaidCheckoutStaysUnpaidUntilTheBillingServiceTakesThePayment()
        {
            var user = NewUser();
            var fare = service.GetTickets("Northtown").Result.Result.MobileTickets.Single(t => t.Name == "Day Rider").Fares.First();
            service.AddToCart(user.Id, fare.Id).Wait();

            // The payment token links the two PayProcess calls and the MarkPaid call on the test
            // server.
            var payment = service.Pay(user.EmailAddress, "secret-pass").Result.Result.PaymentOptions;
            var before = service.PayProcess(payment.Token).Result.Result;
            // Records the payment on the server's billing side, which is what makes the order
            // complete at the next PayProcess.
            Backend.Billing.MarkPaid(payment.Token);
            var after = service.PayProcess(payment.Token).Result.Result;

            Assert.StartsWith(portal.BaseUrl, payment.PaymentUrl);
            Assert.False(before.Complete);
            Assert.True(after.Complete);
            Assert.Equal((fare.Price, fare.Id), (after.Amount, after.PaymentOrderDetails.Single().TicketId));
            Assert.Equal(fare.Id, service.MyTickets(user.Id).Result.Result.Tickets.Single().TicketId);
        }
    }
}
