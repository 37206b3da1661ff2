// Stand-in of the Dralenix portal server: tickets on sale, ticket groups, the user's own tickets
// (view, activate, resume, gift) and the fare calculator.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Backend
{
    static class TicketRoutes
    {
        record GroupJoin(string UserId, int GroupId, string Code);
        record TicketAction(string UserId, string UniqueCode, string Location);
        record GiftInput(string UserId, string TicketCode, int FriendId);

        public static void Map(WebApplication app, Store store)
        {
            app.MapGet("/api/tickets/gettickets", (string regionName, string tags, bool? bus, bool? smart, bool? mobile, string fareType) =>
            {
                lock (store.Lock)
                    return Results.Json(TicketsView(store.Tickets.Where(t => t.GroupId == null), regionName, tags, bus, smart, mobile, fareType));
            });

            app.MapGet("/api/tickets/groups", (string userId, string region) => Api.WithUser(store, userId, user =>
                Results.Json(new { Groups = store.Groups.Where(g => string.IsNullOrEmpty(region) || g.Region == region).Select(g => GroupView(g, user)) })));

            app.MapGet("/api/tickets/group", (int groupId, string userId, string regionName, string tags, bool? bus, bool? smart, bool? mobile, string fareType) => Api.WithUser(store, userId, user =>
            {
                if (!user.Groups.Any(m => m.GroupId == groupId && m.Status == "Confirmed"))
                    return Api.Error(403, "You are not a member of this group.");
                return Results.Json(TicketsView(store.Tickets.Where(t => t.GroupId == groupId), regionName, tags, bus, smart, mobile, fareType));
            }));

            app.MapPost("/api/tickets/group/join", (GroupJoin input) =>
            {
                lock (store.Lock)
                {
                    var user = store.User(input.UserId);
                    var group = store.Groups.FirstOrDefault(g => g.Id == input.GroupId);
                    if (user == null || group == null)
                        return Api.NotFound("Group not found.");
                    if (group.Code == null || !string.Equals(group.Code, input.Code?.Trim(), StringComparison.OrdinalIgnoreCase))
                        return Api.Invalid("Code", "The code is not correct for this group.");
                    user.Groups.RemoveAll(m => m.GroupId == group.Id);
                    user.Groups.Add(new GroupMembership { GroupId = group.Id, Status = "Confirmed" });
                    return Results.Json(GroupView(group, user));
                }
            });

            app.MapPost("/api/tickets/group/request", (GroupJoin input) =>
            {
                lock (store.Lock)
                {
                    var user = store.User(input.UserId);
                    var group = store.Groups.FirstOrDefault(g => g.Id == input.GroupId);
                    if (user == null || group == null)
                        return Api.NotFound("Group not found.");
                    if (!group.Request)
                        return Api.Error(400, "This group cannot be joined by request.");
                    if (!user.Groups.Any(m => m.GroupId == group.Id))
                        user.Groups.Add(new GroupMembership { GroupId = group.Id, Status = "Requested" });
                    return Results.Json(GroupView(group, user));
                }
            });

            app.MapGet("/api/tickets/mytickets", (string userId) => Api.WithUser(store, userId, user =>
                Results.Json(new { Tickets = user.Tickets.OrderByDescending(t => t.PurchasedDate).Select(t => Detail(store, t, DateTime.Now)), Cached = (DateTime?)null })));

            app.MapGet("/api/tickets/myticket", (string userId, string ticketCode) =>
            {
                lock (store.Lock)
                {
                    var user = store.User(userId);
                    var ticket = user?.Tickets.FirstOrDefault(t => t.Code == ticketCode);
                    if (ticket == null)
                        return Api.NotFound("Ticket not found.");
                    // The native app asks for its ticket when the rider taps Activate, and counts the
                    // activation itself (BusFileService.SaveTicket): with no trip running, one starts.
                    // That app knows no pause, so its activation resumes a paused ticket.
                    var now = DateTime.Now;
                    string refusal = null;
                    if (ActiveTrip(ticket, now) == null)
                    {
                        ticket.Paused = false;
                        refusal = Activate(store, ticket, now, null);
                    }
                    if (refusal != null)
                        return Api.Error(400, refusal);
                    return Results.Json(TicketView(store, user, ticket, now));
                }
            });

            app.MapGet("/api/v2/tickets/myticket", (string userId, string uniqueCode, int? tripId) =>
            {
                lock (store.Lock)
                {
                    var ticket = store.User(userId)?.Tickets.FirstOrDefault(t => t.Code == uniqueCode);
                    if (ticket == null)
                        return Api.NotFound("Ticket not found.");
                    var now = DateTime.Now;
                    var trip = tripId == null ? ActiveTrip(ticket, now) : ticket.Trips.FirstOrDefault(x => x.Id == tripId);
                    return Results.Json(TicketItem(ticket, trip, now));
                }
            });

            app.MapPost("/api/v2/tickets/myticket/activate", (TicketAction input) =>
            {
                lock (store.Lock)
                {
                    var ticket = store.User(input.UserId)?.Tickets.FirstOrDefault(t => t.Code == input.UniqueCode);
                    if (ticket == null)
                        return Api.NotFound("Ticket not found.");
                    var now = DateTime.Now;
                    var refusal = Activate(store, ticket, now, input.Location);
                    if (refusal != null)
                        return Api.Error(400, refusal);
                    return Results.Json(new { Ticket = TicketItem(ticket, ticket.Trips.Last(), now) });
                }
            });

            app.MapPost("/api/v2/tickets/myticket/resume", (TicketAction input) =>
            {
                lock (store.Lock)
                {
                    var ticket = store.User(input.UserId)?.Tickets.FirstOrDefault(t => t.Code == input.UniqueCode);
                    if (ticket == null)
                        return Api.NotFound("Ticket not found.");
                    if (!ticket.Paused)
                        return Api.Error(400, "This ticket is not paused.");
                    ticket.Paused = false;
                    return Results.Ok();
                }
            });

            app.MapPost("/api/tickets/gift", (GiftInput input) =>
            {
                lock (store.Lock)
                {
                    var user = store.User(input.UserId);
                    var ticket = user?.Tickets.FirstOrDefault(t => t.Code == input.TicketCode);
                    var friend = user?.Friends.FirstOrDefault(f => f.Id == input.FriendId);
                    if (ticket == null || friend == null)
                        return Api.NotFound("Ticket or friend not found.");
                    if (ticket.Gifted || ticket.Trips.Any() || Status(ticket, DateTime.Now) != "Purchased")
                        return Api.Error(400, "Only a ticket that has not been used can be gifted.");
                    var receiver = store.UserByName(friend.EmailAddress);
                    if (receiver == null)
                        return Api.Invalid("FriendId", $"{friend.FirstName} needs an account before they can receive a ticket.");
                    user.Tickets.Remove(ticket);
                    ticket.Gifted = true;
                    receiver.Tickets.Add(ticket);
                    receiver.Notifications.Add(new Notification { Id = store.NewId(), Type = "Ticket", Event = "TicketPurchase", Title = "You have been given a ticket", Message = $"{user.FirstName} {user.LastName} has given you a ticket.", Date = DateTime.Now });
                    return Results.Ok();
                }
            });

            app.MapGet("/Fares/Search", (string serviceId) =>
            {
                lock (store.Lock)
                {
                    var line = store.Line(serviceId);
                    if (line == null)
                        return Api.NotFound("Service not found.");
                    return Results.Json(line.FareStages.Select(f => new { f.Id, f.Name }));
                }
            });

            app.MapGet("/Fares", (string serviceId, int originId, int destinationId) =>
            {
                lock (store.Lock)
                {
                    var line = store.Line(serviceId);
                    var from = line?.FareStages.FindIndex(f => f.Id == originId) ?? -1;
                    var to = line?.FareStages.FindIndex(f => f.Id == destinationId) ?? -1;
                    if (from < 0 || to < 0)
                        return Api.NotFound("Fare stage not found.");
                    var stages = Math.Abs(to - from);
                    return Results.Json(new
                    {
                        Start = line.FareStages[from], End = line.FareStages[to], Service = new { line.Id, line.LineName },
                        Prices = line.StageFares.Select((f, i) => new { Price = f.Base + f.PerStage * stages, TypeName = f.Type, Type = i + 1 })
                    });
                }
            });
        }

        static DateTime Min(DateTime a, DateTime b) => a < b ? a : b;

        /// <summary>Starts a trip of the ticket and takes one activation; or says why it cannot.</summary>
        static string Activate(Store store, MyTicket ticket, DateTime now, string location)
        {
            if (ticket.Paused)
                return "This ticket is paused. Resume it before activating it.";
            if (now >= ticket.ExpiryDate)
                return "This ticket has expired.";
            if (ticket.ActivationsRemaining <= 0)
                return "This ticket has no activations remaining.";
            var type = store.TicketOf(store.Fare(ticket.FareId));
            ticket.Trips.Add(new Trip { Id = store.NewId(), ActivationDate = now, ExpiryDate = Min(now.AddMinutes(type.ValidMinutes), ticket.ExpiryDate), Location = location });
            ticket.ActivationsRemaining--;
            return null;
        }

        /// <summary>
        /// Tickets on sale, split by kind (bus, smartcard, mobile) as asked, in the region and with
        /// the tag given (empty means any).
        /// </summary>
        static object TicketsView(IEnumerable<TicketType> tickets, string region, string tags, bool? bus, bool? smart, bool? mobile, string fareType)
        {
            var now = DateTime.Now;
            var onSale = tickets.Where(t => t.OnSale(now)
                && (string.IsNullOrEmpty(region) || t.Region == region)
                && (string.IsNullOrEmpty(tags) || tags.Split(',').Any(tag => t.Tags.Contains(tag.Trim(), StringComparer.OrdinalIgnoreCase)))
                && (string.IsNullOrEmpty(fareType) || t.FareType == fareType)).OrderBy(t => t.Order).ToList();
            List<object> Of(bool? wanted, string type) => wanted == true ? onSale.Where(t => t.Type == type).Select(TicketTypeView).ToList() : null;
            return new { BusTickets = Of(bus, "Bus"), Smartcards = Of(smart, "Smartcard"), MobileTickets = Of(mobile ?? true, "Mobile") ?? new List<object>() };
        }

        internal static object TicketTypeView(TicketType t) => new
        {
            t.Id, t.Name, t.Image, t.Type, t.Category, t.Colour, t.Colour2, t.Content, t.Terms, t.Order, t.CanPurchase, Active = true, t.EndDate,
            Fares = t.Fares.OrderBy(f => f.Order).Select(f => new { f.Id, f.Type, f.Price, f.Order, f.BusPoints, TicketTypeId = t.Id })
        };

        static object GroupView(Group g, User user) => new
        {
            g.Id, g.Name, g.Description, g.Image,
            Status = user.Groups.FirstOrDefault(m => m.GroupId == g.Id)?.Status ?? "NotInGroup",
            JoinOptions = new { g.Request, Code = g.Code != null }
        };

        public static Trip ActiveTrip(MyTicket t, DateTime now) => t.Trips.LastOrDefault(x => x.ActivationDate <= now && now < x.ExpiryDate);

        public static string Status(MyTicket t, DateTime now) =>
            t.Paused ? "Paused"
            : ActiveTrip(t, now) != null ? "Active"
            : now >= t.ExpiryDate || t.ActivationsRemaining <= 0 ? "Expired"
            : "Purchased";

        /// <summary>
        /// A held ticket as listed in my tickets. While a trip runs, ActivatedDate and ExpiryDate
        /// are those of the trip and the trip is not repeated in Trips.
        /// </summary>
        public static object Detail(Store store, MyTicket t, DateTime now)
        {
            var fare = store.Fare(t.FareId);
            var type = store.TicketOf(fare);
            var trip = ActiveTrip(t, now);
            return new
            {
                t.Id, TicketId = fare.Id, TicketTypeName = type.Name, TicketName = fare.Type, TicketTerms = type.Terms, TicketDescription = type.Content,
                TicketColour = type.Colour, TicketColour2 = type.Colour2, TicketImage = type.Image, fare.BusPoints, fare.Price,
                Activated = t.Trips.Any(), ActivatedDate = (trip ?? t.Trips.LastOrDefault())?.ActivationDate, TicketCode = t.Code, t.PurchasedDate,
                ExpiryDate = trip?.ExpiryDate ?? t.ExpiryDate, t.ActivationsRemaining, t.TotalActivations, Paid = true, type.FareType,
                Status = Status(t, now), type.Name, HasGifted = t.Gifted,
                Trips = t.Trips.Where(x => x != trip).Select(x => new { x.Id, x.ActivationDate, x.ExpiryDate, DateActivated = x.ActivationDate })
            };
        }

        /// <summary>
        /// The ticket to be scanned for a trip: only a running trip carries a barcode, and the app
        /// asks again at RefreshDate.
        /// </summary>
        static object TicketItem(MyTicket t, Trip trip, DateTime now)
        {
            var active = trip != null && !t.Paused && trip.ActivationDate <= now && now < trip.ExpiryDate;
            var status = t.Paused ? "Paused" : active ? "Activated" : trip != null || now >= t.ExpiryDate ? "Expired" : "NotActivated";
            var expiry = trip?.ExpiryDate ?? t.ExpiryDate;
            return new
            {
                UniqueCode = t.Code, Status = status, ExpiryDate = expiry, RefreshDate = Min(now.AddMinutes(5), expiry),
                Barcode = active ? new { Base64 = new { Uri = Barcode.Png($"{t.Code}-{trip.Id}"), Extension = "png" } } : null
            };
        }

        /// <summary>A held ticket with its holder, as the native app shows it for scanning.</summary>
        static object TicketView(Store store, User user, MyTicket t, DateTime now)
        {
            var fare = store.Fare(t.FareId);
            var type = store.TicketOf(fare);
            var trip = ActiveTrip(t, now) ?? t.Trips.LastOrDefault();
            var status = Status(t, now);
            return new
            {
                TicketDetail = new
                {
                    OrderId = t.OrderId ?? 0, UserId = user.Id, user.FirstName, user.LastName,
                    UserImage64 = user.Photo == null ? null : new { Uri = user.Photo, Extension = "jpg" },
                    TicketId = type.Id, TicketName = type.Name, TicketImage = type.Image, TicketTerms = type.Terms, TicketColour = type.Colour, TicketColour2 = type.Colour2,
                    TicketPriceId = fare.Id, TicketPriceName = fare.Type, Activated = t.Trips.Any(), ActivatedDate = trip?.ActivationDate ?? default,
                    t.PurchasedDate, ExpiryDate = status == "Active" ? trip.ExpiryDate : t.ExpiryDate, UniqueTicketId = t.Code,
                    SecurityCode = (Math.Abs(t.Code.Aggregate(now.DayOfYear, (h, c) => h * 31 + c)) % 10000).ToString("D4"),
                    Expired = status == "Expired", fare.Price, CompanyName = store.CompanyOf(type.Region)?.Name, CompanyLogo = store.CompanyOf(type.Region)?.Logo
                },
                BarcodeData = status == "Active" ? Barcode.Png($"{t.Code}-{trip.Id}") : null,
                HasScanner = false
            };
        }
    }
}
