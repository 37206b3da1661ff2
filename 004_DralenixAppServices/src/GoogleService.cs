using System;
<<<<<<< HEAD
using System.Threading.Tasks;
using Dralenix.App.Services.Models;
using Dralenix.App.Services.Models.Api.Response;
using Flurl;
using Flurl.Http;
=======
using System.Globalization;
using System.Threading.Tasks;
using Dralenix.App.Services.Base;
using Dralenix.App.Services.Models;
using Dralenix.App.Services.Models.Api.Response;
using Newtonsoft.Json;
>>>>>>> s9

namespace Dralenix.App.Services
{
    /// <summary>
<<<<<<< HEAD
    /// Client for Google's directions web service; HTTP failures are rethrown with the response
    /// body as the message.
    /// </summary>
    public class GoogleService
    {
        /// <summary>
        /// Google's travel modes, named as the mode query value.
        /// </summary>
        public enum TravelModes
        {
            walking
        }

        /// <summary>
        /// Address of Google's web services; a test sets it to its own server.
        /// </summary>
        public static string BaseUrl = "https://maps.googleapis.com";

        readonly string apiKey;

        public GoogleService(string apiKey)
        {
            this.apiKey = apiKey;
        }

        /// <summary>
        /// Directions from one position to another by the travel mode; null when Google finds no
        /// route.
        /// </summary>
        public async Task<GoogleMapDirection.Rootobject> Direction(LatitudeLongitude from, LatitudeLongitude to, TravelModes mode)
        {
            try
            {
                var result = await BaseUrl
                    .AppendPathSegment("maps/api/directions/json")
                    .SetQueryParam("origin", from.ToString())
                    .SetQueryParam("destination", to.ToString())
                    .SetQueryParam("mode", mode.ToString())
                    .SetQueryParam("key", apiKey)
                    .GetJsonAsync<GoogleMapDirection.Rootobject>();

                return result.status == "OK" ? result : null;
            }
            catch (FlurlHttpException ex)
            {
                throw new Exception(await ex.GetResponseStringAsync());
=======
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
>>>>>>> s9
            }
        }
    }
}
