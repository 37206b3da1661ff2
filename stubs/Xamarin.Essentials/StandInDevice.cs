// Stand-in of the device that Xamarin.Essentials reads: its app data folder and its position.
// Not part of the real library; the host and the tests set the device's state here.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class StandInDevice
    {
        /// <summary>The app's data folder: DRALENIX_DATA_DIR, else the Personal folder, as on Android.</summary>
        public static string DataFolder
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("DRALENIX_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>The device's position: DRALENIX_DEVICE_LOCATION ("lat,lon") until one is set.</summary>
        public static Location Location { get; private set; } = FromEnvironment();

        public static event EventHandler<Location> LocationChanged;

        /// <summary>Moves the device; listeners of its position are told.</summary>
        public static void SetLocation(double latitude, double longitude)
        {
            Location = new Location(latitude, longitude) { Timestamp = DateTimeOffset.UtcNow };
            LocationChanged?.Invoke(null, Location);
        }

        static Location FromEnvironment()
        {
            var value = Environment.GetEnvironmentVariable("DRALENIX_DEVICE_LOCATION");
            var parts = value?.Split(',');
            if (parts == null || parts.Length != 2) return null;
            return new Location(double.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture),
                double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
