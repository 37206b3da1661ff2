using System;
using System.Linq;
using Android.App;
using Android.OS;
using Dralenix.App.Services.Models.Api.Response.NextStop;
using Dralenix.App.Services.NextStopApi;
using Dralenix.App.Utils;
using Dralenix.Companies.Models;
using Dralenix.PassengerApp;
using Xamarin.Forms;
using Xunit;
using static Dralenix.Tests.PassengerAppTests;

namespace Dralenix.Tests
{
    /// <summary>
    /// The passenger app started as the launcher starts it: 012 MainActivity on the stand-in device,
    /// through 008's MainActivityBase and 011's configuration, its servers pointed at stubs/Backend.
    /// </summary>
    [Collection("Android device")]
    public class PassengerDroidTests : IClassFixture<PortalServerFixture>, IDisposable
    {
        readonly PortalServerFixture portal;

        public PassengerDroidTests(PortalServerFixture portal)
        {
            this.portal = portal;
        }

        public void Dispose() => AndroidDevice.Reset();

        /// <summary>
        /// Starts the app from its launcher on a new device, first saving in its settings store a
        /// user signed in with the region list the app keeps after a log-in.
        /// </summary>
        void StartSignedIn()
        {
            NewDevice();
            var settings = new SettingsService();
            var company = new Dralenix.Companies.Configuration(true, CompanyEnum.NorvaNex).Companys.Single();
            var regions = new NextStopApiService(portal.BaseUrl, company.Company.Identifier).GetRegionsAsync().Result.Items;
            settings.Regions = regions.Select(r => new RegionModel(r)).ToList();
            settings.Region = settings.Regions.First();
            settings.User = portal.Client().Login(SeedEmail, SeedPassword).Result.Result;
            Launch(portal);
        }

        [Fact]
        public void SignedInUserOpensOnTheHomePage()
        {
            StartSignedIn();

            Assert.True(AndroidDevice.WaitFor(() => Top() is Dralenix.PassengerApp.Views.Account.HomePage));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PushMessagePostsANotificationWhoseTapOpensTheNotifications(bool withNotification)
        {
            StartSignedIn();
            var message = new Bundle();
            message.PutString("actionView", "notifications");
            message.PutString("userId", "1");
            if (withNotification)
            {
                message.PutString("gcm.notification.title", "Service change");
                message.PutString("gcm.notification.body", "Route 1 is diverted");
            }

            AndroidDevice.Push(message);
            AndroidDevice.WaitIdle();

            var posted = AndroidDevice.Notifications.Values.Single();
            Assert.Equal(withNotification ? "Route 1 is diverted" : null, posted.Text);
            posted.ContentIntent.Send();
            Assert.True(AndroidDevice.WaitFor(() => Top() is Dralenix.PassengerApp.Views.Notifications.NotificationsPage));
            Assert.Single(AndroidDevice.Activities);
        }
    }
}
