// Stand-in of Xamarin.Forms' Android platform start: Forms.Init sets Device.PlatformServices and
// Device.Info for the stand-in device, so the shared Forms code runs with no renderer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public enum AndroidTitleBarVisibility
    {
        Default,
        Never
    }

    public static class Forms
    {
        static readonly List<string> flags = new List<string>();

        public static bool IsInitialized { get; private set; }

        public static AndroidTitleBarVisibility TitleBarVisibility { get; private set; }

        public static void SetFlags(params string[] flagNames)
        {
            flags.AddRange(flagNames);
        }

        public static void SetTitleBarVisibility(AndroidTitleBarVisibility visibility)
        {
            TitleBarVisibility = visibility;
        }

        public static void Init(Context activity, Bundle bundle)
        {
            if (IsInitialized)
                return;
            // Android loads every assembly of the app; the registrations below look through them.
            if (activity != null)
                LoadReferences(activity.GetType().Assembly, new HashSet<string>());
            Device.PlatformServices = new StandInPlatformServices();
            Device.Info = new StandInDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(flags);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute), typeof(ExportCellAttribute), typeof(ExportImageSourceHandlerAttribute) });
            Alerts.Subscribe();
            IsInitialized = true;
        }

        static void LoadReferences(Assembly assembly, HashSet<string> seen)
        {
            foreach (var name in assembly.GetReferencedAssemblies())
            {
                if (!seen.Add(name.Name) || name.Name.StartsWith("System") || name.Name.StartsWith("Microsoft"))
                    continue;
                try { LoadReferences(Assembly.Load(name), seen); }
                catch (FileNotFoundException) { }
            }
        }

        class StandInDeviceInfo : DeviceInfo
        {
            /// <summary>
            /// Screen size and scale are fixed here; the Android DeviceInfo reads them from the
            /// activity's display metrics.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class StandInPlatformServices : IPlatformServices
        {
            static readonly HttpClient http = new HttpClient();

            public bool IsInvokeRequired => !AndroidDevice.IsUiThread;

            /// <summary>
            /// Always Light in this stub, whereas Android reports the theme from the device's night
            /// mode setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => AndroidDevice.Post(action);

            public Ticker CreateTicker() => new StandInTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) =>
                string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: case NamedSize.Caption: return 12;
                    case NamedSize.Medium: case NamedSize.Body: case NamedSize.Subtitle: return 16;
                    case NamedSize.Large: return 22;
                    case NamedSize.Title: return 24;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

            public IIsolatedStorageFile GetUserStoreForApplication() => new StandInImageCache();

            /// <summary>
            /// The address is only printed here; on Android, Forms opens it with a view intent for
            /// another app to handle.
            /// </summary>
            public void OpenUriAction(Uri uri) => Alerts.Out.WriteLine($"[opens {uri}]");

            // Timers are held until they end, or the collector could take one before it fires.
            static readonly HashSet<Timer> timers = new HashSet<Timer>();

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => AndroidDevice.Post(() =>
                {
                    if (callback())
                        timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else
                    {
                        lock (timers) timers.Remove(timer);
                        timer.Dispose();
                    }
                }), null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
                lock (timers) timers.Add(timer);
                timer.Change(interval, Timeout.InfiniteTimeSpan);
            }

            public void QuitApplication() => Alerts.Out.WriteLine("[the app quits]");

            /// <summary>
            /// Every native view measures at most 100 by 40 here, while Android measures the real
            /// native view.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
                new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 40)));
        }

        /// <summary>Animations end at once: there is no screen to draw their frames on.</summary>
        class StandInTicker : Ticker
        {
            public override bool SystemEnabled => false;

            protected override void EnableTimer() => AndroidDevice.Post(SendFinish);

            protected override void DisableTimer() { }
        }
    }
}
