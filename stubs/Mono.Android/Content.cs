// Stand-in of Android.Content, Android.Content.PM, Android.Content.Res and Android.OS (Mono.Android):
// contexts, intents and their extras, bundles, the app's resources read from its Resource class and its
// Resources folder.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.OS;
using Android.Util;
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string WindowService = "window";
        public const string InputMethodService = "input_method";
        public const string ConnectivityService = "connectivity";
        public const string NotificationService = "notification";
        public const string LocationService = "location";
        public const string LayoutInflaterService = "layout_inflater";

        public virtual Resources Resources => Resources.ForApp;
        public virtual Context ApplicationContext => Application.Context;
        /// <summary>
        /// Gives a fixed package name, whereas Android reports the package name declared by the
        /// installed app.
        /// </summary>
        public virtual string PackageName => "com.dralenix.app";

        public virtual Java.Lang.Object GetSystemService(string name) => SystemServices.Get(this, name);

        public virtual void StartActivity(Intent intent) => AndroidDevice.StartActivity(intent);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public virtual ComponentName StartService(Intent service) => ServiceHost.Start(this, service);
        /// <summary>
        /// The flags are ignored, so the service is created even without AutoCreate; on Android, a
        /// bind without that flag does not create a service that is not already running.
        /// </summary>
        public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags) => ServiceHost.Bind(this, service, conn);

        public Permission CheckSelfPermission(string permission) =>
            AndroidDevice.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;

        public string GetString(int resId) => Resources.GetString(resId);
    }

    public class ContextWrapper : Context { }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type type) { ClassName = type.FullName; }
        public string ClassName { get; }
    }

    public interface IServiceConnection : Runtime.IJavaObject
    {
        void OnServiceConnected(ComponentName name, OS.IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    [Flags]
    public enum Bind { None = 0, AutoCreate = 1 }

    [Flags]
    public enum ActivityFlags { ClearTop = 0x04000000, NewTask = 0x10000000, SingleTop = 0x20000000, NoHistory = 0x40000000, ClearTask = 0x00008000 }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public interface IDialogInterface : Runtime.IJavaObject
    {
        void Dismiss();
        void Cancel();
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionSend = "android.intent.action.SEND";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string ExtraEmail = "android.intent.extra.EMAIL";

        readonly Bundle extras = new Bundle();

        public Intent() { }
        public Intent(Context packageContext, Type type) { ComponentType = type; }
        public Intent(string action) { Action = action; }
        public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }

        /// <summary>The class the intent names (explicit intent), or null.</summary>
        public Type ComponentType { get; set; }
        public string Action { get; set; }
        public Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public List<string> Categories { get; } = new List<string>();
        public Bundle Extras => extras.Size() == 0 ? null : extras;

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent SetType(string type) { Type = type; return this; }

        public Intent PutExtra(string name, string value) { extras.Put(name, value); return this; }
        public Intent PutExtra(string name, string[] value) { extras.Put(name, value); return this; }
        public Intent PutExtra(string name, int value) { extras.Put(name, value); return this; }

        public string GetStringExtra(string name) => extras.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => extras.Get(name) is int i ? i : defaultValue;

        internal Intent Target { get; set; }

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add("act=" + Action);
            if (Data != null) parts.Add("dat=" + Data);
            if (Type != null) parts.Add("typ=" + Type);
            if (ComponentType != null) parts.Add("cmp=" + ComponentType.Name);
            foreach (var key in extras.KeySet())
            {
                var value = extras.Get(key);
                parts.Add(key + "=" + (value is string[] a ? string.Join(",", a) : Convert.ToString(value)));
            }
            if (Target != null) parts.Add("target={" + Target + "}");
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }

    static class SystemServices
    {
        static readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>();

        public static Java.Lang.Object Get(Context context, string name)
        {
            lock (services)
            {
                if (services.TryGetValue(name, out var service)) return service;
                switch (name)
                {
                    case Context.ConnectivityService: service = new Net.ConnectivityManager(); break;
                    case Context.InputMethodService: service = new Views.InputMethods.InputMethodManager(); break;
                    case Context.WindowService: service = new Views.WindowManager(); break;
                    case Context.NotificationService: service = new NotificationManager(); break;
                    case Context.LocationService: service = new Locations.LocationManager(); break;
                    case Context.LayoutInflaterService: return Views.LayoutInflater.From(context);
                    default: return null;
                }
                services[name] = service;
                return service;
            }
        }
    }

    /// <summary>Services of the app started or bound on the stand-in: one instance of each class.</summary>
    static class ServiceHost
    {
        static readonly Dictionary<Type, Service> running = new Dictionary<Type, Service>();

        static Service Ensure(Intent intent)
        {
            var type = intent.ComponentType;
            lock (running)
            {
                if (!running.TryGetValue(type, out var service))
                {
                    service = (Service)Activator.CreateInstance(type);
                    running[type] = service;
                    service.OnCreate();
                }
                return service;
            }
        }

        public static ComponentName Start(Context context, Intent intent)
        {
            // Each start passes startId 1 and no flags, whereas Android gives each start request
            // of a running service a new, increasing startId.
            AndroidDevice.Post(() => Ensure(intent).OnStartCommand(intent, StartCommandFlags.None, 1));
            return new ComponentName(context, intent.ComponentType);
        }

        public static bool Bind(Context context, Intent intent, IServiceConnection conn)
        {
            if (intent.ComponentType == null || !typeof(Service).IsAssignableFrom(intent.ComponentType)) return false;
            AndroidDevice.Post(() =>
            {
                var binder = Ensure(intent).OnBind(intent);
                conn.OnServiceConnected(new ComponentName(context, intent.ComponentType), binder);
            });
            return true;
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, Sensor = 4 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, KeyboardHidden = 0x20, ScreenSize = 0x400, Keyboard = 0x10, UiMode = 0x200, SmallestScreenSize = 0x800, Locale = 0x4 }

}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources ForApp = new Resources();

        /// <summary>
        /// The metrics are fixed values, whereas Android's DisplayMetrics describe the real screen
        /// and change with its configuration.
        /// </summary>
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics { Density = 2f, WidthPixels = 1080, HeightPixels = 1920, DensityDpi = 320 };

        public Graphics.Color GetColor(int id)
        {
            var name = ResourceTable.Name("Color", id);
            if (name != null && ResourceTable.Colors.TryGetValue(name, out var value))
                return Graphics.Color.ParseColor(value);
            throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
        }

        public string GetString(int id)
        {
            var name = ResourceTable.Name("String", id);
            if (name != null && ResourceTable.Strings.TryGetValue(name, out var value)) return value;
            throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
        }

        /// <summary>
        /// The drawable of a resource id: a colour's ColorDrawable, drawable/NAME.xml read as a GradientDrawable
        /// (shape) or a LayerDrawable (layer-list, its items by id), else an image (ResourceDrawable).
        /// </summary>
        public Graphics.Drawables.Drawable GetDrawable(int id)
        {
            var color = ResourceTable.Name("Color", id);
            if (color != null && ResourceTable.Colors.ContainsKey(color))
                return new Graphics.Drawables.ColorDrawable(GetColor(id));
            var name = ResourceTable.Name("Drawable", id);
            var file = name == null ? null : ResourceTable.File("drawable", name);
            // Only shape and layer-list XML is inflated here; any other drawable XML, such as a
            // selector, falls back to a ResourceDrawable, whereas Android inflates every drawable
            // type it supports.
            return file == null ? new Graphics.Drawables.ResourceDrawable(id) : Drawable(System.Xml.Linq.XDocument.Load(file).Root) ?? new Graphics.Drawables.ResourceDrawable(id);
        }

        static Graphics.Drawables.Drawable Drawable(System.Xml.Linq.XElement e)
        {
            System.Xml.Linq.XNamespace android = "http://schemas.android.com/apk/res/android";
            int Color(System.Xml.Linq.XElement c) => c == null ? 0 : Graphics.Color.ParseColor(
                ((string)c.Attribute(android + "color")).StartsWith("@") ? ResourceTable.Colors[((string)c.Attribute(android + "color")).Split('/')[1]] : (string)c.Attribute(android + "color"));
            if (e.Name.LocalName == "shape")
            {
                var shape = new Graphics.Drawables.GradientDrawable();
                shape.SetColor(Color(e.Element("solid")));
                var stroke = e.Element("stroke");
                if (stroke != null)
                    shape.SetStroke(global::Android.Views.LayoutLoader.Size((string)stroke.Attribute(android + "width")), Color(stroke));
                var radius = (string)e.Element("corners")?.Attribute(android + "radius");
                if (radius != null)
                    shape.SetCornerRadius(global::Android.Views.LayoutLoader.Size(radius));
                return shape;
            }
            if (e.Name.LocalName != "layer-list")
                return null;
            var items = e.Elements("item").ToList();
            var layers = new Graphics.Drawables.LayerDrawable(items.Select(i => Drawable(i.Elements().First())).ToArray());
            for (int i = 0; i < items.Count; i++)
            {
                var itemId = (string)items[i].Attribute(android + "id");
                if (itemId != null)
                    layers.SetId(i, ResourceTable.Value("Id", itemId.Split('/')[1]));
            }
            return layers;
        }

        /// <summary>The id of a resource by its name ("android:id/x" for the framework's, "type/name" or name and type for the app's).</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var package = defPackage;
            var i = name.IndexOf(':');
            if (i >= 0) { package = name.Substring(0, i); name = name.Substring(i + 1); }
            var slash = name.IndexOf('/');
            if (slash >= 0) { defType = name.Substring(0, slash); name = name.Substring(slash + 1); }
            // Framework names get ids from their position in a short list rather than Android's
            // own values, and any other framework name gives 0. The defType is ignored for the
            // android package, as is defPackage for the app's resources.
            if (package == "android") return FrameworkIds.Get(name);
            if (defType == null) return 0;
            return ResourceTable.Value(char.ToUpperInvariant(defType[0]) + defType.Substring(1), name);
        }

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message) { }
        }
    }

    /// <summary>Ids of the framework's own views that the stand-in widgets carry (android:id/NAME).</summary>
    static class FrameworkIds
    {
        static readonly string[] names = { "content", "search_mag_icon", "search_src_text", "search_plate", "search_close_btn", "text1", "button1", "button2", "button3", "message" };
        public static int Get(string name) { var i = Array.IndexOf(names, name); return i < 0 ? 0 : 0x01020000 + i; }
    }

    /// <summary>
    /// The app's resources: the constants of its Resource class (found by reflection in the app's assembly) and the
    /// files of its Resources folder next to that assembly (layout/NAME.xml, values/colors.xml, values/strings.xml).
    /// </summary>
    public static class ResourceTable
    {
        static readonly Dictionary<(Assembly, string), Dictionary<int, string>> names = new Dictionary<(Assembly, string), Dictionary<int, string>>();
        static Dictionary<string, string> colors, strings;

        static Assembly App => AndroidDevice.AppAssembly ?? Assembly.GetEntryAssembly();

        static Type ResourceType(Assembly assembly)
        {
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            return types.FirstOrDefault(t => t.Name == "Resource" && !t.IsNested && t.GetNestedType("Layout") != null)
                ?? types.FirstOrDefault(t => t.Name == "Resource" && !t.IsNested);
        }

        static Dictionary<int, string> Table(Assembly assembly, string kind)
        {
            lock (names)
            {
                if (names.TryGetValue((assembly, kind), out var table)) return table;
                table = new Dictionary<int, string>();
                var nested = assembly == null ? null : ResourceType(assembly)?.GetNestedType(kind);
                if (nested != null)
                    foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    {
                        var value = (int)f.GetValue(null);
                        if (!table.ContainsKey(value)) table[value] = f.Name;
                    }
                names[(assembly, kind)] = table;
                return table;
            }
        }

        /// <summary>
        /// The assemblies searched for a resource: the one named, else the app's and then the libraries it
        /// loaded (an app's resources include its libraries').
        /// </summary>
        static IEnumerable<Assembly> Search(Assembly assembly)
        {
            if (assembly != null) { yield return assembly; yield break; }
            if (App != null) yield return App;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                if (a != App && !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == "Mono.Android"))
                    yield return a;
        }

        /// <summary>The name of the constant of Resource.KIND whose value is id, or null.</summary>
        public static string Name(string kind, int id, Assembly assembly = null)
        {
            foreach (var a in Search(assembly))
                if (Table(a, kind).TryGetValue(id, out var name)) return name;
            return null;
        }

        /// <summary>The value of Resource.KIND.NAME, or 0.</summary>
        public static int Value(string kind, string name, Assembly assembly = null)
        {
            foreach (var a in Search(assembly))
            {
                var value = Table(a, kind).FirstOrDefault(p => p.Value == name).Key;
                if (value != 0) return value;
            }
            return 0;
        }

        /// <summary>The app's Resources folder (next to its assembly).</summary>
        public static string Folder(Assembly assembly = null)
        {
            if (AndroidDevice.ResourcesFolder != null) return AndroidDevice.ResourcesFolder;
            var location = (assembly ?? App)?.Location;
            var dir = string.IsNullOrEmpty(location) ? AppContext.BaseDirectory : System.IO.Path.GetDirectoryName(location);
            return System.IO.Path.Combine(dir, "Resources");
        }

        internal static string File(string folder, string name, Assembly assembly = null)
        {
            var dir = System.IO.Path.Combine(Folder(assembly), folder);
            var path = System.IO.Path.Combine(dir, name + ".xml");
            if (System.IO.File.Exists(path)) return path;
            path = System.IO.Path.Combine(dir, name.ToLowerInvariant() + ".xml");
            return System.IO.File.Exists(path) ? path : null;
        }

        internal static Dictionary<string, string> Colors => colors ?? (colors = Values("color"));
        internal static Dictionary<string, string> Strings => strings ?? (strings = Values("string"));

        static Dictionary<string, string> Values(string element)
        {
            var result = new Dictionary<string, string>();
            var dir = System.IO.Path.Combine(Folder(), "values");
            if (!System.IO.Directory.Exists(dir)) return result;
            foreach (var file in System.IO.Directory.GetFiles(dir, "*.xml"))
                foreach (var e in System.Xml.Linq.XDocument.Load(file).Descendants(element))
                    result[(string)e.Attribute("name")] = e.Value.Trim();
            // a value may name another one ("@color/x")
            foreach (var key in result.Keys.ToList())
                for (int i = 0; i < 5 && result[key].StartsWith("@"); i++)
                    result[key] = result.TryGetValue(result[key].Substring(result[key].IndexOf('/') + 1), out var v) ? v : result[key];
            return result;
        }

        /// <summary>Forgets what was read (a test that writes resources calls this).</summary>
        public static void Clear()
        {
            lock (names) names.Clear();
            colors = null;
            strings = null;
        }
    }
}

