using System;
using System.Threading.Tasks;
using Dralenix.App.Services.Models;
using Dralenix.App.Services.Models.Api.Response;
using Flurl;
using Flurl.Http;

namespace Dralenix.App.Services
{
    /// <summary>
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
            }
        }
    }
}
