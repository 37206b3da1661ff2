// Stand-in of Xamarin.Essentials (the served net10.0 build only throws): the members the apps
// call, answered by the stand-in device (StandInDevice).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;
        DevicePlatform(string name) => this.name = name;
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public bool Equals(DevicePlatform other) => name == other.name;
        public override bool Equals(object obj) => obj is DevicePlatform p && Equals(p);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public override string ToString() => name;
        public static bool operator ==(DevicePlatform a, DevicePlatform b) => a.Equals(b);
        public static bool operator !=(DevicePlatform a, DevicePlatform b) => !a.Equals(b);
    }

    public static partial class DeviceInfo
    {
        /// <summary>
        /// Always Android here, where the real member reports the platform the app runs on.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    /// <summary>Kept in a file in the app's data folder; not encrypted on the stand-in device.</summary>
    public static class SecureStorage
    {
        static readonly object gate = new object();
        static string FilePath => Path.Combine(StandInDevice.DataFolder, "securestorage.json");

        static Dictionary<string, string> Load() =>
            File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();

        public static Task SetAsync(string key, string value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            lock (gate)
            {
                var all = Load();
                all[key] = value;
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(all));
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (gate)
            {
                var all = Load();
                var removed = all.Remove(key);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(all));
                return removed;
            }
        }
    }

    public partial class Location
    {
        public Location() { }
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }
}
