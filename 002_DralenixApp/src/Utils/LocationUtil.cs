/*
 * Keeps the last known location in app settings as a JSON string. The public property serialises a
 * LocationModel on set and deserialises it on get, and a private string property does the settings
 * read and write.
 */
using Dralenix.App.Location.Models;
using Newtonsoft.Json;

namespace Dralenix.App.Utils
{
    /// <summary>
    /// Location util.
    /// </summary>
    public static class LocationUtil
    {
        /// <summary>
        /// Gets or sets the last location.
        /// </summary>
        /// <value>The last location.</value>
        public static LocationModel LastLocation
        {
            get
            {
                var value = lastLocation;
                // Null or empty stored text means nothing has been saved yet, so null is returned
                // without parsing.
                if (string.IsNullOrEmpty(value))
                {
                    return null;
                }
                // Each read parses the text again, so changes to the returned object are not saved
                // until it is assigned back.
                return JsonConvert.DeserializeObject<LocationModel>(value);
            }
            set
            {
                if (value != null)
                {
                    lastLocation = JsonConvert.SerializeObject(value,
                                                               Formatting.None,
                                                               SettingsService.JsonDefaultSettings);
                }
                else
                {
                    lastLocation = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the last location.
        /// </summary>
        /// <value>The last location.</value>
        static string lastLocation
        {
            get => SettingsService.AppSettings.GetValueOrDefault(nameof(lastLocation), null);
            set => SettingsService.AppSettings.AddOrUpdateValue(nameof(lastLocation), value);
        }

    }
}
