/*
 * Runs Evnovan app screens on the shared Android device fixture and checks what a user would see
 * after each tap. EvnovanDevice prepares the process once for the collection: it creates a
 * temporary HOME with a Documents folder and points the app's service hosts at BaseUrl. Its static
 * helpers look views up in the current activity, tap them, wait for an activity to be resumed and
 * check the crash log. EvnovanAppTests clears the saved user and sets the device online before
 * each test and resets the device after it. The shared collection keeps these tests from running
 * in parallel with others that use the device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using Dralenix.App.Evnovan.AndroidApp;
using Dralenix.App.Evnovan.AndroidApp.Service;
using Dralenix.App.Services.Models.Api.Response;
using Xunit;
using static Dralenix.Tests.EvnovanDevice;
using R = Dralenix.App.Evnovan.AndroidApp.Resource;

namespace Dralenix.Tests
{
    /// <summary>Tests that drive the one stand-in Android device run one after another.</summary>
    [CollectionDefinition("Android device")]
    public class AndroidDeviceCollection : ICollectionFixture<EvnovanDevice>
    {
    }

    /// <summary>
    /// The stand-in device for the Evnovan app (001): the app keeps its files in the Personal folder
    /// ($HOME/Documents), which points at a folder of the tests' own, and the hosts its screens name are mapped to the portal server
    /// stand-in started in the test process, as the start script maps them to this machine.
    /// </summary>
    public class EvnovanDevice : PortalServerFixture
    {
        /// <summary>
        /// The constructor sets every host here to BaseUrl in DraleNixService.Hosts before any test
        /// starts a screen.
        /// </summary>
        static readonly string[] AppHosts = { "livebus.example", "transit-api.example", "buses.example", "api.bustracker.example",
            "api.transit.example", "tickets-api.example", "journeys.example", "transit.example", "transit.service.example" };

        public EvnovanDevice()
        {
            // A GUID in the folder name keeps each run's files apart, so no test sees files left
            // by an earlier run.
            var home = Path.Combine(Path.GetTempPath(), "dralenix-evnovan-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            // This is set before any screen launches, because it changes HOME for the whole test
            // process.
            Environment.SetEnvironmentVariable("HOME", home);
            foreach (var host in AppHosts)
                Dralenix.App.Services.DraleNixService.Hosts[host] = BaseUrl;
        }

        /// <summary>
        /// The view is found in whatever activity AndroidDevice.Current is at that moment, so
        /// callers check Opens first; an id missing from that activity gives null.
        /// </summary>
        public static T View<T>(int id) where T : View => AndroidDevice.Run(() => AndroidDevice.Current.FindViewById<T>(id));

        public static void Tap(View view) => Assert.True(AndroidDevice.Tap(view), "nothing takes a tap on " + view);

        /// <summary>
        /// An activity of type T that is still starting or already paused does not count; only a
        /// Resumed one passes.
        /// </summary>
        public static void Opens<T>() where T : Activity =>
            Assert.True(AndroidDevice.WaitFor(() => AndroidDevice.Current is T && AndroidDevice.Current.LifecycleState == "Resumed"), "expected " + typeof(T).Name + ", shows " + AndroidDevice.Current);

        /// <summary>
        /// Each test here ends with this call: any entry in AndroidDevice.Crashes fails the test.
        /// </summary>
        public static void NoCrash() => Assert.Empty(AndroidDevice.Crashes);
    }

    /// <summary>
    /// The Evnovan app's screens that need no server, started and tapped as a user would on the stand-in device.
    /// </summary>
    [Collection("Android device")]
    public class EvnovanAppTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each one starts online with no saved user;
        /// tests that need a user save their own.
        /// </summary>
        public EvnovanAppTests()
        {
            AndroidDevice.Online = true;
            AuthenticationService.SaveCurrentUser(null);
        }

        /// <summary>
        /// Runs after each test, failed ones too, so the next one finds the device reset and
        /// online.
        /// </summary>
        public void Dispose()
        {
            AndroidDevice.Reset();
            AndroidDevice.Online = true;
        }

        [Fact]
        public void SettingsReachesChangePasswordContactAndTerms()
        {
            AuthenticationService.SaveCurrentUser(new APIUser { Id = "u1", UserName = "alice@example.com", Password = "Passw0rd!", FirstName = "Alice" });
            AndroidDevice.Launch(typeof(Settings));
            Opens<Settings>();

            // Each trip out ends with Back and an Opens check, so the next row is tapped on a
            // resumed Settings screen.
            Tap(View<View>(R.Id.ll_change_password));
            Opens<ChangePassword>();
            AndroidDevice.Back();
            Opens<Settings>();

            Tap(View<View>(R.Id.ll_tel));
            Opens<ContactActivity>();
            AndroidDevice.Back();
            Opens<Settings>();

            Tap(View<View>(R.Id.txt_terms));
            Opens<TermsActivity>();
            NoCrash();
        }

        [Fact]
        public void FavouritesRecentTabListsTheStopsOpenedAndDeletesTheOneAsked()
        {
            AppStorageService.Buses.Add(new PlacesResult { Name = "Addlestone Station", AtcoCode = "4000SU0001" }, false);
            // The expected order is taken from what the second Add returns rather than assumed, so
            // the test follows whatever order storage keeps.
            var recent = AppStorageService.Buses.Add(new PlacesResult { Name = "Chertsey Bridge", AtcoCode = "4000SU0002" }, false).Select(p => p.DisplayName).ToList();
            // A row without txt_name adds null, which fails the comparison.
            string[] Shown() => AndroidDevice.Run(() => View<ViewGroup>(R.Id.ll_bus_stop_list).Children.Select(r => r.FindViewById<TextView>(R.Id.txt_name)?.Text).ToArray());
            AndroidDevice.Launch(typeof(FavouritesActivity));
            Opens<FavouritesActivity>();

            Tap(View<View>(R.Id.ll_recent));
            Assert.Equal(ViewStates.Visible, View<View>(R.Id.ll_recent_view).Visibility);
            Assert.True(AndroidDevice.WaitFor(() => Shown().SequenceEqual(recent)), "recent stops: " + string.Join(", ", Shown()));

            // The last row is deleted, so the expected list drops its last entry, and storage is
            // checked as well as the screen.
            var row = AndroidDevice.Run(() => View<ViewGroup>(R.Id.ll_bus_stop_list).Children.Last());
            Tap(AndroidDevice.Run(() => row.FindViewById<View>(R.Id.ll_saved_delete)));
            recent.RemoveAt(recent.Count - 1);
            Assert.True(AndroidDevice.WaitFor(() => Shown().SequenceEqual(recent)), "recent stops: " + string.Join(", ", Shown()));
            Assert.Equal(recent, AppStorageService.Buses.GetRecentBusStops().Select(p => p.DisplayName));
            NoCrash();
        }

        [Fact]
        public void MyTicketsOfflineListsTheSavedTicketsAndActivationNeedsTheNetwork()
        {
            var user = new APIUser { Id = "u2", UserName = "bob@example.com", Password = "pw" };
            AuthenticationService.SaveCurrentUser(user);
            var saved = new List<DetailModel>
            {
                new DetailModel { TicketName = "Adult", TicketTypeName = "Day Saver", Price = 5m, TotalActivations = 1 },
                new DetailModel { TicketName = "Adult", TicketTypeName = "10 Journeys", Price = 20m, TotalActivations = 10, ActivationsRemaining = 7 }
            };
            BusFileService.SaveTickets(new MyTicketModel { Tickets = saved }, user.Id);
            // The device is offline from here on, so the list can only come from the tickets saved
            // just above for this user's Id.
            AndroidDevice.Online = false;

            AndroidDevice.Launch(typeof(MyTicketsActivity));
            Opens<MyTicketsActivity>();
            Assert.True(AndroidDevice.WaitFor(() => View<View>(R.Id.ll_main).Visibility == ViewStates.Visible));

            var rows = View<LinearLayout>(R.Id.ll_defaultList).Children;
            Assert.Equal(saved.Select(t => t.TicketTypeName), rows.Select(r => r.FindViewById<TextView>(R.Id.txt_ticket_type).Text));
            // The second ticket has 7 activations left, so its row must read "7 activations
            // remaining".
            Assert.Equal($"{saved[1].ActivationsRemaining} activations remaining", rows[1].FindViewById<TextView>(R.Id.txt_remaining).Text);

            Tap(rows[1]);
            // Single fails unless the row tap opened exactly one AlertDialog.
            var popup = AndroidDevice.Run(() => AndroidDevice.Dialogs.OfType<AlertDialog>().Single());
            Assert.Equal(Dralenix.App.Services.Helpers.StringHelper.ToCurrency(saved[1].Price), popup.FindViewById<TextView>(R.Id.tv_ticket_price).Text);

            Tap(popup.FindViewById<Button>(R.Id.btn_activate));
            Assert.False(popup.IsShowing);
            Assert.Contains("You need to be online to activate the ticket", AndroidDevice.Toasts);
            Assert.IsType<MyTicketsActivity>(AndroidDevice.Current);
            NoCrash();
        }

        [Fact]
        public void RegisterWithAnIncompleteFormSendsNothing()
        {
            AndroidDevice.Launch(typeof(RegisterActivity));
            Opens<RegisterActivity>();
            AndroidDevice.Run(() =>
            {
                // Only two fields are filled, so the form stays incomplete.
                View<EditText>(R.Id.firstName).Text = "Nia";
                View<EditText>(R.Id.email).Text = "nia@example.com";
            });

            Tap(View<Button>(R.Id.btn_register));

            Assert.Contains("Please complete the form", AndroidDevice.Toasts);
            Assert.Empty(AndroidDevice.Dialogs);
            Assert.IsType<RegisterActivity>(AndroidDevice.Current);
            NoCrash();
        }
    }
}
