using System.Collections.Generic;
using System.Linq;
using Dralenix.App.ViewModels.Account;
using Dralenix.App.ViewModels.Travel;
using Newtonsoft.Json;

namespace Dralenix.App.Utils
{
    /// <summary>
    /// The services and stops the user saved, each with the region it was saved in, kept as JSON in
    /// the app settings. The lists are read afresh on every access, so callers change a copy and
    /// assign it back.
    /// </summary>
    public static class Favourites
    {
        public static List<BusServiceModel> BusServices
        {
            get => Load<BusServiceModel>(nameof(BusServices));
            set => Save(nameof(BusServices), value);
        }

        public static List<BusStopModel> BusStops
        {
            get => Load<BusStopModel>(nameof(BusStops));
            set => Save(nameof(BusStops), value);
        }

        /// <summary>
        /// A null region only matches services saved with no region.
        /// </summary>
        public static bool IsBusServiceSaved(string lineName, int? regionId) => BusServices.Any(x => x.Service == lineName && x.RegionId == regionId);

        public static bool IsBusStopSaved(string atcocode, int? regionId) => BusStops.Any(x => x.Atcocode == atcocode && x.RegionId == regionId);

        private static List<T> Load<T>(string key)
        {
            var json = SettingsService.AppSettings.GetValueOrDefault(key, null);
            return string.IsNullOrEmpty(json) ? new List<T>() : JsonConvert.DeserializeObject<List<T>>(json, SettingsService.JsonDefaultSettings);
        }

        private static void Save<T>(string key, List<T> value)
        {
            SettingsService.AppSettings.AddOrUpdateValue(key, JsonConvert.SerializeObject(value, Formatting.None, SettingsService.JsonDefaultSettings));
        }
    }
}
