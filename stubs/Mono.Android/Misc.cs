// Stand-in of the smaller Mono.Android namespaces the apps call: Android.Text (Html, input types, text events),
// Android.Util (Log, DisplayMetrics, Base64), Android.Net (Uri, connectivity of the stand-in device) and
// Android.Locations (the location manager on the stand-in device's position), plus the SDK namespaces the code
// imports (each with one of its types).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.OS;

namespace Android.Text
{
    public interface ISpanned : Java.Lang.ICharSequence { }
    public interface IEditable : Java.Lang.ICharSequence { }

    class Spanned : Java.Lang.String, ISpanned
    {
        public Spanned(string text) : base(text) { }
    }

    class Editable : Java.Lang.String, IEditable
    {
        public Editable(string text) : base(text) { }
    }

    public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63 }

    public static class Html
    {
        /// <summary>The text of the HTML as a TextView shows it: tags dropped, line and paragraph breaks kept, entities decoded.</summary>
        public static ISpanned FromHtml(string source) => FromHtml(source, FromHtmlOptions.ModeLegacy);

        /// <summary>
        /// The flags are ignored and a plain string with no spans is returned in this stub, unlike
        /// Android, whose Spanned keeps styles and links.
        /// </summary>
        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            var s = source ?? "";
            s = Regex.Replace(s, @"\s+", " ");
            s = Regex.Replace(s, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"</?(p|div|h\d|li|ul|ol)(\s[^>]*)?>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<[^>]+>", "");
            s = System.Net.WebUtility.HtmlDecode(s);
            s = Regex.Replace(s, @" *\n *", "\n");
            s = Regex.Replace(s, @"\n{3,}", "\n\n");
            return new Spanned(s.Trim());
        }
    }

    [Flags]
    public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4,
        TextVariationEmailAddress = 0x20, TextVariationPassword = 0x80, TextVariationVisiblePassword = 0x90,
        TextFlagNoSuggestions = 0x80000, TextFlagCapWords = 0x2000, TextFlagCapSentences = 0x4000, NumberVariationPassword = 0x10
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(Java.Lang.ICharSequence text, int start, int before, int after) { Text = text.ToString(); Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }

}

namespace Android.Text.Method
{
    public interface IMovementMethod : Runtime.IJavaObject { }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        static readonly LinkMovementMethod instance = new LinkMovementMethod();
        public static IMovementMethod Instance => instance;
    }
}

