/*
 * Starts the passenger app on Android, both from the launcher and from web links on two hosts
 * whose paths begin with ticket or app prefixes. Startup runs in a fixed order: base activity,
 * Xamarin.Forms, base Init, then the mothership service set up for one company, and finally the
 * shared Forms App.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Dralenix.Companies;
using Dralenix.Companies.Models;
using Dralenix.PassengerApp;
using Dralenix.PassengerApp.Constants;
using Xamarin.Forms;

namespace PassengerApp.Droid
{
    [Activity(Label = "NorvaNex", Icon = "@mipmap/ic_launcher", Theme = "@style/splashscreen", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    [IntentFilter(new[] { Intent.ActionView },
        DataHosts = new[] { "portal.shuttle-tickets.example", "tickets.shuttle-portal.example" },
       DataSchemes = new[] { "http", "https" },
       DataPathPrefixes = new[] { "/Tickets", "/tickets", "/App", "/app" },
       Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
       AutoVerify = true)]
    public class MainActivity : Dralenix.PassengerApp.Droid.MainActivityBase
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Forms.Init has to come before the DependencyService lookup and LoadApplication
            // below.
            Xamarin.Forms.Forms.Init(this, bundle);

            base.Init(bundle);

            // The direct cast throws InvalidCastException if another IMothership type is
            // registered.
            var mothership = (Dralenix.AppConfiguration.Droid.LocalMothershipImplementation)DependencyService.Get<IMothership>();
            mothership.Init(this, AppSettings.IsProduction, new CompanyEnum[] { CompanyEnum.NorvaNex });

            LoadApplication(new App());
        }
    }
}
