using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.OS;
using Dralenix.App.Services.Models.Api.Response.NextStop;
using Dralenix.App.Services.NextStopApi;
using Dralenix.App.Utils;
using Dralenix.Companies.Models;
using Dralenix.PassengerApp;
using Dralenix.PassengerApp.Droid.Services;
using Firebase.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Dralenix.Tests
{
    /// <summary>
    /// The passenger app started as the launcher starts it: 012 MainActivity on the stand-in device,
    /// through 008's MainActivityBase and 011's configuration, its servers pointed at stubs/Backend.
    /// </summary>
    [Collection("Android device")]
    public class PassengerDroidTests : IClassFixture<PortalServerFixture>, IDisposable
    {
        const string SeedEmail = "alice@example.com", SeedPassword = "Passw0rd!";
        readonly PortalServerFixture portal;

        static PassengerDroidTests()
        {
            // The settings store lives in the stand-in device's data folder; give the tests one of their own.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DRALENIX_DATA_DIR")))
                Environment.SetEnvironmentVariable("DRALENIX_DATA_DIR", Path.Combine(Path.GetTempPath(), "dralenix-tests-" + Guid.NewGuid()));
        }

        public PassengerDroidTests(PortalServerFixture portal)
        {
            this.portal = portal;
        }

        public void Dispose() => AndroidDevice.Reset();

        static Page Shown() => Screen.VisiblePage(Xamarin.Forms.Application.Current);

        /// <summary>
        /// Starts the app from its launcher, first saving in the settings store a user signed in with
        /// the region list the app keeps after a log-in (or none), and points the company's servers at
        /// the test's Backend.
        /// </summary>
        void Start(bool signedIn)
        {
            var settings = new SettingsService();
            settings.User = null;
            settings.Regions = null;
            settings.Region = null;
            if (signedIn)
            {
                var company = new Dralenix.Companies.Configuration(true, CompanyEnum.NorvaNex).Companys.Single();
                var regions = new NextStopApiService(portal.BaseUrl, company.Company.Identifier).GetRegionsAsync().Result.Items;
                settings.Regions = regions.Select(r => new RegionModel(r)).ToList();
                settings.Region = settings.Regions.First();
                settings.User = portal.Client().Login(SeedEmail, SeedPassword).Result.Result;
            }
            AndroidDevice.Launch(typeof(global::PassengerApp.Droid.MainActivity));
            AndroidDevice.WaitIdle();
            Dralenix.PassengerApp.App.Current.CompanyConfiguration.Urls.DralenixBase = portal.BaseUrl;
            Dralenix.PassengerApp.App.Current.CompanyConfiguration.Urls.NextStopBase = portal.BaseUrl;
        }

        [Fact]
        public void FirstStartOpensOnTheWelcomePageOfNorvaNex()
        {
            Start(false);

            Assert.True(AndroidDevice.WaitFor(() => Shown() is MainPage));
            var texts = ((ContentPage)Shown()).Content.LogicalChildren().OfType<Button>().Select(b => b.Text).ToList();
            Assert.Contains("LOG IN", texts);
            Assert.Equal(CompanyEnum.NorvaNex, Dralenix.PassengerApp.App.Current.CompanyConfiguration.Id);
        }

        [Fact]
        public void SignedInUserOpensOnTheHomePage()
        {
            Start(true);

            Assert.True(AndroidDevice.WaitFor(() => Shown() is Dralenix.PassengerApp.Views.Account.HomePage));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PushMessagePostsANotificationWhoseTapOpensTheNotifications(bool withNotification)
        {
            Start(true);
            var message = new Bundle();
            message.PutString("actionView", "notifications");
            message.PutString("userId", "1");
            if (withNotification)
            {
                message.PutString("gcm.notification.title", "Service change");
                message.PutString("gcm.notification.body", "Route 1 is diverted");
            }

            AndroidDevice.Run(() => new FirebaseMsgService().OnMessageReceived(new RemoteMessage(message)));

            var posted = AndroidDevice.Notifications.Values.Single();
            Assert.Equal(withNotification ? "Route 1 is diverted" : null, posted.Text);
            posted.ContentIntent.Send();
            Assert.True(AndroidDevice.WaitFor(() => Shown() is Dralenix.PassengerApp.Views.Notifications.NotificationsPage));
            Assert.Single(AndroidDevice.Activities);
        }
    }

    static class ElementTree
    {
        public static System.Collections.Generic.IEnumerable<Element> LogicalChildren(this Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(c => new[] { c }.Concat(c.LogicalChildren()));
    }
}
