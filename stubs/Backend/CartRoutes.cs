// Stand-in of the Dralenix portal server: the user's basket with its promo code, and checkout
// through the billing service (Billing.cs) or, for a basket that costs nothing, at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Backend
{
    /// <summary>
    /// Maps the basket routes, each of which runs its change through Change and answers with
    /// CartView, and the checkout routes: NewOrder freezes the basket and its discount into an
    /// order, and Issue turns that order into tickets once and clears the basket. Requests that
    /// carry a card or a token are refused, so tickets are issued only when Billing.IsPaid reports
    /// the order paid or its total is zero.
    /// </summary>
    static class CartRoutes
    {
        record CartInput(string UserId, int TicketId, int NewValue, bool RemoveAll, string PromoCode);
        record Credentials(string UserName, string Password, string CardId, string StripeToken, object Card);
        record FreeInput(string UserId);

        public static void Map(WebApplication app, Store store)
        {
            app.MapGet("/api/cart/{userId}", (string userId) => Change(store, userId, user => null));

            app.MapPost("/api/cart/Add", (CartInput input) => Change(store, input.UserId, user =>
            {
                var fare = store.Fare(input.TicketId);
                var ticket = fare == null ? null : store.TicketOf(fare);
                if (ticket == null || !ticket.OnSale(DateTime.Now))
                    return Api.Invalid("TicketId", "This ticket cannot be bought.");
                if (ticket.GroupId != null && !user.Groups.Any(m => m.GroupId == ticket.GroupId && m.Status == "Confirmed"))
                    return Api.Error(403, "Only members of the group can buy this ticket.");
                var line = user.Cart.FirstOrDefault(l => l.FareId == fare.Id);
                if (line == null)
                    user.Cart.Add(new CartLine { FareId = fare.Id, Quantity = 1 });
                else
                    line.Quantity++;
                return null;
            }));

            app.MapPost("/api/cart/Update", (CartInput input) => Change(store, input.UserId, user =>
            {
                var line = user.Cart.FirstOrDefault(l => l.FareId == input.TicketId);
                if (line == null)
                    return Api.NotFound("This ticket is not in the basket.");
                if (input.NewValue <= 0)
                    user.Cart.Remove(line);
                else
                    line.Quantity = input.NewValue;
                return null;
            }));

            app.MapPost("/api/cart/Remove", (CartInput input) => Change(store, input.UserId, user =>
            {
                var line = user.Cart.FirstOrDefault(l => l.FareId == input.TicketId);
                if (line == null)
                    return Api.NotFound("This ticket is not in the basket.");
                if (input.RemoveAll || --line.Quantity <= 0)
                    user.Cart.Remove(line);
                return null;
            }));

            app.MapPost("/api/cart/ApplyPromoCode", (CartInput input) => Change(store, input.UserId, user =>
            {
                var promo = store.PromoCodes.FirstOrDefault(p => string.Equals(p.Code, input.PromoCode?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (promo == null || promo.ExpiryDate <= DateTime.Now)
                    return Api.Invalid("PromoCode", "This promo code is not valid.");
                user.PromoCodeId = promo.Id;
                return null;
            }));

            app.MapPost("/api/cart/RemovePromoCode", (CartInput input) => Change(store, input.UserId, user =>
            {
                user.PromoCodeId = null;
                return null;
            }));

            app.MapPost("/api/payment/cards", (Credentials input) =>
            {
                lock (store.Lock)
                {
                    var user = AccountRoutes.SignIn(store, input.UserName, input.Password);
                    if (user == null)
                        return AccountRoutes.WrongPassword();
                    return Results.Json(new { CustomerId = user.Id, CardId = user.Cards.FirstOrDefault()?.CardId, PaymentCards = user.Cards });
                }
            });

            // Starts a payment of the basket on the payment page. A stored or new card would be
            // charged at once, but the billing stand-in takes no card payment.
            app.MapPost("/api/payment/", (Credentials input, HttpRequest request) =>
            {
                lock (store.Lock)
                {
                    var user = AccountRoutes.SignIn(store, input.UserName, input.Password);
                    if (user == null)
                        return AccountRoutes.WrongPassword();
                    if (!user.Cart.Any())
                        return Api.Error(400, "Your basket is empty.");
                    if (input.CardId != null || input.StripeToken != null || input.Card != null)
                        return Api.Error(402, "The payment was not taken. Please try another card.");
                    var order = NewOrder(store, user);
                    return Results.Json(new { PaymentOptions = new { PaymentUrl = $"{request.Scheme}://{request.Host}/paymentpage/{order.Ref}", SuccessUrl = "", Token = order.Ref } });
                }
            });

            app.MapGet("/api/v2/payment/process/{token}", (string token) =>
            {
                lock (store.Lock)
                {
                    var order = store.Orders.FirstOrDefault(o => o.Ref == token);
                    if (order == null)
                        return Api.NotFound("Order not found.");
                    var user = store.User(order.UserId);
                    var paid = Billing.IsPaid(order.Ref);
                    if (paid)
                        Issue(store, order);
                    return Results.Json(new
                    {
                        order.Id, Amount = order.SubTotal - order.Discount, Complete = paid, order.Date,
                        Message = paid ? "Payment received." : "Payment has not been received for this order.",
                        PaymentDate = paid ? order.Date : (DateTime?)null, PaymentType = "Card", Name = $"{user.FirstName} {user.LastName}",
                        user.EmailAddress, MobileNumber = user.PhoneNumber,
                        PaymentOrderDetails = paid ? user.Tickets.Where(t => t.OrderId == order.Id).Select(t => TicketRoutes.Detail(store, t, DateTime.Now)).ToList() : null
                    });
                }
            });

            app.MapPost("/api/payment/free", (FreeInput input) => Api.WithUser(store, input.UserId, user =>
            {
                if (!user.Cart.Any())
                    return Api.Error(400, "Your basket is empty.");
                var order = NewOrder(store, user);
                if (order.SubTotal - order.Discount != 0)
                    return Api.Error(400, "This basket is not free; it must be paid for.");
                Issue(store, order);
                return Results.Json(order.Id);
            }));

            app.MapPost("/api/v2/payment/managementToken", (Credentials input, HttpRequest request) =>
            {
                lock (store.Lock)
                {
                    var user = AccountRoutes.SignIn(store, input.UserName, input.Password);
                    if (user == null)
                        return AccountRoutes.WrongPassword();
                    var token = Guid.NewGuid().ToString("N");
                    cardPages[token] = user.Id;
                    return Results.Json(new { PaymentOptions = new { PaymentUrl = $"{request.Scheme}://{request.Host}/paymentpage/cards/{token}", SuccessUrl = "", Token = token } });
                }
            });

            // The payment provider's pages, as a browser opens them: they take no payment.
            app.MapGet("/paymentpage/cards/{token}", (string token, string cancel_url) =>
            {
                lock (store.Lock)
                {
                    var user = cardPages.TryGetValue(token, out var id) ? store.User(id) : null;
                    if (user == null)
                        return Results.NotFound();
                    var cards = string.Concat(user.Cards.Select(c => $"<li>{WebUtility.HtmlEncode(c.Type)} ending {WebUtility.HtmlEncode(c.CardEnding)}, expires {c.ExpiryMonth}/{c.ExpiryYear}</li>"));
                    return Page("Your cards", $"<ul>{cards}</ul>", cancel_url);
                }
            });

            app.MapGet("/paymentpage/{token}/{**wallet}", (string token, string cancel_url) =>
            {
                lock (store.Lock)
                {
                    var order = store.Orders.FirstOrDefault(o => o.Ref == token);
                    if (order == null)
                        return Results.NotFound();
                    return Page($"Order {order.Id}: £{order.SubTotal - order.Discount:0.00}",
                        Billing.IsPaid(order.Ref) ? "<p>This order has been paid.</p>" : "<p>Stand-in payment page: no card payment can be taken here, so this order stays unpaid.</p>", cancel_url);
                }
            });
        }

        static readonly Dictionary<string, string> cardPages = new Dictionary<string, string>();

        static IResult Page(string title, string body, string cancelUrl) =>
            Results.Content($"<html><head><title>{WebUtility.HtmlEncode(title)}</title></head><body><h1>{WebUtility.HtmlEncode(title)}</h1>{body}"
                + (string.IsNullOrEmpty(cancelUrl) ? "" : $"<a href=\"{WebUtility.HtmlEncode(cancelUrl)}\">Back</a>") + "</body></html>", "text/html");

        /// <summary>
        /// Runs change on the user's basket and answers with the basket, or with change's refusal.
        /// </summary>
        static IResult Change(Store store, string userId, Func<User, IResult> change) =>
            Api.WithUser(store, userId, user => change(user) ?? Results.Json(CartView(store, user)));

        /// <summary>The promo code's discount on subtotal, nothing once the code has expired.</summary>
        static decimal Discount(Store store, User user, decimal subTotal)
        {
            var promo = store.PromoCodes.FirstOrDefault(p => p.Id == user.PromoCodeId && !(p.ExpiryDate <= DateTime.Now));
            return promo == null ? 0 : Math.Round(subTotal * promo.Percent / 100, 2);
        }

        static decimal SubTotal(Store store, IEnumerable<CartLine> lines) => lines.Sum(l => store.Fare(l.FareId).Price * l.Quantity);

        static object CartView(Store store, User user)
        {
            var subTotal = SubTotal(store, user.Cart);
            var promo = store.PromoCodes.FirstOrDefault(p => p.Id == user.PromoCodeId);
            var discount = Discount(store, user, subTotal);
            var company = user.Cart.Select(l => store.CompanyOf(store.TicketOf(store.Fare(l.FareId)).Region)).FirstOrDefault();
            return new
            {
                SubTotal = subTotal, DiscountTotal = discount, ShowCheckoutBtn = user.Cart.Any(),
                Details = user.Cart.Select(l =>
                {
                    var fare = store.Fare(l.FareId);
                    var t = store.TicketOf(fare);
                    return new { fare.Id, TicketPriceId = fare.Id, TicketTypeId = t.Id, TicketColour = t.Colour, TicketColour2 = t.Colour2, t.Name, fare.Type, t.Image, fare.Price, l.Quantity, t.Terms, Description = t.Content, fare.BusPoints };
                }),
                CompanyName = company?.Name, CompanyWebsite = company?.Website, IsEmailVerified = true, UserEmail = user.EmailAddress,
                TicketPointsValid = true, CompanyHasPromoCode = store.PromoCodes.Any(), PromoCodeApplied = promo != null, PromoCodeId = promo?.Id ?? 0,
                PromoCodeMessage = promo == null ? null : discount > 0 ? $"{promo.Code}: {promo.Percent:0.##}% off" : $"{promo.Code} has expired"
            };
        }

        static Order NewOrder(Store store, User user)
        {
            var subTotal = SubTotal(store, user.Cart);
            var order = new Order
            {
                Id = store.NewId(), Ref = Guid.NewGuid().ToString("N"), UserId = user.Id, Date = DateTime.Now,
                Lines = user.Cart.Select(l => new CartLine { FareId = l.FareId, Quantity = l.Quantity }).ToList(),
                SubTotal = subTotal, Discount = Discount(store, user, subTotal)
            };
            store.Orders.Add(order);
            return order;
        }

        /// <summary>
        /// Gives the user the tickets of a paid or free order (once), with their bus points, and
        /// empties the basket.
        /// </summary>
        static void Issue(Store store, Order order)
        {
            if (order.Issued)
                return;
            order.Issued = true;
            var user = store.User(order.UserId);
            foreach (var line in order.Lines)
            {
                var fare = store.Fare(line.FareId);
                var type = store.TicketOf(fare);
                for (var n = 0; n < line.Quantity; n++)
                    user.Tickets.Add(new MyTicket
                    {
                        Id = store.NewId(), Code = Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant(), FareId = fare.Id, OrderId = order.Id,
                        PurchasedDate = order.Date, ExpiryDate = order.Date.AddDays(type.ValidDays), ActivationsRemaining = type.Activations, TotalActivations = type.Activations
                    });
                user.Points += fare.BusPoints * line.Quantity;
            }
            user.Cart.Clear();
            user.PromoCodeId = null;
        }
    }
}
