// Stand-in of the NextStop API server (the routes of 004 NextStopApi/ that the apps' screens
// reach): regions and their PIN, documents, stops near a position, a stop's departures from the
// stored timetable, word of the day, a vehicle and its timing, tweets, tickets and ticket filters.
// Each request names its app by the identifier header (data/nextstop.json); the app sees the
// regions of its company.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Backend
{
    /// <summary>The NextStop API's own rows, keyed to the portal's regions, lines and vehicles by name.</summary>
    public class NextStopData
    {
        public List<NextStopApp> Apps { get; set; }
        public List<NextStopRegion> Regions { get; set; }
        public List<DocumentGroup> Documents { get; set; }
        public List<Tweet> Tweets { get; set; }
        public List<VehicleDetails> Vehicles { get; set; }
    }

    /// <summary>A company's app, by the identifier it sends, and the operator it belongs to.</summary>
    public class NextStopApp
    {
        public string Identifier { get; set; }
        public string NOC { get; set; }
    }

    public class NextStopRegion
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Type { get; set; }
        public string Country { get; set; }
        public string PrimaryColor { get; set; }
        public string TwitterHandle { get; set; }
        /// <summary>The code that opens the region, or null when it is open to all.</summary>
        public string Pin { get; set; }
    }

    public class DocumentGroup
    {
        public string NOC { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string Description { get; set; }
        public List<DocumentLink> Documents { get; set; }
    }

    public class DocumentLink
    {
        public string Name { get; set; }
        public string Url { get; set; }
    }

    public class Tweet
    {
        public string Region { get; set; }
        public string Name { get; set; }
        public string ScreenName { get; set; }
        public string Image { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    /// <summary>What the operator records of a vehicle beside its live position (vehicles.json).</summary>
    public class VehicleDetails
    {
        public string Ref { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public string Size { get; set; }
        public DateTime? LastCleaned { get; set; }
        public string Depot { get; set; }
        public bool HasWifi { get; set; }
        public bool HasUSBChargingPort { get; set; }
        public bool HasAudioAnnouncements { get; set; }
        public bool WheelchairRamp { get; set; }
        public int WheelchairCapacity { get; set; }
        public int SeatedCapacity { get; set; }
        public int SeatedOccupancy { get; set; }
        public int WheelchairOccupancy { get; set; }
    }

    static class NextStopRoutes
    {
        record PinInput(string Value);

        /// <summary>Refusals in the NextStop API's shape: {Message, error_description, ModelState}.</summary>
        public static IResult Error(int status, string message) =>
            Results.Json(new { Message = message, error_description = message, ModelState = (object)null }, statusCode: status);

        /// <summary>The app named by the request's identifier header, or null.</summary>
        public static NextStopApp App(Store store, HttpRequest request) =>
            store.NextStop.Apps.FirstOrDefault(a => a.Identifier == (string)request.Headers["identifier"]);

        /// <summary>The regions of the app's company.</summary>
        static List<NextStopRegion> Regions(Store store, NextStopApp app)
        {
            var names = store.Operator(app.NOC)?.Regions.Select(r => r.Name).ToList() ?? new List<string>();
            return store.NextStop.Regions.Where(r => names.Contains(r.Name)).ToList();
        }

        /// <summary>A region with its centre, the middle of the stops its services call at.</summary>
        static object RegionView(Store store, NextStopRegion r)
        {
            var stops = store.Lines.Where(l => l.Region == r.Name).SelectMany(l => l.Routes).SelectMany(x => x.Stops).Select(s => store.Stop(s.AtcoCode)).Distinct().ToList();
            return new
            {
                r.Id, r.Name, r.DisplayName, r.Type, r.Country, r.PrimaryColor, r.TwitterHandle, HasPin = r.Pin != null,
                HasBookableService = false, Location = stops.Any() ? Api.Coords(stops.Average(s => s.Latitude), stops.Average(s => s.Longitude)) : null
            };
        }

        static object DepartureItem(StopRoutes.Call c) => c == null ? null : new
        {
            c.Line.LineName, c.Route.Origin, c.Route.Destination, Towards = c.Route.Destination, DepartureTime = c.At, ScheduledDepartureTime = c.At,
            RealTime = false, RealTimeMinutes = (int?)null, RealTimeStatus = "NotAvailable", Direction = (int)c.Route.Direction
        };

        /// <summary>
        /// A stop with the departures still to come today (from now); when there are none, the
        /// first departure of a later day (within a week) and the last one that has left.
        /// </summary>
        static object StopView(Store store, Stop stop, bool includeDepartures, DateTime now)
        {
            var upcoming = StopRoutes.Departures(store, stop.AtcoCode, now).Where(c => c.At >= now).ToList();
            var next = upcoming.Any() ? null : Enumerable.Range(1, 7).Select(d => StopRoutes.Departures(store, stop.AtcoCode, now.Date.AddDays(d)).FirstOrDefault()).FirstOrDefault(c => c != null);
            var last = upcoming.Any() ? null : Enumerable.Range(0, 8).Select(d => StopRoutes.Departures(store, stop.AtcoCode, now.Date.AddDays(-d)).LastOrDefault(c => c.At < now)).FirstOrDefault(c => c != null);
            return new
            {
                Atcocode = stop.AtcoCode, stop.Name, stop.Locality, stop.Indicator, stop.Bearing, Location = Api.Coords(stop.Latitude, stop.Longitude),
                Items = includeDepartures ? upcoming.Select(DepartureItem).ToList() : new List<object>(),
                NextDeparture = includeDepartures ? DepartureItem(next) : null,
                LastDeparture = includeDepartures ? DepartureItem(last) : null
            };
        }

        /// <summary>
        /// How far the vehicle runs behind its timetable: its scheduled time where it is now, taken
        /// between the stop it passed and the next one by distance, against the time it was seen.
        /// </summary>
        static object Timing(Store store, Vehicle v)
        {
            var route = store.Lines.FirstOrDefault(l => l.Id == v.LineId)?.Routes.FirstOrDefault(r => r.Direction == v.Direction);
            var next = route?.Stops.FirstOrDefault(s => s.AtcoCode == v.NextStop);
            if (next == null || !TimeSpan.TryParseExact(v.JourneyCode, "hhmm", CultureInfo.InvariantCulture, out var start))
                return new { Minutes = 0, Status = "NotAvailable" };
            var previous = route.Stops.TakeWhile(s => s != next).LastOrDefault() ?? next;
            Stop a = store.Stop(previous.AtcoCode), b = store.Stop(next.AtcoCode);
            var span = StopRoutes.Km(a.Latitude, a.Longitude, b.Latitude, b.Longitude);
            var part = span == 0 ? 0 : Math.Min(1, StopRoutes.Km(a.Latitude, a.Longitude, v.Latitude, v.Longitude) / span);
            var scheduled = v.RecordedAt.Date + start + TimeSpan.FromMinutes(previous.Minutes + part * (next.Minutes - previous.Minutes));
            var late = (int)Math.Round((v.RecordedAt - scheduled).TotalMinutes);
            return new { Minutes = Math.Abs(late), Status = late > 1 ? "Late" : late < -1 ? "Early" : "OnTime" };
        }

        static string OccupancyStatus(VehicleDetails d) =>
            d.SeatedCapacity == 0 ? "NotAvailable" : d.SeatedOccupancy * 10 < d.SeatedCapacity * 5 ? "Low" : d.SeatedOccupancy * 10 < d.SeatedCapacity * 8 ? "Medium" : "High";

        static object TweetView(Tweet t) => new
        {
            t.CreatedAt, t.Text, t.Url, Creator = new { t.Name, t.ScreenName, ProfileImageUrlHttps = t.Image }
        };

        /// <summary>The NextStop ticket category as the portal names the ticket's type.</summary>
        static string TicketType(string category) => category == "Smart" ? "Smartcard" : category;

        public static void Map(WebApplication app, Store store)
        {
            // Runs action for the app named by the identifier header, or refuses the request.
            IResult ForApp(HttpRequest request, Func<NextStopApp, IResult> action)
            {
                lock (store.Lock)
                {
                    var nextStopApp = App(store, request);
                    return nextStopApp == null ? Error(401, "Authorization has been denied for this request.") : action(nextStopApp);
                }
            }

            app.MapGet("/api/v1/region", (HttpRequest request) => ForApp(request, a =>
                Results.Json(new { Items = Regions(store, a).Select(r => RegionView(store, r)) })));

            app.MapPost("/api/v1/region/{id:int}/auth", (int id, PinInput input, HttpRequest request) => ForApp(request, a =>
            {
                var region = Regions(store, a).FirstOrDefault(r => r.Id == id);
                if (region == null)
                    return Error(404, "Region not found.");
                return region.Pin != null && region.Pin == input?.Value?.Trim() ? Results.Ok() : Error(400, "The code is not correct.");
            }));

            app.MapGet("/api/v1/documents", (HttpRequest request) => ForApp(request, a =>
                Results.Json(new { Objects = store.NextStop.Documents.Where(d => d.NOC == a.NOC).Select(d => new { d.Title, d.SubTitle, d.Description, d.Documents }) })));

            // The stops nearest the position, nearest first.
            app.MapGet("/api/v1/busstop/nearby", (string latitude, string longitude, bool? includeDepartures, int? take, HttpRequest request) => ForApp(request, a =>
            {
                if (!Api.TryPosition(latitude, longitude, out var lat, out var lon))
                    return Error(400, "A position is needed.");
                var now = DateTime.Now;
                return Results.Json(new
                {
                    Items = store.Stops.OrderBy(s => StopRoutes.Km(lat, lon, s.Latitude, s.Longitude)).Take(take ?? 5)
                        .Select(s => StopView(store, s, includeDepartures ?? true, now)).ToList()
                });
            }));

            app.MapGet("/api/v1/busstop/{atcocode}/departures", (string atcocode, HttpRequest request) => ForApp(request, a =>
            {
                var stop = store.Stop(atcocode);
                return stop == null ? Error(404, "Bus stop not found.") : Results.Json(StopView(store, stop, true, DateTime.Now));
            }));

            // What riders should know that day: the timetable the buses run to, and the service
            // updates of the app's regions in force by then.
            app.MapGet("/api/v1/service/wordOfTheDay", (DateTime? date, HttpRequest request) => ForApp(request, a =>
            {
                var day = (date ?? DateTime.Now).Date;
                var kind = StopRoutes.DayKind(day);
                var regions = Regions(store, a).Select(r => r.Name).ToList();
                var items = new List<object>
                {
                    new { Type = "Info", Title = kind == "Weekdays" ? "Weekday timetable" : $"{kind} timetable", Message = $"Buses run to the {(kind == "Weekdays" ? "weekday" : kind)} timetable on {day.ToString("dddd d MMMM", CultureInfo.InvariantCulture)}." }
                };
                items.AddRange(store.Portal.Operators.SelectMany(o => o.Regions).Where(r => regions.Contains(r.Name))
                    .SelectMany(r => r.ServiceUpdates).Where(u => u.PublishedDate.Date <= day).OrderByDescending(u => u.PublishedDate)
                    .Select(u => new { Type = "Warning", u.Title, Message = u.Description }));
                return Results.Json(new { Items = items });
            }));

            app.MapGet("/api/v1/vehicle/{vehicleRef}", (string vehicleRef, bool? includeLastCleanedLog, bool? includeLiveOccupancy, bool? includeTimings, bool? includeDepots, HttpRequest request) => ForApp(request, a =>
            {
                var vehicle = store.Vehicles.FirstOrDefault(v => v.VehicleRef == vehicleRef);
                var details = store.NextStop.Vehicles.FirstOrDefault(d => d.Ref == vehicleRef);
                if (vehicle == null || details == null)
                    return Results.Json(new { Objects = new List<object>() });
                return Results.Json(new
                {
                    Objects = new[]
                    {
                        new
                        {
                            details.Id, details.Name, details.Ref, details.Size,
                            TimingStatus = includeTimings == true ? Timing(store, vehicle) : null,
                            LastCleaned = includeLastCleanedLog == true ? details.LastCleaned : null,
                            Depots = includeDepots == true ? new[] { new { Id = 1, Name = details.Depot } } : null,
                            Features = new { details.HasWifi, details.HasUSBChargingPort, details.HasAudioAnnouncements },
                            Accessibility = new { details.WheelchairRamp, details.WheelchairCapacity },
                            Occupancy = includeLiveOccupancy == true ? new { details.SeatedCapacity, details.SeatedOccupancy, details.WheelchairCapacity, details.WheelchairOccupancy, Status = OccupancyStatus(details) } : null
                        }
                    }
                });
            }));

            app.MapGet("/api/v1/vehicle/{vehicleRef}/timing", (string vehicleRef, HttpRequest request) => ForApp(request, a =>
            {
                var vehicle = store.Vehicles.FirstOrDefault(v => v.VehicleRef == vehicleRef);
                return vehicle == null ? Error(404, "Vehicle not found.") : Results.Json(Timing(store, vehicle));
            }));

            // The stored tweets of a region (of all the app's regions when none is named), newest
            // first, at most limit of them (all when no limit is given).
            app.MapGet("/api/v1/twitter", (string region, int? limit, HttpRequest request) => ForApp(request, a =>
            {
                var regions = Regions(store, a).Select(r => r.Name).Where(r => string.IsNullOrEmpty(region) || r == region).ToList();
                return Results.Json(new { Objects = store.NextStop.Tweets.Where(t => regions.Contains(t.Region)).OrderByDescending(t => t.CreatedAt).Take(limit ?? int.MaxValue).Select(TweetView) });
            }));

            app.MapGet("/api/v1/twitter/byHandle/{handle}", (string handle, int? limit, HttpRequest request) => ForApp(request, a =>
                Results.Json(new
                {
                    Objects = store.NextStop.Tweets.Where(t => string.Equals(t.ScreenName, handle, StringComparison.OrdinalIgnoreCase))
                        .OrderByDescending(t => t.CreatedAt).Take(limit ?? int.MaxValue).Select(TweetView)
                })));

            // Tickets on sale outside groups, of the category, region, fare type and any of the
            // tags asked (each left out means any), a page of limit from offset.
            app.MapGet("/api/v1/tickets", (int? limit, int? offset, string region, string category, string fareType, string[] tags, HttpRequest request) => ForApp(request, a =>
            {
                var now = DateTime.Now;
                var wanted = (tags ?? new string[0]).Where(t => !string.IsNullOrEmpty(t)).ToList();
                return Results.Json(new
                {
                    Objects = store.Tickets.Where(t => t.GroupId == null && t.OnSale(now)
                            && (string.IsNullOrEmpty(region) || t.Region == region)
                            && (string.IsNullOrEmpty(category) || t.Type == TicketType(category))
                            && (string.IsNullOrEmpty(fareType) || t.FareType == fareType)
                            && (!wanted.Any() || wanted.Any(tag => t.Tags.Contains(tag, StringComparer.OrdinalIgnoreCase))))
                        .OrderBy(t => t.Order).Skip(offset ?? 0).Take(limit ?? 10).Select(TicketRoutes.TicketTypeView).ToList()
                });
            }));

            // The tags of the tickets on sale in the region and category, as one filter group.
            app.MapGet("/api/v1/tickets/filters", (string region, string category, HttpRequest request) => ForApp(request, a =>
            {
                var now = DateTime.Now;
                var tags = store.Tickets.Where(t => t.GroupId == null && t.OnSale(now)
                        && (string.IsNullOrEmpty(region) || t.Region == region) && (string.IsNullOrEmpty(category) || t.Type == TicketType(category)))
                    .SelectMany(t => t.Tags).Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(t => t);
                return Results.Json(new { Objects = new[] { new { Key = "tags", Objects = tags.Select(t => new { Id = t, Name = t }) } } });
            }));
        }
    }
}
