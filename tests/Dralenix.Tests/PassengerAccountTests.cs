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
    /// The account screens' jobs (sign up, forgotten password) through the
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
    }
}
