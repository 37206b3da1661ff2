using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Gms.Maps;
using Android.Views;
using Android.Widget;
using Dralenix.App.Evnovan.AndroidApp;
using Dralenix.App.Evnovan.AndroidApp.Service;
using Newtonsoft.Json.Linq;
using Xunit;
using static Dralenix.Tests.EvnovanDevice;
using R = Dralenix.App.Evnovan.AndroidApp.Resource;

namespace Dralenix.Tests
{
    /// <summary>
    /// The Evnovan app's jobs from its launcher, on the stand-in device, against the portal server stand-in:
    /// each test starts a screen as the host does and taps its views as a user would.
    /// </summary>
    [Collection("Android device")]
    public class EvnovanScreensTests : IDisposable
    {
        const string SeedEmail = "alice@example.com", SeedPassword = "Passw0rd!";

        public EvnovanScreensTests()
        {
            AndroidDevice.Online = true;
            AuthenticationService.SaveCurrentUser(null);
        }

        public void Dispose() => AndroidDevice.Reset();

        static JArray Seed(string file) => JArray.Parse(File.ReadAllText(Path.Combine(PortalServerFixture.DataFolder, file)));

        static void Enter(int id, string text) => AndroidDevice.Run(() => View<EditText>(id).Text = text);

        static bool Shows(string text) => AndroidDevice.Toasts.Contains(text);

        [Theory]
        [InlineData(SeedEmail, SeedPassword, null)]
        [InlineData(SeedEmail, "not-" + SeedPassword, "The user name or password is incorrect.")]
        [InlineData("", "", "The user name or password is incorrect.")]
        public void LogInOpensTheHomeScreenOrSaysWhyNot(string email, string password, string refusal)
        {
            AndroidDevice.Launch(typeof(LoginActivity));
            Opens<LoginActivity>();
            Enter(R.Id.ui_edit_username, email);
            Enter(R.Id.ui_edit_password, password);

            Tap(View<Button>(R.Id.ll_login));

            if (refusal == null)
            {
                Opens<MainActivity>();
                Assert.Equal(email, AppService.user.UserName);
            }
            else
            {
                Assert.True(AndroidDevice.WaitFor(() => AndroidDevice.Toasts.Any()));
                Assert.Equal(refusal, AndroidDevice.Toasts.Single());
                Assert.IsType<LoginActivity>(AndroidDevice.Current);
                Assert.Null(AppService.user);
            }
            NoCrash();
        }

        [Fact]
        public void GuestSeesTheLiveBusesOnTheHomeMap()
        {
            AndroidDevice.Launch(typeof(LoginActivity));
            Opens<LoginActivity>();

            Tap(View<View>(R.Id.ll_guest));

            Opens<MainActivity>();
            var map = AndroidDevice.Run(() => ((MapFragment)AndroidDevice.Current.FragmentManager.FindFragmentById(R.Id.map)).Map);
            var buses = Seed("vehicles.json");
            Assert.True(AndroidDevice.WaitFor(() => map.Markers.Count == buses.Count), "markers: " + map.Markers.Count);
            NoCrash();
        }
    }
}
