// Stand-in of Android.App (Mono.Android): activities and their lifecycle, the application, services, dialogs and
// pickers, fragments, notifications and pending intents, and the manifest attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Activity : ContextThemeWrapper
    {
        readonly FrameLayout content;
        LayoutInflater inflater;
        FragmentManager fragmentManager;
        readonly Dictionary<int, Dialog> managedDialogs = new Dictionary<int, Dialog>();

        public Activity()
        {
            Application.EnsureContext();
            content = new FrameLayout(this) { Id = Android.Content.Res.FrameworkIds.Get("content") };
            content.AttachedTo = this;
            Window = new Window(this, content);
        }

        public Intent Intent { get; set; }
        public Window Window { get; }
        public LayoutInflater LayoutInflater => inflater ?? (inflater = LayoutInflater.From(this));
        public FragmentManager FragmentManager => fragmentManager ?? (fragmentManager = new FragmentManager(this));
        public string Title { get; set; }
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed { get; private set; }
        /// <summary>Where the activity is in its lifecycle ("Created", "Resumed", "Paused", "Stopped", "Destroyed").</summary>
        public string LifecycleState { get; private set; } = "Initialized";
        public Application Application => (Application)Application.Context;
        public ActionBar ActionBar { get; } = new ActionBar();
        /// <summary>The content view (android:id/content) that holds what SetContentView set.</summary>
        public ViewGroup ContentView => content;

        internal bool NoHistory => Attribute?.NoHistory ?? false;
        ActivityAttribute Attribute => (ActivityAttribute)System.Attribute.GetCustomAttribute(GetType(), typeof(ActivityAttribute));

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual Dialog OnCreateDialog(int id) => null;
        public virtual void OnBackPressed() => Finish();
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Runtime.GeneratedEnum] Permission[] grantResults) { }

        internal void Create(Bundle savedInstanceState)
        {
            if (Attribute?.Label != null && Title == null) Title = Attribute.Label;
            OnCreate(savedInstanceState);
            LifecycleState = "Created";
            if (IsFinishing) return;
            OnStart();
            OnResume();
            LifecycleState = "Resumed";
        }

        internal void Pause() { if (LifecycleState == "Resumed") { OnPause(); LifecycleState = "Paused"; } }
        internal void Stop() { if (LifecycleState == "Paused") { OnStop(); LifecycleState = "Stopped"; } }

        internal void Restart()
        {
            if (LifecycleState == "Stopped") OnStart();
            if (LifecycleState != "Resumed") { OnResume(); LifecycleState = "Resumed"; }
        }

        internal void Destroy()
        {
            if (IsDestroyed) return;
            IsFinishing = true;
            Pause();
            Stop();
            foreach (var d in managedDialogs.Values) d.Dismiss();
            OnDestroy();
            IsDestroyed = true;
            LifecycleState = "Destroyed";
        }

        internal void NewIntent(Intent intent)
        {
            OnNewIntent(intent);
            Restart();
        }

        /// <summary>Closes the activity: it is taken off the stack (next on the UI thread) and the one below resumes.</summary>
        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            AndroidDevice.Post(() => AndroidDevice.Finished(this));
        }

        /// <summary>Destroys this instance and creates a new one with the same intent in its place.</summary>
        public virtual void Recreate()
        {
            // The new instance gets an empty Bundle here, and OnSaveInstanceState is never called.
            // Android instead saves the old instance's state and passes it to the new one's
            // OnCreate.
            AndroidDevice.Post(() =>
            {
                var fresh = (Activity)Activator.CreateInstance(GetType());
                fresh.Intent = Intent;
                Destroy();
                AndroidDevice.Replace(this, fresh);
                fresh.Create(new Bundle());
            });
        }

        public void RunOnUiThread(Action action)
        {
            if (AndroidDevice.IsUiThread) action();
            else AndroidDevice.Post(action);
        }

        /// <summary>
        /// This stub always returns true and turns on no window feature, unlike Android, which
        /// returns whether the feature is supported and applies it to the window.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures featureId) => true;
        /// <summary>
        /// The theme resource is ignored here, while Android applies that theme to the activity.
        /// </summary>
        public virtual void SetTheme(int resid) { }
        public void SetTitle(int titleId) { Title = Resources.GetString(titleId); }

        public virtual void SetContentView(int layoutResID)
        {
            content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, content, true);
        }

        public virtual void SetContentView(View view)
        {
            content.RemoveAllViews();
            content.AddView(view);
        }

        public View FindViewById(int id) => content.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => content.FindViewById<T>(id);

        public void ShowDialog(int id)
        {
            if (!managedDialogs.TryGetValue(id, out var dialog))
            {
                dialog = OnCreateDialog(id);
                if (dialog == null) return;
                managedDialogs[id] = dialog;
            }
            dialog.Show();
        }

        /// <summary>
        /// No permission dialog appears in this stub: the current grant state of each permission is
        /// posted straight to OnRequestPermissionsResult. On Android the user is asked first, and
        /// the callback arrives after they answer.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            AndroidDevice.Post(() => OnRequestPermissionsResult(requestCode, permissions,
                permissions.Select(p => CheckSelfPermission(p)).ToArray()));
        }

        public override string ToString() => GetType().Name;
    }

    public class ContextThemeWrapper : ContextWrapper { }

    public class ActionBar : Java.Lang.Object
    {
        public string Title { get; set; }
        /// <summary>
        /// Hide and Show change nothing in this stub; on Android they hide or show the activity's
        /// action bar.
        /// </summary>
        public void Hide() { }
        public void Show() { }

        public class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class Application : ContextWrapper
    {
        static Context context;

        /// <summary>The application context of the app that runs.</summary>
        public static Context Context => EnsureContext();

        internal static Context EnsureContext()
        {
            if (context == null) context = new Application();
            return context;
        }

        public virtual void OnCreate() { }
    }

    public class Service : ContextWrapper
    {
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, [Runtime.GeneratedEnum] StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public virtual IBinder OnBind(Intent intent) => null;
        public virtual void OnDestroy() { }
    }

    public enum StartCommandResult { NotSticky = 2, Sticky = 1, RedeliverIntent = 3 }
    [Flags] public enum StartCommandFlags { None = 0, Redelivery = 1, Retry = 2 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string[] DataHosts { get; set; }
        public string[] DataSchemes { get; set; }
        public string[] DataPathPrefixes { get; set; }
        public bool AutoVerify { get; set; }
    }

    // ---- dialogs ----

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        readonly FrameLayout root;

        public Dialog(Context context)
        {
            Context = context;
            root = new FrameLayout(context);
            root.AttachedTo = context as Activity;
        }

        public Context Context { get; }
        public bool IsShowing { get; private set; }
        public string Title { get; set; }
        public View ContentView => root.ChildCount > 0 ? root.GetChildAt(0) : null;

        public void SetTitle(string title) => Title = title;
        public void SetContentView(View view) { root.RemoveAllViews(); root.AddView(view); }
        public void SetContentView(int layoutResID) { root.RemoveAllViews(); LayoutInflater.From(Context).Inflate(layoutResID, root, true); }
        public View FindViewById(int id) => root.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => root.FindViewById<T>(id);

        public virtual void Show()
        {
            if (IsShowing) return;
            IsShowing = true;
            lock (AndroidDevice.Dialogs) AndroidDevice.Dialogs.Add(this);
        }

        public void Hide() => Close();

        public void Dismiss()
        {
            if (!Close()) return;
        }

        public void Cancel() => Dismiss();

        bool Close()
        {
            var was = IsShowing;
            IsShowing = false;
            lock (AndroidDevice.Dialogs) AndroidDevice.Dialogs.Remove(this);
            return was;
        }
    }

    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    public class AlertDialog : Dialog
    {
        internal readonly Dictionary<DialogButtonType, Button> buttons = new Dictionary<DialogButtonType, Button>();

        protected AlertDialog(Context context) : base(context) { }

        public string Message { get; set; }
        public void SetView(View view) => SetContentView(view);

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            var type = (DialogButtonType)whichButton;
            var button = new Button(Context) { Text = text };
            button.Click += (s, e) =>
            {
                handler?.Invoke(this, new DialogClickEventArgs(whichButton));
                Dismiss();
            };
            buttons[type] = button;
        }

        /// <summary>The dialog's button (DialogButtonType as int); tapping it runs its handler and closes the dialog.</summary>
        public Button GetButton(int whichButton) => buttons.TryGetValue((DialogButtonType)whichButton, out var b) ? b : null;

        /// <summary>The buttons shown, positive first.</summary>
        public IEnumerable<Button> Buttons => buttons.OrderBy(b => -(int)b.Key).Select(b => b.Value);

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;

            public Builder(Context context) { dialog = new AlertDialog(context); }

            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetView(View view) { dialog.SetView(view); return this; }
            public Builder SetView(int layoutResId) { dialog.SetContentView(layoutResId); return this; }
            /// <summary>
            /// The icon id is ignored, so the dialog shows no icon, unlike Android, which sets it
            /// on the dialog.
            /// </summary>
            public Builder SetIcon(int iconId) => this;
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton((int)DialogButtonType.Positive, text, handler); return this; }
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }

        /// <summary>
        /// The indeterminate flag is ignored, and no progress view is built; only the title and
        /// message are kept.
        /// </summary>
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            var dialog = new ProgressDialog(context) { Title = title, Message = message };
            dialog.Show();
            return dialog;
        }

        public static ProgressDialog Show(Context context, string title, string message) => Show(context, title, message, false);
    }

    public class DatePickerDialog : AlertDialog
    {
        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            DatePicker = new DatePicker(context);
            DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
            SetButton((int)DialogButtonType.Positive, "OK", (s, e) => callBack?.Invoke(this, new DateSetEventArgs(DatePicker.DateTime)));
            SetButton((int)DialogButtonType.Negative, "Cancel", null);
        }

        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int monthOfYear, int dayOfMonth)
            : this(context, (EventHandler<DateSetEventArgs>)null, year, monthOfYear, dayOfMonth)
        {
            SetButton((int)DialogButtonType.Positive, "OK", (s, e) =>
                listener?.OnDateSet(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth));
        }

        public DatePicker DatePicker { get; }
        public void UpdateDate(int year, int month, int dayOfMonth) => DatePicker.UpdateDate(year, month, dayOfMonth);

        public interface IOnDateSetListener : Runtime.IJavaObject
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DateTime date) { Date = date; }
            public DateTime Date { get; }
        }
    }

    public class TimePickerDialog : AlertDialog
    {
        /// <summary>
        /// This stub holds only the hour and minute, with no time picker view. The is24HourView
        /// argument is ignored, while Android shows a picker in that format.
        /// </summary>
        int hour, minute;

        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            hour = hourOfDay;
            this.minute = minute;
            SetButton((int)DialogButtonType.Positive, "OK", (s, e) => callBack?.Invoke(this, new TimeSetEventArgs(hour, this.minute)));
            SetButton((int)DialogButtonType.Negative, "Cancel", null);
        }

        public void UpdateTime(int hourOfDay, int minuteOfHour) { hour = hourOfDay; minute = minuteOfHour; }

        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }

    // ---- fragments ----

    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }
        public FragmentManager FragmentManager => Activity?.FragmentManager;
        public View View { get; internal set; }
        public int Id { get; internal set; }
        public string Tag { get; internal set; }
        public Bundle Arguments { get; set; }
        public Context Context => Activity;

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnResume() { }
        public virtual void OnPause() { }
    }

    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        /// <summary>
        /// Here the fragment is added, created and shown at once, inside the call. On Android, Show
        /// commits a fragment transaction that runs later on the main thread.
        /// </summary>
        public virtual void Show(FragmentManager manager, string tag)
        {
            Activity = manager.Activity;
            Tag = tag;
            manager.Add(0, tag, this);
            OnCreate(null);
            Dialog = OnCreateDialog(null);
            var view = OnCreateView(Activity.LayoutInflater, null, null);
            if (view != null) { View = view; Dialog.SetContentView(view); }
            Dialog.Show();
        }

        public void Dismiss() => Dialog?.Dismiss();
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly List<Fragment> fragments = new List<Fragment>();

        internal FragmentManager(Activity activity) { Activity = activity; }
        internal Activity Activity { get; }

        internal void Add(int id, string tag, Fragment fragment)
        {
            fragment.Activity = Activity;
            fragment.Id = id;
            fragment.Tag = tag;
            fragments.Add(fragment);
        }

        /// <summary>The fragments added, in order (the stand-in lets the host read them).</summary>
        public IReadOnlyList<Fragment> Fragments => fragments.ToList();

        public Fragment FindFragmentById(int id) => fragments.LastOrDefault(f => f.Id == id && id != 0);

        internal void Place(int containerViewId, Fragment fragment, string tag)
        {
            Add(containerViewId, tag, fragment);
            fragment.OnCreate(null);
            var container = Activity.FindViewById<ViewGroup>(containerViewId);
            var view = fragment.OnCreateView(Activity.LayoutInflater, container, null);
            fragment.View = view;
            if (view != null && container != null) { container.RemoveAllViews(); container.AddView(view); }
        }
    }

    // ---- notifications ----

    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
    }

    public class Notification : Java.Lang.Object
    {
        public string ChannelId { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public int SmallIcon { get; set; }
        public bool AutoCancel { get; set; }
        public PendingIntent ContentIntent { get; set; }
        public override string ToString() => Title + ": " + Text;
    }

    public class NotificationManager : Java.Lang.Object
    {
        public Dictionary<string, NotificationChannel> Channels { get; } = new Dictionary<string, NotificationChannel>();

        public void CreateNotificationChannel(NotificationChannel channel) => Channels[channel.Id] = channel;

        public void Notify(int id, Notification notification)
        {
            if (notification.ChannelId == null || !Channels.ContainsKey(notification.ChannelId))
            {
                Util.Log.Error("NotificationService", "No Channel found for notification " + id + " (channel " + notification.ChannelId + ")");
                return;
            }
            lock (AndroidDevice.Notifications) AndroidDevice.Notifications[id] = notification;
            Console.WriteLine("[device] notification: " + notification);
        }

        public void Cancel(int id) { lock (AndroidDevice.Notifications) AndroidDevice.Notifications.Remove(id); }
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000, UpdateCurrent = 0x08000000, Immutable = 0x04000000, CancelCurrent = 0x10000000 }

    public class PendingIntent : Java.Lang.Object
    {
        readonly Context context;

        PendingIntent(Context context, Intent intent) { this.context = context; Intent = intent; }

        /// <summary>The intent it will start (the stand-in lets the host read it).</summary>
        public Intent Intent { get; }

        /// <summary>
        /// The request code and flags are ignored, and each call returns a new PendingIntent.
        /// Android uses them to match an existing one, then update, cancel or reuse it.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, intent);

        /// <summary>Starts the intent, as a tap on the notification does.</summary>
        public void Send() => context.StartActivity(Intent);
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string Internet = "android.permission.INTERNET";
            public const string Camera = "android.permission.CAMERA";
        }
    }
}