namespace Android.OS
{
    public interface IBinder : Runtime.IJavaObject { }

    public class Binder : Java.Lang.Object, IBinder { }

    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal void Put(string key, object value) { lock (values) values[key] = value; }
        public object Get(string key) { lock (values) return values.TryGetValue(key, out var v) ? v : null; }
        public bool ContainsKey(string key) { lock (values) return values.ContainsKey(key); }
        public ICollection<string> KeySet() { lock (values) return values.Keys.ToList(); }
        public int Size() { lock (values) return values.Count; }

        public void PutString(string key, string value) => Put(key, value);
        public string GetString(string key) => Get(key) as string;
        public string GetString(string key, string defaultValue) => Get(key) as string ?? defaultValue;
    }

    public enum BuildVersionCodes { Lollipop = 21, M = 23, N = 24, NMr1 = 25, O = 26, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33 }

    public static class Build
    {
        /// <summary>
        /// These are fixed strings, whereas Android reads the fingerprint, model and manufacturer
        /// from the device's build properties.
        /// </summary>
        public static string Fingerprint => "dralenix/standin/standin:13/STANDIN/1:user/release-keys";
        public static string Model => "Stand-in";
        public static string Manufacturer => "Dralenix";

        public static class VERSION
        {
            /// <summary>
            /// Always reports Tiramisu, whereas Android reports the API level of the device the app
            /// runs on.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    public class Handler : Java.Lang.Object
    {
        public Handler() { }
        /// <summary>
        /// Posts through AndroidDevice.Post whatever thread created the handler, whereas Android's
        /// parameterless Handler queues work on the Looper of the thread that created it.
        /// </summary>
        public bool Post(Action action) { AndroidDevice.Post(action); return true; }
        public bool PostDelayed(Action action, long delayMillis)
        {
            // The delay is a Task.Delay timer with the milliseconds cast to int, not Android's
            // uptime-based message queue.
            System.Threading.Tasks.Task.Delay((int)delayMillis).ContinueWith(_ => AndroidDevice.Post(action));
            return true;
        }
    }
}
