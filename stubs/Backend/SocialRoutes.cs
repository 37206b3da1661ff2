// Stand-in of the Dralenix portal server: the user's friends, notifications and notification
// subscriptions.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Backend
{
    /// <summary>
    /// Each route runs through Api.WithUser, which finds the user under the store's lock or answers
    /// 404. Friends are kept by e-mail address and looked up by it each time they are shown, so
    /// account id and photo stay null while that lookup finds none. Adding refuses a missing
    /// address, one without @, the user's own or one already listed, ignoring case; subscribing
    /// twice to one group and action adds nothing.
    /// </summary>
    static class SocialRoutes
    {
        record FriendInput(string UserId, string EmailAddress, string FirstName, string LastName, int FriendId);
        record SubscriptionInput(string UserId, string GroupName, int Action);

        static bool Matches(string searchTerm, params string[] texts) =>
            string.IsNullOrWhiteSpace(searchTerm) || texts.Any(t => t != null && t.Contains(searchTerm.Trim(), StringComparison.OrdinalIgnoreCase));

        public static void Map(WebApplication app, Store store)
        {
            object FriendView(Friend f, HttpRequest request)
            {
                var account = store.UserByName(f.EmailAddress);
                return new { f.Id, Friend = new { account?.Id, f.EmailAddress, f.FirstName, f.LastName, Image = Api.PhotoUrl(account, request) } };
            }

            app.MapGet("/api/friend", (string userId, string searchTerm, HttpRequest request) => Api.WithUser(store, userId, user =>
                Results.Json(new { Objects = user.Friends.Where(f => Matches(searchTerm, f.FirstName, f.LastName, f.EmailAddress)).Select(f => FriendView(f, request)) })));

            app.MapPost("/api/friend/create", (FriendInput input, HttpRequest request) => Api.WithUser(store, input.UserId, user =>
            {
                var email = input.EmailAddress?.Trim();
                if (email == null || !email.Contains('@'))
                    return Api.Invalid("EmailAddress", "Please enter your friend's e-mail address.");
                if (string.Equals(email, user.EmailAddress, StringComparison.OrdinalIgnoreCase))
                    return Api.Invalid("EmailAddress", "You cannot add yourself as a friend.");
                if (user.Friends.Any(f => string.Equals(f.EmailAddress, email, StringComparison.OrdinalIgnoreCase)))
                    return Api.Invalid("EmailAddress", "This person is already your friend.");
                var friend = new Friend { Id = store.NewId(), EmailAddress = email, FirstName = input.FirstName, LastName = input.LastName };
                user.Friends.Add(friend);
                return Results.Json(FriendView(friend, request));
            }));

            app.MapPost("/api/friend/delete", (FriendInput input) => Api.WithUser(store, input.UserId, user =>
                user.Friends.RemoveAll(f => f.Id == input.FriendId) == 0 ? Api.NotFound("Friend not found.") : Results.Ok()));

            app.MapGet("/api/v2/notifications", (string userId) => Api.WithUser(store, userId, user => Results.Json(new
            {
                Objects = user.Notifications.OrderByDescending(n => n.Date).Select(n => new
                {
                    n.Id, n.Type, n.Event, n.Date, Subject = n.Title, Content = n.Message,
                    // Details always comes, holding what the notification is about (the app reads it unchecked).
                    Details = new
                    {
                        Ticket = n.FareId == null ? null : new { TicketId = n.FareId, TicketName = store.TicketOf(store.Fare(n.FareId.Value)).Name, store.Fare(n.FareId.Value).Price },
                        ServiceUpdate = store.Portal.Operators.SelectMany(o => o.Regions).SelectMany(r => r.ServiceUpdates.Where(u => u.Link == n.ServiceUpdate).Select(u => BusRoutes.UpdateView(store, r, u))).FirstOrDefault()
                    }
                })
            })));

            app.MapGet("/api/v2/notifications/subscriptions", (string userId, string searchTerm) => Api.WithUser(store, userId, user =>
                Results.Json(new { Objects = user.Subscriptions.Where(s => Matches(searchTerm, s.GroupName)) })));

            app.MapPost("/api/v2/notifications/subscriptions/subscribe", (SubscriptionInput input) => Api.WithUser(store, input.UserId, user =>
            {
                if (string.IsNullOrWhiteSpace(input.GroupName))
                    return Api.Invalid("GroupName", "Please choose what to be told about.");
                if (!user.Subscriptions.Any(s => s.GroupName == input.GroupName && s.Action == input.Action))
                    user.Subscriptions.Add(new Subscription { GroupName = input.GroupName, Action = input.Action });
                return Results.Ok();
            }));

            app.MapPost("/api/v2/notifications/subscriptions/unsubscribe", (SubscriptionInput input) => Api.WithUser(store, input.UserId, user =>
                user.Subscriptions.RemoveAll(s => s.GroupName == input.GroupName && s.Action == input.Action) == 0 ? Api.NotFound("Subscription not found.") : Results.Ok()));
        }
    }
}
