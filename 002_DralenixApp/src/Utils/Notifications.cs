using System.Collections.Generic;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

namespace Dralenix.App.Utils
{
    /// <summary>
    /// Alert settings kept in app settings; both default to off until set.
    /// </summary>
    public static class Notifications
    {
        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="T:Dralenix.App.Utils.Notifications"/> audio alert enabled.
        /// </summary>
        /// <value><c>true</c> if audio alert enabled; otherwise, <c>false</c>.</value>
        public static bool AudioAnnouncementEnabled
        {
            get => notification_audio_alert; 
            set => notification_audio_alert = value; 
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="T:Dralenix.App.Utils.Notifications"/> next stop alert enabled.
        /// </summary>
        /// <value><c>true</c> if next stop alert enabled; otherwise, <c>false</c>.</value>
        public static bool NextStopAlertEnabled
        {
            // Reports false while geolocation is off or unavailable, even if the user turned the
            // alert on, so the stored choice is kept but not applied.
            get {

                IGeolocator locator = CrossGeolocator.Current;

                if (!locator.IsGeolocationEnabled || !locator.IsGeolocationAvailable)
                    return false;
                
                return notification_next_stop;
            }
            // The setter stores the choice as is, so the getter can return something other than
            // what was just set.
            set => notification_next_stop = value;
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="T:Dralenix.App.Utils.Notifications"/> audio alert enabled.
        /// </summary>
        /// <value><c>true</c> if audio alert enabled; otherwise, <c>false</c>.</value>
        static bool notification_audio_alert
        {
            // The key is the property name, so renaming this property resets the saved choice to
            // false.
            get => SettingsService.AppSettings.GetValueOrDefault(nameof(notification_audio_alert), false);
            set => SettingsService.AppSettings.AddOrUpdateValue(nameof(notification_audio_alert), value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="T:Dralenix.App.Utils.Notifications"/> next stop alert
        /// enabled.
        /// </summary>
        /// <value><c>true</c> if next stop alert enabled; otherwise, <c>false</c>.</value>
        static bool notification_next_stop
        {
            // The key is the property name, so renaming this property resets the saved choice to
            // false.
            get => SettingsService.AppSettings.GetValueOrDefault(nameof(notification_next_stop), false);
            set => SettingsService.AppSettings.AddOrUpdateValue(nameof(notification_next_stop), value);
        }
    }
}
