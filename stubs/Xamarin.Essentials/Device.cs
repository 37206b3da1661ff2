// Stand-in of more Xamarin.Essentials members the passenger app calls, on the stand-in device:
// app and device facts, the main thread, positions, the browser and launcher (printed), the
// clipboard, the media picker (the newest image of the device's Pictures folder), permissions
// (granted), and the home-screen app actions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static partial class DeviceInfo
    {
        /// <summary>
        /// Fixed values here, where the real members read them from the device.
        /// </summary>
        public static string VersionString => "13.0";
        public static Version Version => new Version(13, 0);
        public static string Manufacturer => "Stand-in";
        public static string Model => "Stand-in device";
    }

    public static class AppInfo
    {
        /// <summary>
        /// Fixed here, where Xamarin.Essentials reads these from the installed package.
        /// </summary>
        public static string Name => "Dralenix";
        public static string PackageName => "com.dralenix.passengerapp";
        public static string VersionString => "1.0";
        public static string BuildString => "1";
    }

    public class DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }
        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo(1080, 2340, 2.75);
    }

    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action) =>
            Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
    }

    public enum DistanceUnits { Kilometers, Miles }

    public partial class Location
    {
        /// <summary>Great-circle distance (haversine).</summary>
        public static double CalculateDistance(double latitudeStart, double longitudeStart, double latitudeEnd, double longitudeEnd, DistanceUnits units)
        {
            const double earthRadiusKm = 6371;
            double Rad(double d) => d * Math.PI / 180;
            var dLat = Rad(latitudeEnd - latitudeStart);
            var dLon = Rad(longitudeEnd - longitudeStart);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                    Math.Cos(Rad(latitudeStart)) * Math.Cos(Rad(latitudeEnd)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            var km = earthRadiusKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return units == DistanceUnits.Miles ? km * 0.621371 : km;
        }
    }

    public enum GeolocationAccuracy { Default, Lowest, Low, Medium, High, Best }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }
        public GeolocationAccuracy DesiredAccuracy { get; set; }
        public TimeSpan Timeout { get; set; }
    }

    /// <summary>Answers the stand-in device's position (null when it has none).</summary>
    public static class Geolocation
    {
        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(StandInDevice.Location);
        /// <summary>
        /// The request's accuracy and timeout are ignored and the answer is the same as
        /// GetLastKnownLocationAsync, where the real member asks the device for a fresh fix.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Task.FromResult(StandInDevice.Location);
    }

    public enum BrowserLaunchMode { SystemPreferred, External }

    public enum BrowserTitleMode { Default, Show, Hide }

    public class BrowserLaunchOptions
    {
        public BrowserLaunchMode LaunchMode { get; set; }
        public BrowserTitleMode TitleMode { get; set; }
        public Xamarin.Forms.Color PreferredToolbarColor { get; set; }
        public Xamarin.Forms.Color PreferredControlColor { get; set; }
    }

    /// <summary>Addresses opened on the stand-in device are printed.</summary>
    public static class Browser
    {
        public static Task<bool> OpenAsync(string uri) => OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        public static Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) => OpenAsync(uri.ToString(), options);
        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode) => OpenAsync(uri, new BrowserLaunchOptions { LaunchMode = launchMode });
        /// <summary>
        /// Prints the address, ignores the options and always answers true, where the real member
        /// opens a browser.
        /// </summary>
        public static Task<bool> OpenAsync(string uri, BrowserLaunchOptions options)
        {
            Console.WriteLine("[device] browser: " + uri);
            return Task.FromResult(true);
        }
    }

    public static class Launcher
    {
        /// <summary>
        /// Sends every address to Browser, where the real Launcher hands the address to whichever
        /// app handles it.
        /// </summary>
        public static Task OpenAsync(string uri) => Browser.OpenAsync(uri);
    }

    public static class Clipboard
    {
        static string text;

        public static event EventHandler<EventArgs> ClipboardContentChanged;

        public static Task<string> GetTextAsync() => Task.FromResult(text);

        public static Task SetTextAsync(string value)
        {
            text = value;
            ClipboardContentChanged?.Invoke(null, EventArgs.Empty);
            return Task.CompletedTask;
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException() { }
        public FeatureNotSupportedException(string message) : base(message) { }
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message) { }
    }

    public class FileResult
    {
        public FileResult(string fullPath) => FullPath = fullPath;
        public string FullPath { get; }
        public string FileName => Path.GetFileName(FullPath);
        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    /// <summary>The stand-in device's photos are the images in the Pictures folder of its data folder:
    /// picking gives the newest, and so does its camera; with none there the rider backed out (null).</summary>
    public static class MediaPicker
    {
        public static Task<FileResult> PickPhotoAsync() => Task.FromResult(Newest());
        public static Task<FileResult> CapturePhotoAsync() => Task.FromResult(Newest());

        static FileResult Newest()
        {
            var pictures = new DirectoryInfo(Path.Combine(StandInDevice.DataFolder, "Pictures"));
            var newest = pictures.Exists ? pictures.GetFiles().Where(f => new[] { ".jpg", ".jpeg", ".png" }.Contains(f.Extension.ToLowerInvariant()))
                .OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault() : null;
            return newest == null ? null : new FileResult(newest.FullName);
        }
    }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    /// <summary>The stand-in device grants what is asked.</summary>
    public static class Permissions
    {
        public abstract class BasePermission
        {
            /// <summary>
            /// Always Granted without asking, where Xamarin.Essentials asks the platform and the
            /// user.
            /// </summary>
            public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);
            public virtual Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
        }

        public class BasePlatformPermission : BasePermission
        {
            public virtual (string androidPermission, bool isRuntime)[] RequiredPermissions => new (string, bool)[0];
        }

        public class Camera : BasePlatformPermission { }
        public class Photos : BasePlatformPermission { }
        public class StorageRead : BasePlatformPermission { }
        public class StorageWrite : BasePlatformPermission { }
    }

    public class AppAction
    {
        public AppAction(string id, string title, string subtitle = null, string icon = null)
        {
            Id = id;
            Title = title;
            Subtitle = subtitle;
            Icon = icon;
        }
        public string Id { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string Icon { get; set; }
    }

    public class AppActionEventArgs : EventArgs
    {
        public AppActionEventArgs(AppAction appAction) => AppAction = appAction;
        public AppAction AppAction { get; }
    }

    /// <summary>The home-screen shortcuts the app set.</summary>
    public static class AppActions
    {
        public static IEnumerable<AppAction> Current { get; private set; } = new AppAction[0];

        public static event EventHandler<AppActionEventArgs> OnAppAction;

        /// <summary>
        /// Only keeps the actions and never raises OnAppAction, where the real member registers
        /// shortcuts with the home screen.
        /// </summary>
        public static Task SetAsync(params AppAction[] actions)
        {
            Current = actions;
            return Task.CompletedTask;
        }
    }
}
