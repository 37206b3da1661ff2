/*
 * Drives NextStopService and WatcherService along built stop lists with evenly spaced position
 * fixes, then checks the events they raise. The cases are the next stop naming each stop in turn,
 * a circular route wrapping to its start, no stop chosen when the first fix is far from every
 * stop, and entry, arrival and exit at a stop's geofence. Line builds the stops, and Drive turns
 * them into fixes that end exactly on the last stop.
 */
using System.Collections.Generic;
using System.Linq;
using Dralenix.NextStop;
using Dralenix.NextStop.Models;
using Dralenix.NextStop.Utils;
using Xunit;

namespace Dralenix.Tests
{
    public class NextStopTests
    {
        // About 333 m between stops, running north.
        static List<BusStopModel> Line(params string[] codes) =>
            codes.Select((c, i) => new BusStopModel { Atcocode = c, Name = "Stop " + c, Location = new LocationModel { Lat = 51.5 + i * 0.003, Lon = -0.1 } }).ToList();

        // A fix about every 22 m from each stop to the next, along the whole list.
        static IEnumerable<LocationModel> Drive(List<BusStopModel> stops)
        {
            for (var i = 0; i + 1 < stops.Count; i++)
            {
                var a = stops[i].Location; var b = stops[i + 1].Location;
                // About 333 m divided by 22 rounds to 15 fixes per leg, about 22.2 m apart, while
                // a leg shorter than 11 m rounds to none.
                var n = (int)System.Math.Round(DistanceUtil.calculateDistance(a.Lat, a.Lon, b.Lat, b.Lon) / 22);
                // k stops short of n, so a leg's end point is not emitted and the next leg's first
                // fix covers it; only the final stop is added after the loop.
                for (var k = 0; k < n; k++)
                    yield return new LocationModel { Lat = a.Lat + (b.Lat - a.Lat) * k / n, Lon = a.Lon + (b.Lon - a.Lon) * k / n };
            }
            yield return stops.Last().Location;
        }

        [Fact]
        public void NextStopChangedNamesEachStopInTurnAlongTheRoute()
        {
            var stops = Line("A", "B", "C", "D");
            var service = new NextStopService(stops);
            var seen = new List<(string Stop, bool Announce)>();
            // The handler reads CurrentStopApproching, so the test needs that property updated
            // before the event is raised.
            service.NextStopChanged += (s, e) => seen.Add((service.CurrentStopApproching?.Atcocode, e.AnnounceChange));

            foreach (var fix in Drive(stops)) service.UpdateLocation(fix.Lat, fix.Lon);

            // The first stop is named without an announcement, and each later change is announced.
            Assert.Equal(new[] { ("A", false), ("B", true), ("C", true), ("D", true) }, seen);
            // Past the last stop there is no next stop.
            Assert.Null(service.NextStop);
        }

        [Fact]
        public void CircularRouteWrapsBackToItsFirstStop()
        {
            // A, B, C and back to A; the lap is driven twice.
            var stops = new List<BusStopModel>
            {
                new BusStopModel { Atcocode = "A", Location = new LocationModel { Lat = 51.500, Lon = -0.100 } },
                new BusStopModel { Atcocode = "B", Location = new LocationModel { Lat = 51.503, Lon = -0.100 } },
                new BusStopModel { Atcocode = "C", Location = new LocationModel { Lat = 51.503, Lon = -0.105 } },
                new BusStopModel { Atcocode = "A", Location = new LocationModel { Lat = 51.500, Lon = -0.100 } },
            };
            var service = new NextStopService(stops);
            var seen = new List<string>();
            // CurrentPosition is used as an index into the stops list, where A sits at both 0 and
            // 3.
            service.NextStopChanged += (s, e) => seen.Add(stops[e.CurrentPosition].Atcocode);

            var lap = Drive(stops).ToList();
            // The second lap skips its first fix, which repeats the first lap's last fix at A.
            foreach (var fix in lap.Concat(lap.Skip(1))) service.UpdateLocation(fix.Lat, fix.Lon);

            // Each lap names B, C and then the first stop again, announced as the loop restarts.
            Assert.Equal(new[] { "A", "B", "C", "A", "B", "C", "A" }, seen.Take(7));
        }

        [Fact]
        public void FirstFixTooFarFromEveryStopChoosesNone()
        {
            var stops = Line("A", "B");
            var service = new NextStopService(stops);
            var changes = 0;
            service.NextStopChanged += (s, e) => changes++;

            service.UpdateLocation(51.49, -0.1); // about 1.1 km south of A

            // No stop is chosen from a fix 1.1 km away, yet ClostestStop still returns A as the
            // nearest stop.
            Assert.Equal(0, changes);
            Assert.Null(service.CurrentStopApproching);
            Assert.Equal("A", service.ClostestStop(51.49, -0.1).BusStop.Atcocode);
        }

        [Fact]
        public void WatcherEntersAndExitsAStopsGeofence()
        {
            var stops = Line("A", "B");
            var watcher = new WatcherService(stops) { GeoFenceDistance = 100 };
            var events = new List<string>();
            watcher.Entered += (s, e) => events.Add("in " + e.Details.BusStop.Atcocode);
            watcher.Exited += (s, e) => events.Add("out " + e.Details.BusStop.Atcocode);
            watcher.IsAtStop += (s, e) => events.Add("at " + e.Details.BusStop.Atcocode);

            var b = stops[1].Location;
            watcher.UpdateLocation(b.Lat - 0.0018, b.Lon); // 200 m before B: outside
            watcher.UpdateLocation(b.Lat - 0.0008, b.Lon); // 89 m: inside the 100 m fence less its 10 m tolerance
            watcher.UpdateLocation(b.Lat, b.Lon);
            watcher.UpdateLocation(b.Lat + 0.0012, b.Lon); // 133 m past B: out again

            // A lies about 133 m below the first fix and farther below the others, outside its 100
            // m fence, so it raises no events.
            Assert.Equal(new[] { "in B", "at B", "out B" }, events);
        }
    }
}
