// Stand-in of the Android device itself (not part of Mono.Android): its UI thread, the activity stack, what it shows
// outside the app (toasts, notifications, intents for other apps), its network and position, and the push messages
// that arrive. The host and the tests drive the device through this class; the app only sees the Android API.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Locations;
using Android.OS;

namespace Android.App
{
    public static class AndroidDevice
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly List<Activity> stack = new List<Activity>();
        static Thread uiThread;
        static readonly object startLock = new object();

        /// <summary>Activities of the task, bottom first.</summary>
        public static IReadOnlyList<Activity> Activities { get { lock (stack) return stack.ToList(); } }
        /// <summary>The activity on top (shown), or null.</summary>
        public static Activity Current { get { lock (stack) return stack.LastOrDefault(); } }
        /// <summary>Dialogs shown now, oldest first.</summary>
        public static List<Dialog> Dialogs { get; } = new List<Dialog>();
        /// <summary>Texts of the toasts shown, oldest first.</summary>
        public static List<string> Toasts { get; } = new List<string>();
        /// <summary>Intents handed to other apps (browser, dialler, mail...).</summary>
        public static List<Intent> OutsideIntents { get; } = new List<Intent>();
        /// <summary>Notifications posted, by id.</summary>
        public static Dictionary<int, Notification> Notifications { get; } = new Dictionary<int, Notification>();
        /// <summary>Exceptions that reached the UI thread's loop: on a device each one would close the app.</summary>
        public static List<Exception> Crashes { get; } = new List<Exception>();
        /// <summary>Whether the device has a connected network.</summary>
        public static bool Online { get; set; } = true;
        /// <summary>Permissions the user granted.</summary>
        public static HashSet<string> GrantedPermissions { get; } = new HashSet<string>();
        /// <summary>The assembly of the app that runs: its Resource class and its Resources folder.</summary>
        public static Assembly AppAssembly { get; set; }
        /// <summary>Where the installed app's resources are (layout/, values/...); null: the Resources folder next to its assembly.</summary>
        public static string ResourcesFolder
        {
            get => resourcesFolder;
            set { resourcesFolder = value; Content.Res.ResourceTable.Clear(); }
        }
        static string resourcesFolder;

        /// <summary>The device's position: DRALENIX_DEVICE_LOCATION ("lat,lon") until one is set.</summary>
        public static Location Location { get; private set; } = FromEnvironment();
        internal static event Action<Location> LocationChanged;

        /// <summary>Moves the device; location listeners are told on the UI thread.</summary>
        public static void SetLocation(double latitude, double longitude)
        {
            var location = new Location(LocationManager.GpsProvider) { Latitude = latitude, Longitude = longitude };
            Location = location;
            Post(() => LocationChanged?.Invoke(location));
        }

        static Location FromEnvironment()
        {
            var parts = System.Environment.GetEnvironmentVariable("DRALENIX_DEVICE_LOCATION")?.Split(',');
            if (parts == null || parts.Length != 2) return null;
            return new Location(LocationManager.GpsProvider)
            {
                Latitude = double.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// A push message arrives (its keys as Firebase sends them: gcm.notification.title, gcm.notification.body
        /// and the data): the app's service that takes com.google.firebase.MESSAGING_EVENT is started with it.
        /// </summary>
        public static void Push(Bundle message)
        {
            var action = Firebase.Messaging.FirebaseMessagingService.MessagingEvent;
            var service = new[] { AppAssembly }.Concat(AppAssembly.GetReferencedAssemblies().Select(Assembly.Load)).SelectMany(a => a.GetTypes())
                .First(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action)));
            var intent = new Intent(action) { ComponentType = service };
            foreach (var key in message.KeySet())
                intent.PutExtra(key, message.GetString(key));
            Application.Context.StartService(intent);
        }

        public static bool IsUiThread => uiThread != null && Thread.CurrentThread == uiThread;

