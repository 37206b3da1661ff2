/*
 * Android service that receives Firebase Cloud Messaging events through its intent filter. New
 * tokens are passed to App.Current.FirebaseTokenNotification. Each message is posted as a local
 * notification whose tap opens the app with the message body and data as intent extras. The static
 * GetToken wraps the Play Services task callback in a .NET Task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Extensions;
using Android.Gms.Tasks;
using Android.Util;
using AndroidX.Core.App;
using Firebase.Messaging;

namespace Dralenix.PassengerApp.Droid.Services
{
    [Service]
    [IntentFilter(new[] {"com.google.firebase.MESSAGING_EVENT"})]
    public class FirebaseMsgService : FirebaseMessagingService
    {
        // Channel ID given to the notification builder. On Android 8 and later, a channel with
        // this ID must be registered for the notification to appear.
        internal static readonly string CHANNEL_ID = "notification_channel";


        const string TAG = "FirebaseMsgService";

        public override void OnNewToken(string refreshedToken)
        {
            base.OnNewToken(refreshedToken);
            Log.Debug(TAG, "Refreshed token: " + refreshedToken);
            SendRegistrationToServer(refreshedToken);
        }

        void SendRegistrationToServer(string token)
        {
            App.Current.FirebaseTokenNotification(token);
        }

        public override void OnMessageReceived(RemoteMessage message)
        {
            // This is null for data-only messages, which post a notification with their data alone.
            var notification = message.GetNotification();
            var data = message.Data;
            Log.Debug(TAG, "Notification Message Body: " + notification?.Body);
            SendLocalNotification(notification, data);
        }

        void SendLocalNotification(RemoteMessage.Notification notification, IDictionary<string, string> data)
        {
            // The tap opens the app's launch activity; SingleTop hands the extras to the running
            // one through OnNewIntent.
            var intent = this.PackageManager.GetLaunchIntentForPackage(PackageName);
            intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            intent.PutExtra("message", notification?.Body);
            // Data keys are written after "message", so a data entry with the key "message"
            // overwrites the body extra.
            foreach (var d in data)
            {
                intent.PutExtra(d.Key, d.Value);
            }

            // The same constant is both the PendingIntent request code and the notification ID.
            // Each new notification therefore replaces the one before it instead of stacking.
            const int NOTIFICATION_ID = 0;
            // OneShot makes the pending intent usable for a single launch.
            PendingIntent intentresult = PendingIntent.GetActivity(this, NOTIFICATION_ID, intent,
                PendingIntentFlags.OneShot);

            var notificationBuilder = new NotificationCompat.Builder(this, CHANNEL_ID)
                .SetContentTitle(notification?.Title)
                .SetContentText(notification?.Body)
                .SetSmallIcon(Resource.Drawable.noti)
                .SetAutoCancel(true)
                .SetShowWhen(false)
                .SetContentIntent(intentresult);

            var notificationManager = (NotificationManager) GetSystemService(NotificationService);
            notificationManager.Notify(NOTIFICATION_ID, notificationBuilder.Build());
        }

        private class FirebaseListener : Java.Lang.Object, IOnCompleteListener
        {
            /// <summary>
            /// RunContinuationsAsynchronously stops code awaiting the token from running inline
            /// inside SetResult on the Java callback thread.
            /// </summary>
            private readonly TaskCompletionSource<string> tcs = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);

            public Task<string> GetToken()
            {
                return tcs.Task;
            }

            /// <summary>
            /// Each GetToken call creates a new listener, so SetResult runs once per completion
            /// source.
            /// </summary>
            public void OnComplete(Android.Gms.Tasks.Task task)
            {
                if (task.IsSuccessful)
                {
                    string token = task.Result.ToString();

                    tcs.SetResult(token);
                }
                else
                {
                    // A failure completes the task with null instead of an exception, so callers
                    // must check for a null token.
                    tcs.SetResult(null);
                }
            }
        }

        internal static async Task<String> GetToken()
        {
            var listener = new FirebaseListener();

            // The listener is attached before the await, so the result is caught even if the task
            // has already finished; a failed task reaches it as a null token.
            FirebaseMessaging.Instance.GetToken().AddOnCompleteListener(listener);
            var result = await listener.GetToken();
            Log.Debug(TAG, "FCM push token:'" + result + "'");
            return result;
        }
    }
}
