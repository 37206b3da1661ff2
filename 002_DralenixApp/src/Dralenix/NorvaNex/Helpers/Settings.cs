using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Dralenix.NorvaNex.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        private const string SettingsKey = "settings_key";
        private static readonly string SettingsDefault = string.Empty;

        private static ISettings AppSettings
        {
            get
            {
                // Looked up on every access and not cached, so reads and writes always go to the
                // current platform store.
                return CrossSettings.Current;
            }
        }

        /// <summary>
        /// General Settings
        /// </summary>
        public static string GeneralSettings
        {
            get
            {
                // Falls back to SettingsDefault when the key has never been stored, so a fresh
                // install reads that value and not null.
                return AppSettings.GetValueOrDefault(SettingsKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(SettingsKey, value);
            }
        }
    }
}
