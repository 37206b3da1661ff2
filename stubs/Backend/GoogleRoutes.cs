// Stand-in of Google's directions and place autocomplete web services, in Google's answer
// shape, worked out from the request and the seed data: the places are the stored bus stops
// (their place_id is the stop's code), and a journey rides a stored service that links the two
// places, walking to and from it, or walks the whole way when none does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Backend
{
    /// <summary>
    /// Answers directions requests by resolving both ends to places. It then offers journeys that
    /// ride one stored service between stops within walking distance, found through
    /// StopRoutes.Rides. If none is found, or the mode is not transit, it gives a single walking
    /// leg. Autocomplete matches stored stops by the typed text.
    /// </summary>
    static class GoogleRoutes
    {
        record Place(string Address, double Latitude, double Longitude);

        static string StopAddress(Stop s) => $"{s.Name}, {s.Locality}";

        /// <summary>"place_id:CODE" of a stored stop, or "lat,lon"; null when neither.</summary>
        static Place Find(Store store, string text)
        {
            text = text?.Trim() ?? "";
            if (text.StartsWith("place_id:"))
            {
                var stop = store.Stop(text.Substring("place_id:".Length));
                return stop == null ? null : new Place(StopAddress(stop), stop.Latitude, stop.Longitude);
            }
            var parts = text.Split(',');
            return parts.Length == 2 && Api.TryPosition(parts[0], parts[1], out var lat, out var lon)
                ? new Place(text, lat, lon) : null;
        }

        static long Unix(DateTime local) => new DateTimeOffset(local).ToUnixTimeSeconds();

        static object Time(DateTime local) => new { text = local.ToString("HH:mm", CultureInfo.InvariantCulture), value = Unix(local), time_zone = TimeZoneInfo.Local.Id };

        static object Distance(double km) => new { text = km < 1 ? $"{Math.Round(km * 1000)} m" : $"{km.ToString("0.0", CultureInfo.InvariantCulture)} km", value = (int)Math.Round(km * 1000) };

        static object Duration(TimeSpan span)
        {
            var minutes = Math.Max(1, (int)Math.Round(span.TotalMinutes));
            return new { text = minutes >= 60 ? $"{minutes / 60} hour{(minutes >= 120 ? "s" : "")} {minutes % 60} mins" : $"{minutes} min{(minutes == 1 ? "" : "s")}", value = minutes * 60 };
        }

        static object Location(double latitude, double longitude) => new { lat = latitude, lng = longitude };

        static double Km(Place a, double latitude, double longitude) => StopRoutes.Km(a.Latitude, a.Longitude, latitude, longitude);

        static object Walk(string to, double fromLat, double fromLon, double toLat, double toLon) => new
        {
            travel_mode = "WALKING", html_instructions = $"Walk to {to}",
            distance = Distance(StopRoutes.Km(fromLat, fromLon, toLat, toLon)), duration = Duration(TimeSpan.FromMinutes(StopRoutes.Km(fromLat, fromLon, toLat, toLon) * StopRoutes.WalkMinutesPerKm)),
            start_location = Location(fromLat, fromLon), end_location = Location(toLat, toLon)
        };

        static object Leg(Place from, Place to, DateTime departs, DateTime arrives, double km, List<object> steps) => new
        {
            departure_time = Time(departs), arrival_time = Time(arrives), distance = Distance(km), duration = Duration(arrives - departs),
            start_address = from.Address, end_address = to.Address, start_location = Location(from.Latitude, from.Longitude), end_location = Location(to.Latitude, to.Longitude), steps
        };

        /// <summary>
        /// The bus journeys from near origin to near destination: boarding within walking distance
        /// of the origin, alighting within walking distance of the destination; the first three to
        /// leave after "when" (depart), or the last three to arrive by it (arrive).
        /// </summary>
        static List<object> BusRoutes(Store store, Place origin, Place destination, DateTime when, bool arrive)
        {
            var trips = (from r in StopRoutes.Rides(store, (origin.Latitude, origin.Longitude), (destination.Latitude, destination.Longitude), new[] { when.Date.AddDays(-1), when.Date, when.Date.AddDays(1) })
                         let departs = r.Call.At - TimeSpan.FromMinutes(r.WalkInKm * StopRoutes.WalkMinutesPerKm)
                         let arrives = r.Call.Start.AddMinutes(r.Alight.Minutes) + TimeSpan.FromMinutes(r.WalkOutKm * StopRoutes.WalkMinutesPerKm)
                         where arrive ? arrives <= when : departs >= when
                         select new { r.Line, r.Route, r.Board, r.Alight, r.BoardStop, r.AlightStop, r.WalkInKm, r.WalkOutKm, r.Call, departs, arrives }).ToList();
            // One trip per journey: the stop pair reached soonest and left last.
            var best = trips.GroupBy(t => (t.Route, t.Call.Start)).Select(g => g.OrderBy(t => t.arrives - t.departs).First());
            best = arrive ? best.OrderByDescending(t => t.arrives).Take(3).OrderBy(t => t.departs) : best.OrderBy(t => t.departs).Take(3);

            return best.Select(t =>
            {
                var op = store.Operator(t.Line.NOC);
                var ride = t.Route.Stops.SkipWhile(s => s != t.Board).TakeWhile(s => s != t.Alight).Append(t.Alight).Select(s => store.Stop(s.AtcoCode)).ToList();
                var rideKm = ride.Zip(ride.Skip(1), (a, b) => StopRoutes.Km(a.Latitude, a.Longitude, b.Latitude, b.Longitude)).Sum();
                var alightAt = t.Call.Start.AddMinutes(t.Alight.Minutes);
                var steps = new List<object>();
                if (t.WalkInKm > 0)
                    steps.Add(Walk(t.BoardStop.Name, origin.Latitude, origin.Longitude, t.BoardStop.Latitude, t.BoardStop.Longitude));
                steps.Add(new
                {
                    travel_mode = "TRANSIT", html_instructions = $"Bus towards {t.Route.Destination}", distance = Distance(rideKm), duration = Duration(alightAt - t.Call.At),
                    start_location = Location(t.BoardStop.Latitude, t.BoardStop.Longitude), end_location = Location(t.AlightStop.Latitude, t.AlightStop.Longitude),
                    transit_details = new
                    {
                        departure_stop = new { name = t.BoardStop.Name }, arrival_stop = new { name = t.AlightStop.Name },
                        departure_time = Time(t.Call.At), arrival_time = Time(alightAt), headsign = t.Route.Destination, num_stops = ride.Count - 1,
                        line = new
                        {
                            name = t.Line.Description, short_name = t.Line.LineName, color = t.Line.Colour, text_color = "#ffffff",
                            vehicle = new { name = "Bus", type = "BUS", icon = "//maps.gstatic.com/mapfiles/transit/iw2/6/bus2.png" },
                            agencies = new[] { new { name = op?.Name, url = op?.Website } }
                        }
                    }
                });
                if (t.WalkOutKm > 0)
                    steps.Add(Walk(destination.Address, t.AlightStop.Latitude, t.AlightStop.Longitude, destination.Latitude, destination.Longitude));
                var km = t.WalkInKm + rideKm + t.WalkOutKm;
                return (object)new { summary = $"{t.Line.LineName} {t.Line.Description}", legs = new[] { Leg(origin, destination, t.departs, t.arrives, km, steps) } };
            }).ToList();
        }

        public static void Map(WebApplication app, Store store)
        {
            app.MapGet("/maps/api/directions/json", (string origin, string destination, string mode, long? departure_time, long? arrival_time, string key) =>
            {
                // Any non-empty key is accepted here, whereas Google also checks that the key is
                // valid and answers REQUEST_DENIED for one that is not.
                if (string.IsNullOrEmpty(key))
                    return Results.Json(new { status = "REQUEST_DENIED", routes = new object[0] });
                Place from, to;
                lock (store.Lock)
                {
                    from = Find(store, origin);
                    to = Find(store, destination);
                }
                // A free-text address resolves to nothing in Find, so it gets NOT_FOUND here,
                // where Google would geocode it.
                if (from == null || to == null)
                    return Results.Json(new { status = "NOT_FOUND", routes = new object[0] });

                var arrive = arrival_time != null;
                var when = DateTimeOffset.FromUnixTimeSeconds(arrival_time ?? departure_time ?? Unix(DateTime.Now)).LocalDateTime;
                List<object> routes;
                lock (store.Lock)
                    routes = mode == "transit" ? BusRoutes(store, from, to, when, arrive) : new List<object>();
                if (!routes.Any())
                {
                    var km = Km(from, to.Latitude, to.Longitude);
                    var walk = TimeSpan.FromMinutes(km * StopRoutes.WalkMinutesPerKm);
                    routes.Add(new { summary = "Walk", legs = new[] { Leg(from, to, arrive ? when - walk : when, arrive ? when : when + walk, km, new List<object> { Walk(to.Address, from.Latitude, from.Longitude, to.Latitude, to.Longitude) }) } });
                }
                return Results.Json(new { status = "OK", routes });
            });

            // The stored stops whose name or place has the typed text, nearest the bias point
            // first when one is given, else by name; at most five, as Google gives.
            app.MapGet("/maps/api/place/autocomplete/json", (string input, string locationbias, string key) =>
            {
                if (string.IsNullOrEmpty(key))
                    return Results.Json(new { status = "REQUEST_DENIED", predictions = new object[0] });
                var bias = locationbias != null && locationbias.StartsWith("point:") ? Find(store, locationbias.Substring("point:".Length)) : null;
                lock (store.Lock)
                {
                    var found = store.Stops.Where(s => !string.IsNullOrWhiteSpace(input) && StopAddress(s).Contains(input.Trim(), StringComparison.OrdinalIgnoreCase));
                    found = bias == null ? found.OrderBy(StopAddress) : found.OrderBy(s => Km(bias, s.Latitude, s.Longitude));
                    // Each prediction carries only description and place_id, without Google's
                    // structured_formatting, terms, types or matched_substrings.
                    var predictions = found.Take(5).Select(s => new { description = StopAddress(s), place_id = s.AtcoCode }).ToList();
                    return Results.Json(new { status = predictions.Any() ? "OK" : "ZERO_RESULTS", predictions });
                }
            });
        }
    }
}
