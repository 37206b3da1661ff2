// Stand-in of the Dralenix portal server: bus stop departures worked out from the stored
// timetables, stop and town suggestions, and a journey planner for direct buses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Backend
{
    /// <summary>
    /// Departures turns every route calling at a stop before its last one, with times for the
    /// date's day kind, into Calls, each at journey start plus the stop's minutes. The journey
    /// route reads each end as "lat,lon" or as the mean point of stops of that name or locality;
    /// Rides pairs boarding stops within 0.8 km of the origin with later stops within 0.8 km of the
    /// destination. A ride must leave after the walk in at 12 minutes per km (0.5 km from 09:00
    /// needs 09:06); each journey keeps its shortest total walk, and the five earliest arrivals are
    /// kept.
    /// </summary>
    static class StopRoutes
    {
        record DeparturesInput(string AtcoCode, DateTime? DepartureDate, bool IncludeOperators, string LineName);
        record JourneyInput(string Origin, string Destination, DateTime DepartureDate);

        /// <summary>A journey of a route calling at one of its stops.</summary>
        public record Call(Line Line, Route Route, RouteStop Stop, DateTime Start)
        {
            public DateTime At => Start.AddMinutes(Stop.Minutes);
        }

        /// <summary>The timetable's day kind of a date: Weekdays, Saturday or Sunday.</summary>
        public static string DayKind(DateTime day) => day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday ? day.DayOfWeek.ToString() : "Weekdays";

        /// <summary>
        /// Every journey of day that leaves the stop atcoCode (a route's last stop is only arrived
        /// at), in time order.
        /// </summary>
        public static List<Call> Departures(Store store, string atcoCode, DateTime day) =>
            (from line in store.Lines
             from route in line.Routes
             let stop = route.Stops.Take(route.Stops.Count - 1).FirstOrDefault(s => s.AtcoCode == atcoCode)
             where stop != null && route.Timetable.ContainsKey(DayKind(day))
             from time in route.Timetable[DayKind(day)]
             select new Call(line, route, stop, day.Date + TimeSpan.Parse(time, CultureInfo.InvariantCulture))).OrderBy(c => c.At).ToList();

        public static object OperatorView(Store store, string noc)
        {
            var op = store.Operator(noc);
            return op == null ? null : new { Id = op.NOC, op.Name, op.NameOnLicence, TradingName = op.Name, op.NOC, op.Logo, HasLogo = op.Logo != null };
        }

        static object StopDetails(Stop s) => new
        {
            s.AtcoCode, s.Name, Latitude = s.Latitude.ToString(CultureInfo.InvariantCulture), Longitude = s.Longitude.ToString(CultureInfo.InvariantCulture), s.Locality, s.Indicator, s.Bearing
        };

        /// <summary>Great-circle distance in kilometres.</summary>
        public static double Km(double lat1, double lon1, double lat2, double lon2)
        {
            double Rad(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lon2 - lon1) / 2), 2);
            return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        /// <summary>"lat,lon", or else a stop or town name, as a position; null when unknown.</summary>
        static (double Latitude, double Longitude)? Place(Store store, string text)
        {
            var parts = (text ?? "").Split(',');
            if (parts.Length == 2 && Api.TryPosition(parts[0], parts[1], out var lat, out var lon))
                return (lat, lon);
            var stops = store.Stops.Where(s => string.Equals(s.Name, text?.Trim(), StringComparison.OrdinalIgnoreCase) || string.Equals(s.Locality, text?.Trim(), StringComparison.OrdinalIgnoreCase)).ToList();
            return stops.Any() ? (stops.Average(s => s.Latitude), stops.Average(s => s.Longitude)) : null;
        }

        public const double WalkKm = 0.8, WalkMinutesPerKm = 12;

        /// <summary>A journey of a route from a stop near the origin to a later stop near the destination.</summary>
        public record Ride(Line Line, Route Route, RouteStop Board, RouteStop Alight, Stop BoardStop, Stop AlightStop, double WalkInKm, double WalkOutKm, Call Call);

        /// <summary>
        /// The journeys of days that board within walking distance of origin and alight within
        /// walking distance of destination.
        /// </summary>
        public static IEnumerable<Ride> Rides(Store store, (double Latitude, double Longitude) origin, (double Latitude, double Longitude) destination, IEnumerable<DateTime> days) =>
            from line in store.Lines
            from route in line.Routes
            from board in route.Stops
            let boardStop = store.Stop(board.AtcoCode)
            let walkIn = Km(origin.Latitude, origin.Longitude, boardStop.Latitude, boardStop.Longitude)
            where walkIn <= WalkKm
            from alight in route.Stops.SkipWhile(s => s != board).Skip(1)
            let alightStop = store.Stop(alight.AtcoCode)
            let walkOut = Km(destination.Latitude, destination.Longitude, alightStop.Latitude, alightStop.Longitude)
            where walkOut <= WalkKm
            from day in days
            from call in Departures(store, board.AtcoCode, day).Where(c => c.Route == route)
            select new Ride(line, route, board, alight, boardStop, alightStop, walkIn, walkOut, call);

        public static void Map(WebApplication app, Store store)
        {
            // The rest of the day's departures from the time asked (now when none is given), or
            // the whole day's when upcomingDeparturesToday is false; with the day's next and last.
            app.MapPost("/api/busstops/departures", (DeparturesInput input, bool? upcomingDeparturesToday) =>
            {
                lock (store.Lock)
                {
                    var stop = store.Stop(input.AtcoCode);
                    if (stop == null)
                        return Api.NotFound("Bus stop not found.");
                    var from = input.DepartureDate ?? DateTime.Now;
                    var day = Departures(store, stop.AtcoCode, from).Where(c => string.IsNullOrEmpty(input.LineName) || string.Equals(c.Line.LineName, input.LineName, StringComparison.OrdinalIgnoreCase)).ToList();
                    var upcoming = day.Where(c => c.At >= from).ToList();
                    object Times(Call c) => c == null ? null : new
                    {
                        LineId = c.Line.Id, c.Line.LineName, BusStopName = stop.Name, Atcocode = stop.AtcoCode, ServiceId = c.Line.Id, c.Route.Origin, c.Route.Destination,
                        c.Line.Description, Direction = (int)c.Route.Direction, Towards = c.Route.Destination, JourneyDepartureTime = c.Start, TimeOfDepartureFromStop = c.At
                    };
                    return Results.Json(new
                    {
                        stop.AtcoCode, BusStopName = stop.Name, BusStopLocality = stop.Locality, stop.Indicator, stop.Bearing,
                        Services = string.Join(", ", day.Select(c => c.Line.LineName).Distinct()),
                        Operators = input.IncludeOperators ? day.Select(c => c.Line.NOC).Distinct().Select(noc => OperatorView(store, noc)).ToList() : null,
                        DepartureInformation = (upcomingDeparturesToday ?? true ? upcoming : day).Select(c => new
                        {
                            RouteDepartureTime = c.Start, DepartureTime = c.At, ScheduledDepartureTime = c.At, Direction = (int)c.Route.Direction, c.Route.Origin, c.Route.Destination,
                            Towards = c.Route.Destination, ServiceDescription = c.Line.Description, DescriptionList = c.Line.Description.Split('-', StringSplitOptions.TrimEntries), RealTime = false, RealTimeStatus = "NotAvailable",
                            RouteDescriptions = c.Route.Stops.SkipWhile(s => s != c.Stop).Skip(1).Select(s => store.Stop(s.AtcoCode).Name).ToList(),
                            ServiceDestination = c.Route.Destination, LineId = c.Line.Id.ToString(), c.Line.LineName, LineFriendlyName = c.Line.LineName,
                            Operators = input.IncludeOperators ? new[] { OperatorView(store, c.Line.NOC) } : null
                        }),
                        NextDeparture = Times(upcoming.FirstOrDefault()),
                        LastDeparture = Times(day.LastOrDefault())
                    });
                }
            });

            app.MapGet("/api/busstops/suggestions", (string searchTerm) =>
            {
                lock (store.Lock)
                    return Results.Json(new
                    {
                        Query = searchTerm,
                        Results = store.Stops.Where(s => !string.IsNullOrWhiteSpace(searchTerm) && $"{s.Name} {s.Locality}".Contains(searchTerm.Trim(), StringComparison.OrdinalIgnoreCase))
                            .Select((s, i) => new { s.Name, StopIndicator = s.Indicator, StopBearing = s.Bearing, s.AtcoCode, Order = i, Source = "BusStop", Coords = Api.Coords(s.Latitude, s.Longitude), s.Locality, Type = "BusStop" })
                    });
            });

            app.MapGet("/api/journeyplanner/townsuggestions", (string searchTerm, string region) =>
            {
                lock (store.Lock)
                {
                    var regionStops = store.Lines.Where(l => string.IsNullOrEmpty(region) || l.Region == region).SelectMany(l => l.Routes).SelectMany(r => r.Stops).Select(s => s.AtcoCode).ToHashSet();
                    var towns = store.Stops.Where(s => regionStops.Contains(s.AtcoCode) && !string.IsNullOrWhiteSpace(searchTerm) && s.Locality.Contains(searchTerm.Trim(), StringComparison.OrdinalIgnoreCase))
                        .GroupBy(s => s.Locality).OrderBy(g => g.Key);
                    return Results.Json(new
                    {
                        Query = searchTerm,
                        Results = towns.Select((g, i) => new { Name = g.Key, Order = i, Source = "Locality", Coords = Api.Coords(g.Average(s => s.Latitude), g.Average(s => s.Longitude)), Locality = g.Key, Type = "Town" })
                    });
                }
            });

            // Direct buses between stops within walking distance of each end, leaving after the
            // time asked on that day; the five that arrive first.
            app.MapPost("/api/journeyplanner/journey", (JourneyInput input) =>
            {
                lock (store.Lock)
                {
                    var origin = Place(store, input.Origin);
                    var destination = Place(store, input.Destination);
                    if (origin == null)
                        return Api.Invalid("Origin", "We cannot find the place you are travelling from.");
                    if (destination == null)
                        return Api.Invalid("Destination", "We cannot find the place you are travelling to.");
                    var trips = Rides(store, origin.Value, destination.Value, new[] { input.DepartureDate })
                        .Where(t => t.Call.At >= input.DepartureDate.AddMinutes(t.WalkInKm * WalkMinutesPerKm));
                    // The best stop pair of each journey: the shortest total walk.
                    var best = trips.GroupBy(t => (t.Route, t.Call.Start)).Select(g => g.OrderBy(t => t.WalkInKm + t.WalkOutKm).First())
                        .OrderBy(t => t.Call.Start.AddMinutes(t.Alight.Minutes)).Take(5);

                    object Walking(double km) => new { WalkInKM = Math.Round((decimal)km, 2), WalkInMinutes = Math.Round((decimal)(km * WalkMinutesPerKm), 1) };
                    return Results.Json(new
                    {
                        FromAddress = input.Origin, ToAddress = input.Destination, DateOfTravel = input.DepartureDate.Date, HourOfTravel = input.DepartureDate.Hour, MinuteOfTravel = input.DepartureDate.Minute,
                        StartLocation = Api.Coords(origin.Value.Latitude, origin.Value.Longitude), FinishLocation = Api.Coords(destination.Value.Latitude, destination.Value.Longitude),
                        Routes = best.Select(t =>
                        {
                            var arrive = t.Call.Start.AddMinutes(t.Alight.Minutes);
                            var op = store.Operator(t.Line.NOC);
                            return new
                            {
                                StartWalkDetails = Walking(t.WalkInKm), EndWalkDetails = Walking(t.WalkOutKm),
                                LineDetails = new { t.Line.Id, Name = t.Line.LineName, CompanyName = op?.Name, ServiceId = t.Line.Id, Direction = (int)t.Route.Direction, t.Line.Description },
                                FromBusStopDetails = StopDetails(t.BoardStop), ToBusStopDetails = StopDetails(t.AlightStop),
                                JourneyTiming = new[] { new { LineId = t.Line.Id, DepartureTime = t.Call.At, ArrivalTime = arrive, OperatorID = t.Line.NOC, OperatorName = op?.Name } },
                                BusStops = t.Route.Stops.SkipWhile(s => s != t.Board).TakeWhile(s => s != t.Alight).Append(t.Alight).Select(s => StopDetails(store.Stop(s.AtcoCode))),
                                OperatorDetails = OperatorView(store, t.Line.NOC),
                                StartLocation = Api.Coords(origin.Value.Latitude, origin.Value.Longitude), FinishLocation = Api.Coords(destination.Value.Latitude, destination.Value.Longitude),
                                DepartTime = t.Call.At, ArriveTime = arrive
                            };
                        })
                    });
                }
            });
        }
    }
}
