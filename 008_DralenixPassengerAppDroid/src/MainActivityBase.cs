/*
 * Shared Android activity base that starts the Xamarin.Forms app, hooks the platform pieces in,
 * and reports crashes. A subclass calls Init to register dependency services, initialise Forms and
 * Essentials, set up NFC, check Play Services and create the notification channel. Crash handlers
 * are added in OnCreate and removed in OnDestroy. Location permission is asked for on each start,
 * and extras from new intents are handed to the shared App as key/value pairs.
 */
using System;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.Runtime;
using Android.OS;
using Android.Util;
using Dralenix.App;
using Microsoft.AppCenter.Crashes;
using Plugin.Permissions;
using RiseToolkit.Connectivity;
using RiseToolkit.Connectivity.Droid;
using RiseToolkit.Native.Droid;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Dralenix.PassengerApp.Droid;

public class MainActivityBase : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
{
    public static readonly string TAG = "MainActivity";
    internal static readonly string CHANNEL_ID = "notification_channel";
    private const int RequestLocationId = 0;

    private readonly string[] LocationPermissions =
    {
        Manifest.Permission.AccessCoarseLocation, Manifest.Permission.AccessFineLocation
    };

    /// <summary>
    /// Nothing in this class calls Init, so a subclass must call it itself. The NFC implementation
    /// is registered before Forms.Init, which lets the cast on the INfc lookup below succeed.
    /// </summary>
    public void Init(Bundle bundle)
    {
        SetTheme(Resource.Style.MainTheme);
        DependencyService.Register<Helpers.CrossPlatform.PlatformSpecific>();
        DependencyService.Register<NativeImplementation>();
        DependencyService.Register<LocalNfcImplementation>();
        DependencyService.Register<Services.FirebaseMessagingBackgroundDependency_Android>();
        Xamarin.Forms.Forms.Init(this, bundle);

        // The cast only works because LocalNfcImplementation is the type registered for INfc
        // above.
        var nfc = (LocalNfcImplementation)DependencyService.Get<INfc>();
        nfc.Init(this);

        Xamarin.Essentials.Platform.Init(this, bundle);
                
        IsPlayServicesAvailable();
        CreateNotificationChannel();
    }

    protected override void OnCreate(Bundle savedInstanceState)
    {
        // Flags must be set before base.OnCreate, because that call starts the Forms activity
        // setup.
        Xamarin.Forms.Forms.SetFlags("IndicatorView_Experimental");

        base.OnCreate(savedInstanceState);

        // These global handlers are static events, so each one added here is removed in OnDestroy
        // to keep destroyed activities from being held and reporting twice.
        AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;
        AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
        System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;
    }

    protected override void OnDestroy()
    {
        AndroidEnvironment.UnhandledExceptionRaiser -= AndroidEnvironment_UnhandledExceptionRaiser;
        AppDomain.CurrentDomain.UnhandledException -= CurrentDomainOnUnhandledException;
        System.Threading.Tasks.TaskScheduler.UnobservedTaskException -= TaskSchedulerOnUnobservedTaskException;
        base.OnDestroy();
    }

    /// <summary>
    /// From API 23 permissions are granted at runtime. This runs on every start until fine location
    /// is granted, asking for both coarse and fine location with request code 0.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();

        if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
        {
            if (CheckSelfPermission(Manifest.Permission.AccessFineLocation) != Permission.Granted)
            {
                RequestPermissions(LocationPermissions, RequestLocationId);
            }
        }
    }

    protected override void OnNewIntent(Intent intent)
    {
        NewIntent(intent.Extras);
        base.OnNewIntent(intent);
    }

    /// <summary>
    /// Copies each extra into a list of tuples for the shared App. GetString gives null for values
    /// that aren't strings, so a tuple's value can be null. A null bundle does nothing.
    /// </summary>
    public void NewIntent(Bundle? extras)
    {
        if (extras != null)
        {
            var data = new System.Collections.Generic.List<Tuple<string, string>>();
            foreach (var key in extras.KeySet())
            {
                var value = extras.GetString(key);
                Log.Debug(MainActivityBase.TAG, "Key: {0} Value: {1}", key, value);
                data.Add(new Tuple<string, string>(key, value));
            }

            App.Current.HandleExtraInformation(data);
        }
    }

    protected override void OnResume()
    {
        base.OnResume();
        IsPlayServicesAvailable();
    }

    private void CreateNotificationChannel()
    {
        // Creating a channel that already exists with the same ID does not add a second one, so
        // Init can run this more than once.
        if (Build.VERSION.SdkInt < BuildVersionCodes.O)
        {
            // Notification channels are new in API 26 (and not a part of the
            // support library). There is no need to create a notification
            // channel on older versions of Android.
            return;
        }

        var channel = new NotificationChannel(CHANNEL_ID, "App Notifications",
            NotificationImportance.Max)
        {
            Description = "dralenix Messages appear in this channel"
        };

        var notificationManager = (NotificationManager)GetSystemService(NotificationService)!;
        notificationManager.CreateNotificationChannel(channel);
    }

    /// <summary>
    /// Both failure paths return false. A resolvable error is only logged, but an unresolvable one
    /// also finishes the activity. Init and OnResume ignore the result.
    /// </summary>
    public bool IsPlayServicesAvailable()
    {
        int resultCode =
            GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
        if (resultCode != Android.Gms.Common.ConnectionResult.Success)
        {
            if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
            {
                Log.Debug(MainActivityBase.TAG, "{0}",
                    GoogleApiAvailability.Instance.GetErrorString(resultCode));
            }
            else
            {
                Log.Debug(MainActivityBase.TAG, "{0}", "This device is not supported");
                Finish();
            }

            return false;
        }

        Log.Debug(MainActivityBase.TAG, "{0}", "Google Play Services is available.");

        return true;
    }

    /// <summary>
    /// Forwards the result to Essentials and Plugin.Permissions, so that pending permission
    /// requests in either library can complete.
    /// </summary>
    public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
    {
        Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

        PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
    }

    private void TaskSchedulerOnUnobservedTaskException(object? sender, UnobservedTaskExceptionEventArgs e)
    {
        Crashes.TrackError(e.Exception);
    }

    private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        // The cast assumes the thrown object is a .NET Exception.
        var exception = (Exception)e.ExceptionObject;
        Crashes.TrackError(exception);
    }

    private void AndroidEnvironment_UnhandledExceptionRaiser(object? sender, RaiseThrowableEventArgs e)
    {
        Crashes.TrackError(e.Exception);
    }
}
