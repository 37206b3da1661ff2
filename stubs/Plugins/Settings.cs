// Stand-in of Plugin.Settings (Xam.Plugins.Settings, not served): CrossSettings.Current keeps typed
// values in the stand-in device's preferences file, preferences.json in StandInDevice.DataFolder.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings.Abstractions;
using Xamarin.Essentials;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        /// <summary>A null value removes the key.</summary>
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, bool value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new StandInSettings();
    }

    class StandInSettings : ISettings
    {
        static readonly object gate = new object();
        static string FilePath => Path.Combine(StandInDevice.DataFolder, "preferences.json");

        static Dictionary<string, JToken> Load() =>
            File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, JToken>()
                : new Dictionary<string, JToken>();

        /// <summary>
        /// Reads the whole file anew on each call, so a value written by Set is seen at once, where
        /// the real plugin reads the platform's preferences.
        /// </summary>
        static T Get<T>(string key, T defaultValue)
        {
            lock (gate)
                return Load().TryGetValue(key, out var value) ? value.ToObject<T>() : defaultValue;
        }

        static bool Set(string key, JToken value)
        {
            lock (gate)
            {
                var all = Load();
                if (value == null)
                    all.Remove(key);
                else
                    all[key] = value;
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(all));
            }
            return true;
        }

        public string GetValueOrDefault(string key, string defaultValue) => Get(key, defaultValue);
        public bool GetValueOrDefault(string key, bool defaultValue) => Get(key, defaultValue);
        public bool AddOrUpdateValue(string key, string value) => Set(key, value == null ? null : new JValue(value));
        public bool AddOrUpdateValue(string key, bool value) => Set(key, new JValue(value));
    }
}