        static void EnsureUiThread()
        {
            lock (startLock)
            {
                if (uiThread != null) return;
                uiThread = new Thread(Loop) { IsBackground = true, Name = "main" };
                uiThread.Start();
            }
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext());
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    if (!Runtime.AndroidEnvironment.Raise(e))
                    {
                        lock (Crashes) Crashes.Add(e);
                        Console.Error.WriteLine("FATAL EXCEPTION: main\n" + e);
                    }
                }
            }
        }

        class UiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => AndroidDevice.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }

        /// <summary>Queues an action on the UI thread.</summary>
        public static void Post(Action action)
        {
            EnsureUiThread();
            queue.Add(action);
        }

        /// <summary>Runs an action on the UI thread and waits for it; its exception is thrown here.</summary>
        public static void Run(Action action) => Run<object>(() => { action(); return null; });

        public static T Run<T>(Func<T> func)
        {
            if (IsUiThread) return func();
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { result = func(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        /// <summary>Waits until the UI thread has run everything queued so far.</summary>
        public static void WaitIdle() => Run(() => { });

        /// <summary>Waits (up to timeoutMs) until the condition, read on the UI thread, holds.</summary>
        public static bool WaitFor(Func<bool> condition, int timeoutMs = 10000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (true)
            {
                if (Run(condition)) return true;
                if (DateTime.UtcNow > end) return false;
                Thread.Sleep(20);
            }
        }

        /// <summary>Starts an app's activity as the launcher does (a new task when none is open) and waits until it is resumed.</summary>
        public static Activity Launch(Type activityType, Intent intent = null)
        {
            if (AppAssembly != activityType.Assembly)
            {
                AppAssembly = activityType.Assembly;
                Content.Res.ResourceTable.Clear();
            }
            Application.EnsureContext();
            intent = intent ?? new Intent(Application.Context, activityType);
            intent.ComponentType = activityType;
            Run(() => StartActivity(intent));
            return Current;
        }

        /// <summary>
        /// A tap on the view, on the UI thread: the view itself or its nearest parent that takes taps
        /// (clickable or with a listener) gets the click, as a touch does. False when none takes it.
        /// </summary>
        public static bool Tap(Views.View view) => Run(() =>
        {
            for (var v = view; v != null; v = v.Parent as Views.View)
                if (v.Clickable || v.HasOnClickListeners)
                    return v.Enabled && v.PerformClick();
            return false;
        });

        /// <summary>Presses the back button.</summary>
        public static void Back() => Run(() => Current?.OnBackPressed());

        /// <summary>Finishes every activity and forgets what was shown (between tests).</summary>
        public static void Reset()
        {
            Run(() =>
            {
                foreach (var activity in Activities.AsEnumerable().Reverse())
                    activity.Destroy();
                lock (stack) stack.Clear();
                Dialogs.Clear();
            });
            lock (Crashes) Crashes.Clear();
            Toasts.Clear();
            OutsideIntents.Clear();
            Notifications.Clear();
        }

        internal static void StartActivity(Intent intent)
        {
            var type = intent.ComponentType;
            if (type == null)
            {
                OutsideIntents.Add(intent);
                Console.WriteLine("[device] opens outside the app: " + intent);
                return;
            }
            if (!typeof(Activity).IsAssignableFrom(type))
                throw new ActivityNotFoundException("Unable to find explicit activity class {" + type.FullName + "}; have you declared this activity in your AndroidManifest.xml?");
            Post(() => Open(type, intent));
        }

        static void Open(Type type, Intent intent)
        {
            var previous = Current;
            var clearTop = (intent.Flags & ActivityFlags.ClearTop) != 0;
            if (clearTop && Activities.Any(a => a.GetType() == type))
            {
                while (Current != null && Current.GetType() != type)
                    Current.Finish();
                var existing = Current;
                existing.Intent = intent;
                existing.NewIntent(intent);
                return;
            }
            previous?.Pause();
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            lock (stack) stack.Add(activity);
            activity.Create(null);
            if (previous != null)
            {
                previous.Stop();
                if (previous.NoHistory) previous.Finish();
            }
        }

        internal static void Finished(Activity activity)
        {
            bool wasTop;
            lock (stack)
            {
                if (!stack.Contains(activity)) return;
                wasTop = stack.Last() == activity;
                stack.Remove(activity);
            }
            if (wasTop)
            {
                activity.Pause();
                Current?.Restart();
                activity.Stop();
            }
            activity.Destroy();
        }

        internal static void Replace(Activity old, Activity fresh)
        {
            lock (stack)
            {
                var i = stack.IndexOf(old);
                if (i >= 0) stack[i] = fresh;
            }
        }
    }
}
