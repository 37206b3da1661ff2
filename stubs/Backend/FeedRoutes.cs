// Stand-in of the Dralenix portal server: the operator's news feed and the confirmation of a paid order.
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Backend
{
    /// <summary>
    /// Lists the running offers as the news feed, and reports a user's order with its tickets,
    /// counting it complete once they are issued.
    /// </summary>
    static class FeedRoutes
    {
        public static void Map(WebApplication app, Store store)
        {
            // The feed holds the running offers, newest first.
            app.MapGet("/api/feed/operatornews", () =>
            {
                lock (store.Lock)
                    return Results.Json(new
                    {
                        ActivityFeed = store.Offers.Where(OfferRoutes.Running).OrderByDescending(o => o.StartDate)
                            .Select(o => new { Type = "SpecialOffer", SpecialOffer = OfferRoutes.OfferView(o) }).ToList()
                    });
            });

            app.MapGet("/api/payment/confirm/{id}", (int id, string userId) =>
            {
                lock (store.Lock)
                {
                    var order = store.Orders.FirstOrDefault(o => o.Id == id && o.UserId == userId);
                    if (order == null)
                        return Api.NotFound("Order not found.");
                    var user = store.User(userId);
                    return Results.Json(new
                    {
                        order.Id, Amount = order.SubTotal - order.Discount, Complete = order.Issued, order.Date, EmailAddress = user.EmailAddress, MobileNumber = user.PhoneNumber,
                        PaymentOrderDetails = user.Tickets.Where(t => t.OrderId == order.Id).Select(t => TicketRoutes.Detail(store, t, System.DateTime.Now)).ToList()
                    });
                }
            });
        }
    }
}
