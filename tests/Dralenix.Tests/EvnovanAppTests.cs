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
using R = Dralenix.App.Evnovan.AndroidApp.Resource;

namespace Dralenix.Tests
{
    /// <summary>Tests that drive the one stand-in Android device run one after another.</summary>
    [CollectionDefinition("Android device")]
    public class AndroidDeviceCollection
    {
    }

    /// <summary>
    /// The Evnovan app (001) on the stand-in device: its screens are started and tapped as a user
    /// would, on small layouts written here with the views each screen looks up. The app keeps its
    /// files in the Personal folder, which points at a folder of the test's own.
    /// </summary>
    [Collection("Android device")]
    public class EvnovanAppTests : IDisposable
    {
        static readonly string Root = Path.Combine(Path.GetTempPath(), "dralenix-evnovan-" + Guid.NewGuid().ToString("N"));

        static EvnovanAppTests()
        {
            Directory.CreateDirectory(Path.Combine(Root, "home"));
            Environment.SetEnvironmentVariable("HOME", Path.Combine(Root, "home"));
            Layouts(Path.Combine(Root, "Resources"));
        }

        public EvnovanAppTests()
        {
            AndroidDevice.ResourcesFolder = Path.Combine(Root, "Resources");
            AndroidDevice.Online = true;
            AuthenticationService.SaveCurrentUser(null);
        }

        public void Dispose()
        {
            AndroidDevice.Reset();
            AndroidDevice.Online = true;
        }

        static void Layouts(string folder)
        {
            void Layout(string name, string views) => Write(folder, "layout", name,
                "<LinearLayout xmlns:android=\"http://schemas.android.com/apk/res/android\" android:orientation=\"vertical\">" + views + "</LinearLayout>");

            Write(folder, "values", "colors", "<resources><color name=\"bottom_bar_selected\">#0077C8</color></resources>");
            Layout("Settings", "<LinearLayout android:id=\"@+id/ll_back\"/><LinearLayout android:id=\"@+id/ll_change_password\"><TextView android:text=\"Change password\"/></LinearLayout>"
                + "<LinearLayout android:id=\"@+id/ll_tel\"><TextView android:text=\"Contact us\"/></LinearLayout><TextView android:id=\"@+id/txt_terms\" android:text=\"Terms\"/>");
            Layout("change_password", "<LinearLayout android:id=\"@+id/ll_back\"/><LinearLayout android:id=\"@+id/ll_main\"><EditText android:id=\"@+id/et_oldPassword\"/>"
                + "<EditText android:id=\"@+id/et_newPassword\"/><EditText android:id=\"@+id/et_newPasswordConfirm\"/><Button android:id=\"@+id/btn_changePassword\"/></LinearLayout>"
                + "<LinearLayout android:id=\"@+id/ll_message\"/><LinearLayout android:id=\"@+id/ll_complete\"><Button android:id=\"@+id/btn_home\"/></LinearLayout>");
            Layout("Contact", "<LinearLayout android:id=\"@+id/ll_back\"/><LinearLayout android:id=\"@+id/linearlayout_telephone\"><TextView android:id=\"@+id/textview_telephone\" android:text=\"01932 000000\"/></LinearLayout>"
                + "<LinearLayout android:id=\"@+id/linearlayout_email\"><TextView android:id=\"@+id/textview_email\" android:text=\"help@evnovan.example\"/></LinearLayout>");
            Layout("layout_terms", "<LinearLayout android:id=\"@+id/ll_back\"/><TextView android:text=\"Terms and conditions\"/>");
            Layout("MyTickets", "<LinearLayout android:id=\"@+id/ll_back\"/><LinearLayout android:id=\"@+id/ll_main\" android:visibility=\"gone\"><LinearLayout android:id=\"@+id/ll_defaultList\"/></LinearLayout><LinearLayout android:id=\"@+id/rl_1\"/>");
            Layout("MyTicketsItem", "<TextView android:id=\"@+id/txt_ticket_name\"/><TextView android:id=\"@+id/txt_ticket_type\"/><TextView android:id=\"@+id/txt_expiry_date\"/><TextView android:id=\"@+id/txt_remaining\"/>");
            Layout("layout_bottom_bar", string.Concat(Enumerable.Range(1, 4).Select(i => $"<LinearLayout android:id=\"@+id/ll_pod{i}\"><ImageView android:id=\"@+id/iv_pod{i}\"/><TextView android:id=\"@+id/tv_pod{i}\"/></LinearLayout>")));
            Layout("layout_ticket_details", "<LinearLayout android:id=\"@+id/ll_bg\"><ImageView android:id=\"@+id/iv_ticket\"/></LinearLayout><TextView android:id=\"@+id/tv_ticket_type\"/><TextView android:id=\"@+id/tv_ticket_name\"/>"
                + "<TextView android:id=\"@+id/tv_ticket_remaining\"/><TextView android:id=\"@+id/tv_ticket_price\"/><Button android:id=\"@+id/btn_cancel\" android:text=\"Cancel\"/><Button android:id=\"@+id/btn_activate\" android:text=\"Activate\"/>");
            Layout("layout_empty", "<TextView android:id=\"@+id/tv_title\"/>");
            Layout("Register", "<LinearLayout android:id=\"@+id/ll_back\"/><EditText android:id=\"@+id/firstName\"/><EditText android:id=\"@+id/lastName\"/><EditText android:id=\"@+id/email\"/>"
                + "<EditText android:id=\"@+id/et_pass\"/><EditText android:id=\"@+id/number\"/><TextView android:id=\"@+id/display_dob\"/><Button android:id=\"@+id/pick_date_button\"/><Button android:id=\"@+id/btn_register\"/>");
        }

        static void Write(string folder, string kind, string name, string xml)
        {
            Directory.CreateDirectory(Path.Combine(folder, kind));
            File.WriteAllText(Path.Combine(folder, kind, name + ".xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + xml);
        }

        static T View<T>(int id) where T : View => AndroidDevice.Run(() => AndroidDevice.Current.FindViewById<T>(id));

        static void Tap(View view) => AndroidDevice.Run(() => view.PerformClick());

        static void Opens<T>() where T : Activity =>
            Assert.True(AndroidDevice.WaitFor(() => AndroidDevice.Current is T && AndroidDevice.Current.LifecycleState == "Resumed"), "expected " + typeof(T).Name + ", shows " + AndroidDevice.Current);

        static void NoCrash() => Assert.Empty(AndroidDevice.Crashes);

        [Fact]
        public void SettingsReachesChangePasswordContactAndTerms()
        {
            AuthenticationService.SaveCurrentUser(new APIUser { Id = "u1", UserName = "alice@example.com", Password = "Passw0rd!", FirstName = "Alice" });
            AndroidDevice.Launch(typeof(Settings));
            Opens<Settings>();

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
            AndroidDevice.Online = false;

            AndroidDevice.Launch(typeof(MyTicketsActivity));
            Opens<MyTicketsActivity>();
            Assert.True(AndroidDevice.WaitFor(() => View<View>(R.Id.ll_main).Visibility == ViewStates.Visible));

            var rows = View<LinearLayout>(R.Id.ll_defaultList).Children;
            Assert.Equal(saved.Select(t => t.TicketTypeName), rows.Select(r => r.FindViewById<TextView>(R.Id.txt_ticket_type).Text));
            Assert.Equal($"{saved[1].ActivationsRemaining} activations remaining", rows[1].FindViewById<TextView>(R.Id.txt_remaining).Text);

            Tap(rows[1]);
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
