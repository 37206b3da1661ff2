/*
 * Gathers ten device and app values from the caller into one dictionary under fixed key names,
 * built once by the constructor.
 */
using System.Collections.Generic;

namespace Dralenix.App.Services
{
    /// <summary>
    /// Device and app facts sent with every request; each item goes out as a "BHA-" header.
    /// </summary>
    public class Analytics
    {
        /// <summary>
        /// Getter-only, so the dictionary is never replaced, though holders of it can still change
        /// its entries.
        /// </summary>
        public Dictionary<string, string> Items { get; }

        public Analytics(string platform, string osVersion, string manufacturer, string model, string appName,
            string package, string appVersion, string build, string culture, string installId)
        {
            // Values are stored as given, so a null argument becomes a null entry rather than
            // being left out.
            Items = new Dictionary<string, string>
            {
                { "Platform", platform },
                { "OSVersion", osVersion },
                { "Manufacturer", manufacturer },
                { "Model", model },
                { "AppName", appName },
                { "Package", package },
                { "AppVersion", appVersion },
                { "Build", build },
                { "Culture", culture },
                { "InstallId", installId }
            };
        }
    }
}
