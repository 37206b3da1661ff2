using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dralenix.App.Extensions;
using Dralenix.App.Services;
using Dralenix.App.Services.Models.Api.Request;
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.TemplateSelectors;
using Dralenix.App.Utils;
using Dralenix.App.ViewModels;
using Dralenix.App.ViewModels.Account;
using Dralenix.App.ViewModels.Notifications;
using Xamarin.Forms;
using Xunit;
using static Dralenix.Tests.PassengerAppTests;

namespace Dralenix.Tests
{
    /// <summary>
    /// The account screens' jobs (sign up, forgotten password, notifications) through the
    /// forms' view models and the services the pages hand them to, against stubs/Backend.
    /// </summary>
    public class PassengerAccountTests : IClassFixture<PortalServerFixture>
    {
        readonly DraleNixService api;
        readonly AuthenticationService auth;

        public PassengerAccountTests(PortalServerFixture portal)
        {
            PassengerAppTests.NewDevice();
            api = portal.Client();
            auth = new AuthenticationService(api);
        }

        [Fact]
        public void SignUpFormRegistersAndSignsIn()
        {
            var form = new RegisterViewModel { Firstname = "Rhys", Lastname = "Evans", MobileNumber = "07700 900321", Username = $"rhys-{Guid.NewGuid():N}@example.com", Password = "bus-pass-1" };

            // As RegisterPage does: register the form, then sign in with the same form.
            Assert.True(auth.Register(form).Success);
            var login = auth.Login(form);

            Assert.True(login.Success);
            Assert.Equal((form.Firstname, form.Lastname, form.Username), (login.Result.FirstName, login.Result.LastName, login.Result.EmailAddress));
        }

        [Theory]
        [InlineData(SeedEmail, true)]
        [InlineData("nobody@example.com", false)]
        public void ForgotPasswordFormSendsAReminderToAKnownAddressOnly(string email, bool sent)
        {
            var form = new ForgotPasswordViewModel { Username = email };

            Assert.Equal(sent, auth.ForgotPassword(form.Username).Success);
        }

        [Fact]
        public void NotificationsPickTheirCellByKindAndATicketOneBuysItsFare()
        {
            var user = auth.Login(new LoginViewModel { Username = SeedEmail, Password = SeedPassword }).Result;
            DataTemplate ticket = new DataTemplate(typeof(ViewCell)), general = new DataTemplate(typeof(ViewCell)), unknown = new DataTemplate(typeof(ViewCell));
            var selector = new NotificationTemplateSelector { TicketTemplate = ticket, GeneralTemplate = general, UnknownTemplate = unknown };

            // As NotificationsViewModel.GetItemsCommandAsync fills the list, and NotificationsPage.2 picks each row's cell.
            var items = api.NotificationsAsync(user.Id).Result.Objects.Select(x => new NotificationItemViewModelV2(x)).ToList();

            var sale = items.Single(x => x.Type == NotificationType.Ticket);
            Assert.Same(ticket, selector.SelectTemplate(sale, null));
            Assert.Same(general, selector.SelectTemplate(items.Single(x => x.Type == NotificationType.Alert && x.Details?.ServiceUpdate == null), null));

            // Tapping the ticket notification adds its fare to the basket (NotificationsViewModel.AddToCart).
            var cart = api.AddToCart(user.Id, sale.Details.Ticket.TicketId).Result;
            Assert.True(cart.Success);
            Assert.Contains(api.Cart(user.Id).Result.Result.Details, line => line.TicketPriceId == sale.Details.Ticket.TicketId);
        }
    }
}
