/*
 * Checks two portal calls against the in-process server. The company news feed must list the same
 * special offers, in the same order, as the offers call. Confirming a free order must return that
 * order as complete, with a zero amount and its one ticket.
 */
using System;
using System.Linq;
using Dralenix.App.Services;
using Xunit;

namespace Dralenix.Tests
{
    /// <summary>
    /// The portal calls of the Evnovan screens added with 001 (news feed, order confirmation), against the
    /// portal server stand-in.
    /// </summary>
    public class EvnovanServiceTests : IClassFixture<PortalServerFixture>
    {
        readonly PortalServerFixture portal;
        readonly DraleNixService service;

        public EvnovanServiceTests(PortalServerFixture portal)
        {
            this.portal = portal;
            service = portal.Client();
        }

        [Fact]
        public void NewsFeedListsTheRunningOffers()
        {
            var offers = service.GetSpecialOffers(1, 100).Result.Result;

            // The feed is read through a separate NewsFeedService pointed at the same server.
            var feed = new NewsFeedService(portal.BaseUrl, "company-guid").CompanyNewsFeed("company-guid", "").Result;

            Assert.True(feed.Success);
            Assert.Equal(offers.Select(o => o.Id), feed.Result.ActivityFeed.Select(i => i.SpecialOffer.Id));
        }

        [Fact]
        public void PaymentConfirmShowsTheOrdersTickets()
        {
            var email = $"buyer-{Guid.NewGuid():N}@example.com";
            service.Register("Bo", "Buyer", "", email, "secret-pass", "", "", true, null).Wait();
            var user = service.Login(email, "secret-pass").Result.Result;
            var fare = service.GetTickets("Northtown").Result.Result.MobileTickets.Single(t => t.Name == "Single").Fares.First();
            service.AddToCart(user.Id, fare.Id).Wait();
            // The promo code brings the total to zero, which PayFree needs before it issues an
            // order and returns its Id.
            service.ApplyPromoCode(user.Id, "FREETRIAL").Wait();
            var orderId = service.PayFree(user.Id, "BH-App").Result.Result;

            // PayConfirm takes the user Id and the order Id that PayFree returned.
            var confirmed = service.PayConfirm(user.Id, orderId).Result;

            Assert.True(confirmed.Success);
            Assert.Equal((orderId, 0m, true), (confirmed.Result.Id, confirmed.Result.Amount, confirmed.Result.Complete));
            Assert.Equal(fare.Id, confirmed.Result.PaymentOrderDetails.Single().TicketId);
        }
    }
}
