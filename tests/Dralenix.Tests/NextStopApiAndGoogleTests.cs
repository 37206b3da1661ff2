/*
 * Checks the NextStop API client and the Google directions client against the in-process server,
 * working most expected values out again from the seed JSON files. The helpers read a seed file,
 * name a day's timetable key and find the next given weekday. Through these helpers, several tests
 * depend on the current date or clock. GoogleService.BaseUrl is static and is pointed at the test
 * server in the constructor, which xUnit runs before each test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Dralenix.App.Services;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.Services.NextStopApi;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dralenix.Tests
{
    /// <summary>
    /// The NextStop API client and the Google directions client against stubs/Backend in the test
    /// process, as the NorvaNex app (its identifier) calls them.
    /// </summary>
    public class NextStopApiAndGoogleTests : IClassFixture<PortalServerFixture>
    {
        const string NorvaNexApp = "dbd48a8f-5e2a-4afe-b2ea-b0f129a2d135";
        readonly PortalServerFixture server;
        readonly NextStopApiService service;

        public NextStopApiAndGoogleTests(PortalServerFixture server)
        {
            this.server = server;
            service = new NextStopApiService(server.BaseUrl, NorvaNexApp);
            GoogleService.BaseUrl = server.BaseUrl;
        }

        static JArray Seed(string file) => JArray.Parse(File.ReadAllText(Path.Combine(PortalServerFixture.DataFolder, file)));

        static string DayKind(DateTime day) => day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday ? day.DayOfWeek.ToString() : "Weekdays";

        /// <summary>
        /// Looks one to seven days ahead, so the result is never today; on a Saturday it returns
        /// the following week's Saturday.
        /// </summary>
        static DateTime Next(DayOfWeek day) => Enumerable.Range(1, 7).Select(d => DateTime.Today.AddDays(d)).First(d => d.DayOfWeek == day);

        [Fact]
        public void RegionsAreTheCompanysAndAPinRegionOpensOnlyWithItsCode()
        {
            var regions = service.GetRegionsAsync().Result.Items.ToList();
            // Single requires exactly one pinned region, and the call below likewise requires
            // exactly one region without a pin.
            var locked = regions.Single(r => r.HasPin == true);

            Assert.Equal(new[] { "Hillvale", "Northtown" }, regions.Select(r => r.Name).OrderBy(n => n));
            Assert.False(service.RegionPinAsync(locked.Id, "0000").Result);
            Assert.True(service.RegionPinAsync(locked.Id, "4827").Result);
            // The correct code is still refused for a region that has no pin.
            Assert.False(service.RegionPinAsync(regions.Single(r => r.HasPin == false).Id, "4827").Result);
        }

        [Fact]
        public void UnknownAppIsRefusedWithTheServersMessage()
        {
            // Result wraps the client's failure in an AggregateException, and the inner
            // exception's message holds the server's JSON error body.
            var error = Assert.Throws<AggregateException>(() => new NextStopApiService(server.BaseUrl, "not-an-app").GetDocumentsAsync().Result);

            Assert.Equal("Authorization has been denied for this request.", (string)JObject.Parse(error.InnerException.Message)["error_description"]);
        }

        [Fact]
        public void StopsNearAPositionComeNearestFirst()
        {
            const double lat = 52.2070, lon = 0.1300;

            var stops = service.StopsNearbyAsync("52.2070", "0.1300", false, 3).Result.Items;

            // Ranks the seed stops by squared flat distance, scaling the longitude difference by
            // the cosine of the latitude (about 0.61 here) because degrees of longitude shrink
            // away from the equator. The square root is skipped since it does not change the
            // order, and taking three matches the limit passed above.
            var expected = Seed("stops.json").OrderBy(s => Math.Pow((double)s["Latitude"] - lat, 2) + Math.Pow(((double)s["Longitude"] - lon) * Math.Cos(lat * Math.PI / 180), 2)).Take(3).Select(s => (string)s["AtcoCode"]);
            Assert.Equal(expected, stops.Select(s => s.Atcocode));
            Assert.Equal("Market Street", stops[0].Name);
        }

        [Fact]
        public void AStopsDeparturesAreTheRestOfTodaysTimetable()
        {
            // Captured before the call, so the expected departures are those at or after this
            // moment, and the result depends on the time of day the test runs.
            var now = DateTime.Now;
            var departures = service.DeparturesAsync("0500NT0002").Result;

            // Uses the same calculation as the portal departure test and also matches each route's
            // destination. Each time is parsed with InvariantCulture so the seed's times read the
            // same under any current culture.
            var expected = (from line in Seed("services.json")
                            from route in line["Routes"]
                            let stops = route["Stops"].ToList()
                            let stop = stops.Take(stops.Count - 1).FirstOrDefault(s => (string)s["AtcoCode"] == "0500NT0002")
                            where stop != null && route["Timetable"][DayKind(now)] != null
                            from time in route["Timetable"][DayKind(now)]
                            let at = now.Date + TimeSpan.Parse((string)time, CultureInfo.InvariantCulture) + TimeSpan.FromMinutes((int)stop["Minutes"])
                            where at >= now
                            orderby at
                            select (at, (string)line["LineName"], (string)route["Destination"])).ToList();
            Assert.Equal(expected, departures.Items.Select(d => (d.DepartureTime, d.LineName, d.Destination)));
            // Once today's timetable is over, the next departure must fall after the start of
            // tomorrow.
            if (!expected.Any())
                Assert.True(departures.NextDeparture.DepartureTime > now.Date.AddDays(1));
        }

        [Fact]
        public void WordOfTheDayNamesTheTimetableAndTheUpdatesInForce()
        {
            var saturday = Next(DayOfWeek.Saturday);

            var today = service.GetServiceseWordOfTheDay(saturday).Result.Items;
            // A fixed early day on which the seed's route update is not yet in force, so only the
            // timetable item appears.
            var beforeTheUpdate = service.GetServiceseWordOfTheDay(new DateTime(2025, 3, 1)).Result.Items;

            Assert.Equal(("Saturday timetable", WordOfTheDayEnum.Info), (today[0].Title, today[0].Type));
            Assert.Contains(today, i => i.Type == WordOfTheDayEnum.Warning && i.Title == "Route 1: Mill Lane closed for resurfacing");
            Assert.Equal(new[] { "Saturday timetable" }, beforeTheUpdate.Select(i => i.Title));
        }

        [Fact]
        public void AVehiclesStatusComesFromItsPositionAgainstTheTimetable()
        {
            // NRVX-104 started its 08:15 inbound journey; seen at 08:34:45 about three quarters of
            // the way from Mill Lane (11 min) to Market Street (16 min), due there at about 08:29:40.
            var timing = service.GetBusTimings("NRVX-104").Result;
            var vehicle = service.GetVehicle("NRVX-104", 1, true, true, true, false).Result.Objects.Single();

            // The status call and the vehicle's own timing status must agree.
            Assert.Equal((BusTimingStatus.Late, 5), (timing.Status, timing.Minutes));
            Assert.Equal(BusTimingStatus.Late, vehicle.TimingStatus.Status);
            Assert.Equal(VehicleOccupancy.High, vehicle.Occupancy.Status);
        }

        [Fact]
        public void TweetsAreTheNewestStoredUpToTheLimit()
        {
            // Tweets come newest first, so a limit of two keeps the two highest status numbers in
            // descending order.
            var tweets = service.GetTweetsByHandle("NorvaNexBuses", 2).Result.Objects;

            Assert.Equal(new[] { "https://social.example/NorvaNexBuses/status/1003", "https://social.example/NorvaNexBuses/status/1002" }, tweets.Select(t => t.Url));
        }

        [Fact]
        public void WalkingDirectionsGoStraightBetweenThePositions()
        {
            var from = new LatitudeLongitude("52.2040", "0.1240");
            var to = new LatitudeLongitude("52.2063", "0.1290");

            // Walking mode returns a single straight step to the destination.
            var result = new GoogleService("YOUR_GOOGLE_API_KEY").Direction(from, to, GoogleService.TravelModes.walking).Result;

            var step = result.routes[0].legs[0].steps.Single();
            Assert.Equal("WALKING", step.travel_mode);
            // Metres along the great circle between the two positions.
            double Rad(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Rad(52.2063 - 52.2040) / 2), 2) + Math.Cos(Rad(52.2040)) * Math.Cos(Rad(52.2063)) * Math.Pow(Math.Sin(Rad(0.1290 - 0.1240) / 2), 2);
            // The haversine distance rounded to whole metres: about 256 m of latitude and 341 m of
            // longitude give about 426 m.
            Assert.Equal(Math.Round(6371000 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a))), step.distance.Value);
            // The float literals round the same way as the response's float coordinates, so the
            // comparison is exact.
            Assert.Equal((52.2063f, 0.1290f), (step.end_location.lat, step.end_location.lng));
        }
    }
}