namespace Android.Util
{
    public interface IAttributeSet : Runtime.IJavaObject { }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3 }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip: return value * metrics.Density;
                case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
                // Pt falls to the default here and is returned unchanged, unlike Android, which
                // converts points by xdpi / 72.
                default: return value;
            }
        }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
        /// <summary>
        /// ScaledDensity shares Density in this stub, so the user's font scale has no effect,
        /// unlike Android, where it is a separate value.
        /// </summary>
        public float ScaledDensity { get => Density; set => Density = value; }
        public int DensityDpi { get; set; }
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
    }

    public static class Log
    {
        /// <summary>
        /// Messages go to standard error in this stub rather than logcat, and 0 is returned instead
        /// of the number of bytes written.
        /// </summary>
        static int Write(string level, string tag, string msg) { Console.Error.WriteLine(level + "/" + tag + ": " + msg); return 0; }
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Debug(string tag, string format, params object[] args) => Write("D", tag, string.Format(format, args));
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Info(string tag, string format, params object[] args) => Write("I", tag, string.Format(format, args));
        public static int Error(string tag, string msg) => Write("E", tag, msg);
        public static int Error(string tag, string format, params object[] args) => Write("E", tag, string.Format(format, args));
    }

    [Flags] public enum Base64Flags { Default = 0, NoPadding = 1, NoWrap = 2, Crlf = 4, UrlSafe = 8 }

    public static class Base64
    {
        public static byte[] Decode(string str, Base64Flags flags)
        {
            var s = Regex.Replace(str ?? "", @"\s", "");
            if ((flags & Base64Flags.UrlSafe) != 0) s = s.Replace('-', '+').Replace('_', '/');
            s = s.TrimEnd('=');
            s = s.PadRight(s.Length + (4 - s.Length % 4) % 4, '=');
            return Convert.FromBase64String(s);
        }

    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string value;
        Uri(string value) { this.value = value; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public string Scheme { get { var i = value.IndexOf(':'); return i < 0 ? null : value.Substring(0, i); } }
        public override string ToString() => value;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => AndroidDevice.Online;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>The stand-in device's network, or null when it is offline.</summary>
        public NetworkInfo ActiveNetworkInfo => AndroidDevice.Online ? new NetworkInfo() : null;
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        /// <summary>
        /// Time starts at the current clock in this stub, unlike Android, where a new Location has
        /// time 0.
        /// </summary>
        public Location(string provider) { Provider = provider; Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        /// <summary>
        /// Accuracy defaults to 5 in this stub, unlike Android, where a new Location has no
        /// accuracy.
        /// </summary>
        public float Accuracy { get; set; } = 5;
        public float Bearing { get; set; }
        public long Time { get; set; }
    }

    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }
    public enum Accuracy { NoRequirement = 0, Fine = 1, Coarse = 2 }
    public enum Power { NoRequirement = 0, Low = 1, Medium = 2, High = 3 }

    public class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }
        public Power PowerRequirement { get; set; }
    }

    public interface ILocationListener : Runtime.IJavaObject
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, [Runtime.GeneratedEnum] Availability status, Bundle extras);
    }

    public class LocationChangedEventArgs : EventArgs
    {
        public LocationChangedEventArgs(Location location) { Location = location; }
        public Location Location { get; }
    }

    public class ProviderDisabledEventArgs : EventArgs
    {
        public ProviderDisabledEventArgs(string provider) { Provider = provider; }
        public string Provider { get; }
    }

    public class ProviderEnabledEventArgs : EventArgs
    {
        public ProviderEnabledEventArgs(string provider) { Provider = provider; }
        public string Provider { get; }
    }

    public class StatusChangedEventArgs : EventArgs
    {
        public StatusChangedEventArgs(string provider, Availability status, Bundle extras) { Provider = provider; Status = status; Extras = extras; }
        public string Provider { get; }
        public Availability Status { get; }
        public Bundle Extras { get; }
    }

    /// <summary>The location manager of the stand-in device: its listeners hear each move of the device.</summary>
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        readonly List<ILocationListener> listeners = new List<ILocationListener>();

        public LocationManager()
        {
            AndroidDevice.LocationChanged += location =>
            {
                foreach (var l in Listeners) l.OnLocationChanged(location);
            };
        }

        ILocationListener[] Listeners { get { lock (listeners) return listeners.ToArray(); } }

        public IList<string> AllProviders => new List<string> { GpsProvider, NetworkProvider };
        /// <summary>
        /// The criteria and enabledOnly are ignored and gps is always returned, unlike Android,
        /// which picks a provider that meets the criteria.
        /// </summary>
        public string GetBestProvider(Criteria criteria, bool enabledOnly) => GpsProvider;

        /// <summary>
        /// The provider, minTime and minDistance are ignored in this stub, so every device move
        /// reaches every listener, and the current position is posted at once, unlike Android,
        /// which filters updates by provider, time and distance.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            lock (listeners) if (!listeners.Contains(listener)) listeners.Add(listener);
            var current = AndroidDevice.Location;
            if (current != null) AndroidDevice.Post(() => listener.OnLocationChanged(current));
        }

        public void RemoveUpdates(ILocationListener listener) { lock (listeners) listeners.Remove(listener); }
    }
}

// SDK namespaces the code imports, each with one of its types.
namespace Android.Provider { public static class Settings { public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS"; } }
namespace Android.Telephony { public class TelephonyManager : Java.Lang.Object { } }
namespace Android.Database { public interface ICursor : IDisposable { } }
namespace Android.Speech { public static class RecognizerIntent { public const string ActionRecognizeSpeech = "android.speech.action.RECOGNIZE_SPEECH"; } }
namespace Android.Opengl { public class GLSurfaceView : Android.Views.View { public GLSurfaceView(Android.Content.Context context) : base(context) { } } }
namespace Android.Animation { public class ValueAnimator : Java.Lang.Object { } }
namespace Android.Views.Animations { public class Animation : Java.Lang.Object { } }
namespace Java.Util { public class Locale : Java.Lang.Object { public static Locale Default { get; } = new Locale(); } }
namespace Java.Security.Acl { public interface IAcl : Android.Runtime.IJavaObject { } }
