using System;
using System.Globalization;
using System.Threading.Tasks;
using Dralenix.App.Services.Base;
using Dralenix.App.Services.Models;
using Dralenix.App.Services.Models.Api.Response;
using Newtonsoft.Json;

namespace Dralenix.App.Services
{
    /// <summary>
    /// Client of the Google Maps Directions API with the company's key.
    /// </summary>
    public class GoogleService : BaseService
    {
        public const string DirectionsUrl = "https://maps.googleapis.com/maps/api/directions/json";

        readonly string key;

        /// <summary>
        /// Travel modes as the API names them.
        /// </summary>
        public enum TravelModes
        {
            driving,
            walking,
            bicycling,
            transit
        }

        public GoogleService(string key)
        {
            this.key = key;
        }

        /// <summary>
        /// Directions between two points; null when the API gives no usable answer.
        /// </summary>
        public async Task<GoogleMapDirection.Rootobject> Direction(LatitudeLongitude from, LatitudeLongitude to, TravelModes mode)
        {
            var url = string.Format(CultureInfo.InvariantCulture, "{0}?origin={1},{2}&destination={3},{4}&mode={5}&key={6}",
                DirectionsUrl, from.Latitude, from.Longitude, to.Latitude, to.Longitude, mode, Uri.EscapeDataString(key ?? ""));
            var response = await Get(url);
            if (!response.IsSuccessStatusCode)
                return null;
            try
            {
                var result = JsonConvert.DeserializeObject<GoogleMapDirection.Rootobject>(await response.Content.ReadAsStringAsync());
                return result != null && result.status == "OK" ? result : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
