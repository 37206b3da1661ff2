// Stand-in of the Dralenix portal server: bus services, their routes, live buses from the stored
// vehicles, and service updates.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Backend
{
    static class BusRoutes
    {
        const double NearbyKm = 5;

        public static void Map(WebApplication app, Store store)
        {
            // The services of the region (any when empty) run by noc (any when empty) or, when
            // given, by one of operators (comma separated), whose name or number has searchTerm.
            IResult Services(string noc, string region, string searchTerm, string operators)
            {
                lock (store.Lock)
                {
                    var nocs = (operators ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                    var now = DateTime.Now;
                    return Results.Json(store.Lines
                        .Where(l => (string.IsNullOrEmpty(region) || l.Region == region)
                            && (nocs.Any() ? nocs.Contains(l.NOC) : string.IsNullOrEmpty(noc) || l.NOC == noc)
                            && (string.IsNullOrWhiteSpace(searchTerm) || $"{l.LineName} {l.Description}".Contains(searchTerm.Trim(), StringComparison.OrdinalIgnoreCase)))
                        .Select(l =>
                        {
                            var outbound = l.Routes.First(r => r.Direction == Direction.Outbound);
                            var running = l.Routes.Any(r => r.Timetable.TryGetValue(StopRoutes.DayKind(now), out var times)
                                && times.Any(t => now.Date + TimeSpan.Parse(t, CultureInfo.InvariantCulture) <= now && now <= now.Date + TimeSpan.Parse(t, CultureInfo.InvariantCulture).Add(TimeSpan.FromMinutes(r.Stops.Last().Minutes))));
                            var next = l.Routes.SelectMany(r => Enumerable.Range(0, 8).SelectMany(d => r.Timetable.TryGetValue(StopRoutes.DayKind(now.Date.AddDays(d)), out var times)
                                ? times.Select(t => now.Date.AddDays(d) + TimeSpan.Parse(t, CultureInfo.InvariantCulture)) : Enumerable.Empty<DateTime>())).Where(t => t > now).DefaultIfEmpty().Min();
                            var live = store.Vehicles.Count(v => v.LineId == l.Id);
                            return new
                            {
                                l.Id, l.LineName, LineId = l.Id, NationalOperatorCode = l.NOC, OperatorShortName = store.Operator(l.NOC)?.Name,
                                outbound.Origin, outbound.Destination, ServiceDescription = l.Description, Direction = (int)Direction.Outbound, HasLiveBusData = live > 0, LiveBusDataCount = live,
                                l.TicketerCode, IsInService = running, NextService = running || next == default ? (DateTime?)null : next,
                                TimetableDaysArray = new[] { "Weekdays", "Saturday", "Sunday" }.Where(k => l.Routes.Any(r => r.Timetable.ContainsKey(k))).ToList()
                            };
                        }).ToList());
                }
            }

            app.MapGet("/api/buses/livebuslist", (string noc, string region, string searchTerm) => Services(noc, region, searchTerm, null));

            app.MapGet("/api/buses/optionallivebuslist", (string noc, string region, string searchTerm, string operators) => Services(noc, region, searchTerm, operators));

            // The stops of a service's route in one direction, with the line to draw on the map.
            app.MapGet("/api/buses/OptionalOperatorServiceRoute", (string service, string region, bool? outbound, string ticketerCode) =>
            {
                lock (store.Lock)
                {
                    var line = store.Lines.FirstOrDefault(l => (string.IsNullOrEmpty(ticketerCode) || l.TicketerCode == ticketerCode) && (string.IsNullOrEmpty(region) || l.Region == region)
                        && (l.LineName == service || l.Id.ToString() == service));
                    if (line == null)
                        return Api.NotFound("Service not found.");
                    var route = line.Routes.First(r => r.Direction == (outbound ?? true ? Direction.Outbound : Direction.Inbound));
                    var stops = route.Stops.Select(s => store.Stop(s.AtcoCode)).ToList();
                    object Position(Stop s) => Api.Coords(s.Latitude, s.Longitude);
                    return Results.Json(new
                    {
                        HasSelected = true, DefaultLocation = Position(stops[0]), Color = line.Colour, Direction = route.Direction.ToString(),
                        RoutePlanModel = stops.Select(s => new { LineId = line.Id, s.AtcoCode, s.Name, s.Latitude, s.Longitude, CommonName = s.Name, s.Locality, s.Bearing, s.Indicator, ServiceName = line.LineName }),
                        WayPoints = stops.Select(Position)
                    });
                }
            });

            // Stored vehicles of a service (by name or ticketer code), or of every service of the
            // region when none is given.
            app.MapGet("/api/buses/realtime", (string service, string ticketerCode, string distanceUnit, string region) =>
            {
                lock (store.Lock)
                {
                    var lines = store.Lines.Where(l => string.IsNullOrEmpty(service) && string.IsNullOrEmpty(ticketerCode)
                        ? string.IsNullOrEmpty(region) || l.Region == region
                        : l.LineName == service || (!string.IsNullOrEmpty(ticketerCode) && l.TicketerCode == ticketerCode)).ToList();
                    return Results.Json(store.Vehicles.Where(v => lines.Any(l => l.Id == v.LineId)).Select(v => LiveBus(store, v, null, distanceUnit)).ToList());
                }
            });

            // Stored vehicles within reach of a position, nearest first, optionally of one service.
            app.MapGet("/api/buses/livebuses", (string latitude, string longitude, string service, string distanceUnit) =>
            {
                if (!Api.TryPosition(latitude, longitude, out var lat, out var lon))
                    return Api.Invalid("Latitude", "A position is needed.");
                lock (store.Lock)
                    return Results.Json(store.Vehicles
                        .Where(v => string.IsNullOrEmpty(service) || store.Lines.First(l => l.Id == v.LineId).LineName == service)
                        .Select(v => (v, km: StopRoutes.Km(lat, lon, v.Latitude, v.Longitude))).Where(x => x.km <= NearbyKm).OrderBy(x => x.km)
                        .Select(x => LiveBus(store, x.v, x.km, distanceUnit)).ToList());
            });

            app.MapGet("/api/buses/serviceupdates", (string region) =>
            {
                lock (store.Lock)
                {
                    var updates = store.Portal.Operators.SelectMany(o => o.Regions).Where(r => string.IsNullOrEmpty(region) || r.Name == region)
                        .SelectMany(r => r.ServiceUpdates.Select(u => (r, u))).OrderByDescending(x => x.u.PublishedDate).ToList();
                    var company = store.CompanyOf(region);
                    return Results.Json(new
                    {
                        Title = $"{company?.Name} service updates".Trim(), Link = company?.Website, PublishedDate = updates.Select(x => x.u.PublishedDate).DefaultIfEmpty().Max(),
                        Items = updates.Select(x => UpdateView(store, x.r, x.u))
                    });
                }
            });
        }

        /// <summary>A service update of a region, with the services it names.</summary>
        internal static object UpdateView(Store store, Region r, ServiceUpdate u) => new
        {
            u.Title, u.Link, u.PublishedDate, u.Description, Guid = u.Link, u.When,
            AffectedServices = u.Lines.Select(name => store.Lines.First(l => l.LineName == name && l.Region == r.Name))
                .Select(l => new { Title = l.LineName, TicketerId = l.TicketerCode, DralenixId = l.Id.ToString(), Regions = l.Region })
        };

        /// <summary>A stored vehicle with its service and next stop; distance only when a position was given.</summary>
        static object LiveBus(Store store, Vehicle v, double? km, string distanceUnit)
        {
            var line = store.Lines.First(l => l.Id == v.LineId);
            var route = line.Routes.First(r => r.Direction == v.Direction);
            var next = store.Stop(v.NextStop);
            var current = store.Stop(route.Stops.TakeWhile(s => s.AtcoCode != v.NextStop).LastOrDefault()?.AtcoCode);
            var last = store.Stop(route.Stops.Last().AtcoCode);
            var miles = string.Equals(distanceUnit, "miles", StringComparison.OrdinalIgnoreCase);
            return new
            {
                Latitude = v.Latitude.ToString(CultureInfo.InvariantCulture), Longitude = v.Longitude.ToString(CultureInfo.InvariantCulture),
                RecordedAtTime = v.RecordedAt.ToString("s", CultureInfo.InvariantCulture), LineRef = line.LineName, DirectionRef = v.Direction.ToString().ToLowerInvariant(),
                PublishedLineName = line.LineName, OperatorRef = line.NOC, Bearing = v.Bearing.ToString(CultureInfo.InvariantCulture), TicketMachineServiceCode = line.TicketerCode,
                v.JourneyCode, CurrentStopName = current?.Name, CurrentStopLocality = current?.Locality, NextStopName = next?.Name, NextStopLocality = next?.Locality, StopPointRef = v.NextStop, v.VehicleRef, Destination = route.Destination,
                RouteDescription = line.Description, DestinationStopName = last.Name, DestinationStopLocality = last.Locality, LastUpdated = v.RecordedAt,
                Distance = km == null ? null : new { DistanceInUnits = miles ? "miles" : "km", TravelDistance = Math.Round((decimal)(miles ? km.Value / 1.609344 : km.Value), 2) }
            };
        }
    }
}
