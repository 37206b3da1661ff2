// Stand-in of Google Play services Common/Tasks/Location (Xamarin.GooglePlayServices.*), Firebase Messaging
// (Xamarin.Firebase.Messaging) and AndroidX Core/AppCompat (Xamarin.AndroidX.*): Play services are present on the
// stand-in device, tasks complete with their result, the messaging service gets its token and messages from the
// stand-in, and NotificationCompat builds a platform Notification.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
        public const int ServiceVersionUpdateRequired = 2;
        public const int ServiceDisabled = 3;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
        /// <summary>The stand-in device's Play services state (ConnectionResult), Success unless set.</summary>
        public static int DeviceState { get; set; } = ConnectionResult.Success;

        /// <summary>
        /// The context is ignored and the settable DeviceState is returned, rather than the result
        /// of checking the device.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) => DeviceState;
        public bool IsUserResolvableError(int errorCode) => errorCode == ConnectionResult.ServiceMissing || errorCode == ConnectionResult.ServiceVersionUpdateRequired || errorCode == ConnectionResult.ServiceDisabled;

        public string GetErrorString(int errorCode)
        {
            switch (errorCode)
            {
                case ConnectionResult.Success: return "SUCCESS";
                case ConnectionResult.ServiceMissing: return "SERVICE_MISSING";
                case ConnectionResult.ServiceVersionUpdateRequired: return "SERVICE_VERSION_UPDATE_REQUIRED";
                case ConnectionResult.ServiceDisabled: return "SERVICE_DISABLED";
                default: return "UNKNOWN_ERROR_CODE(" + errorCode + ")";
            }
        }
    }
}

namespace Android.Gms.Common.Apis
{
    public class ApiException : Java.Lang.Exception
    {
        public ApiException(string message) : base(message) { }
    }
}

namespace Android.Gms.Common.Images
{
    public class ImageManager : Java.Lang.Object { }
}

namespace Android.Gms.Location
{
    public class LocationRequest : Java.Lang.Object { }
}

namespace Android.Gms.Tasks
{
    public interface IOnCompleteListener : Runtime.IJavaObject
    {
        void OnComplete(Task task);
    }

    /// <summary>A Play services task: complete when made by the stand-in, or completed later through its source.</summary>
    public class Task : Java.Lang.Object
    {
        readonly List<IOnCompleteListener> listeners = new List<IOnCompleteListener>();

        public bool IsComplete { get; private set; }
        public bool IsSuccessful { get; private set; }
        public Java.Lang.Object Result { get; private set; }
        public System.Exception Exception { get; private set; }

        internal static Task FromResult(Java.Lang.Object result) { var t = new Task(); t.Complete(result, null); return t; }

        internal void Complete(Java.Lang.Object result, System.Exception error)
        {
            IOnCompleteListener[] toCall;
            lock (listeners)
            {
                IsComplete = true;
                IsSuccessful = error == null;
                Result = result;
                Exception = error;
                toCall = listeners.ToArray();
                listeners.Clear();
            }
            foreach (var l in toCall) AndroidDevice.Post(() => l.OnComplete(this));
        }

        public Task AddOnCompleteListener(IOnCompleteListener listener)
        {
            lock (listeners)
            {
                if (!IsComplete) { listeners.Add(listener); return this; }
            }
            AndroidDevice.Post(() => listener.OnComplete(this));
            return this;
        }
    }
}

namespace Android.Gms.Extensions
{
    public static class TasksExtensions
    {
        class Listener : Java.Lang.Object, Gms.Tasks.IOnCompleteListener
        {
            public readonly System.Threading.Tasks.TaskCompletionSource<Java.Lang.Object> Source = new System.Threading.Tasks.TaskCompletionSource<Java.Lang.Object>();

            public void OnComplete(Gms.Tasks.Task task)
            {
                if (task.IsSuccessful) Source.TrySetResult(task.Result);
                else Source.TrySetException(task.Exception ?? new Java.Lang.Exception("task failed"));
            }
        }

        /// <summary>Lets a Play services task be awaited; the result is the task's, a failure throws.</summary>
        public static TaskAwaiter<Java.Lang.Object> GetAwaiter(this Gms.Tasks.Task task)
        {
            var listener = new Listener();
            task.AddOnCompleteListener(listener);
            return listener.Source.Task.GetAwaiter();
        }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessaging : Java.Lang.Object
    {
        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        /// <summary>The stand-in device's registration token (made once, as Firebase gives one per install).</summary>
        public static string DeviceToken { get; set; } = Guid.NewGuid().ToString("N");

        public Android.Gms.Tasks.Task GetToken() => Android.Gms.Tasks.Task.FromResult(new Java.Lang.String(DeviceToken));
    }

    public class FirebaseMessagingService : Service
    {
        public const string MessagingEvent = "com.google.firebase.MESSAGING_EVENT";

        public virtual void OnNewToken(string token) { }
        public virtual void OnMessageReceived(RemoteMessage message) { }

        /// <summary>A message that arrives comes as an intent whose extras are the message (AndroidDevice.Push).</summary>
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            if (intent?.Action == MessagingEvent)
                OnMessageReceived(new RemoteMessage(intent.Extras ?? new Bundle()));
            return StartCommandResult.NotSticky;
        }
    }

    /// <summary>A push message, built from its bundle as Firebase does: gcm.notification.title/body make its notification, other keys its data.</summary>
    public class RemoteMessage : Java.Lang.Object
    {
        readonly Bundle bundle;

        public RemoteMessage(Bundle bundle) { this.bundle = bundle; }

        public IDictionary<string, string> Data
        {
            get
            {
                var data = new Dictionary<string, string>();
                foreach (var key in bundle.KeySet())
                    if (!key.StartsWith("google.") && !key.StartsWith("gcm.") && key != "from" && key != "collapse_key")
                        data[key] = bundle.GetString(key);
                return data;
            }
        }

        public string From => bundle.GetString("from");

        public Notification GetNotification()
        {
            var title = bundle.GetString("gcm.notification.title");
            var body = bundle.GetString("gcm.notification.body");
            return title == null && body == null ? null : new Notification(title, body);
        }

        public class Notification : Java.Lang.Object
        {
            internal Notification(string title, string body) { Title = title; Body = body; }
            public string Title { get; }
            public string Body { get; }
        }
    }
}

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {

        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context, string channelId) { notification.ChannelId = channelId; }

            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetSmallIcon(int icon) { notification.SmallIcon = icon; return this; }
            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
            /// <summary>
            /// SetShowWhen is ignored in this stub, unlike NotificationCompat, which sets whether
            /// the time is shown.
            /// </summary>
            public Builder SetShowWhen(bool show) => this;
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            /// <summary>
            /// Build returns the same Notification on each call here, so later setters also change
            /// notifications that were already built, unlike NotificationCompat, which makes a new
            /// one each time.
            /// </summary>
            public Notification Build() => notification;
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity { }
}
