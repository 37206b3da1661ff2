// Stand-in of RiseToolkit.GoogleServices.GoogleService (RiseToolkit, not served): the client of
// Google's directions and place autocomplete web services, as the passenger app calls it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using RiseToolkit.GoogleServices.Entities;

namespace RiseToolkit.GoogleServices
{
    public class GoogleService
    {
        static readonly HttpClient Client = new HttpClient();

        /// <summary>Address of Google's web services; a test sets it to its own server.</summary>
        public static string BaseUrl { get; set; } = "https://maps.googleapis.com";

        readonly string apiKey;

        public GoogleService(string apiKey)
        {
            this.apiKey = apiKey;
        }

        /// <summary>
        /// Transit routes from origin to destination ("place_id:..." or "lat,lon"), leaving after
        /// (departArrival "departure_time") or arriving before ("arrival_time") the date and time.
        /// Routes run by other operators than the given ones are dropped, unless no route is left:
        /// then all are kept and IsUnfiltered is set.
        /// </summary>
        public async Task<DirectionsRequestRespModel> RequestDirections(string origin, string destination, DateTime date, TimeSpan time, List<string> operators, string departArrival, string transitPref)
        {
            long when = new DateTimeOffset(date.Date + time).ToUnixTimeSeconds();
            var result = await Get<DirectionsRequestRespModel>("/maps/api/directions/json", new Dictionary<string, string>
            {
                ["origin"] = origin,
                ["destination"] = destination,
                ["mode"] = "transit",
                ["alternatives"] = "true",
                [string.IsNullOrEmpty(departArrival) ? "departure_time" : departArrival] = when.ToString(),
                ["transit_routing_preference"] = transitPref,
            });

            result.routes = result.routes ?? new List<Route>();
            foreach (var leg in result.routes.SelectMany(r => r.legs ?? new List<Leg>()))
            {
                if (leg.steps?.Count > 0)
                {
                    leg.steps[leg.steps.Count - 1].IsLast = true;
                }
            }

            if (operators?.Count > 0)
            {
                var kept = result.routes.Where(r => (r.legs ?? new List<Leg>())
                    .SelectMany(l => l.steps ?? new List<Step>())
                    .Where(s => s.transit_details?.line?.agency != null)
                    .All(s => operators.Any(o => string.Equals(o, s.transit_details.line.agency.name, StringComparison.OrdinalIgnoreCase))))
                    .ToList();

                if (kept.Count > 0)
                {
                    result.routes = kept;
                }
                else
                {
                    result.IsUnfiltered = result.routes.Count > 0;
                }
            }

            return result;
        }

        /// <summary>
        /// Places whose names match the typed text; bias is "lat,lon" to prefer places near it.
        /// The session token groups the requests of one search.
        /// </summary>
        public async Task<AutocompleteRequestRespModel> Autocomplete(string text, string token, string bias)
        {
            var query = new Dictionary<string, string>
            {
                ["input"] = text,
                ["sessiontoken"] = token,
            };

            if (!string.IsNullOrEmpty(bias))
            {
                query["locationbias"] = $"point:{bias}";
            }

            var result = await Get<AutocompleteRequestRespModel>("/maps/api/place/autocomplete/json", query);
            result.predictions = result.predictions ?? new List<Prediction>();
            return result;
        }

        async Task<T> Get<T>(string path, Dictionary<string, string> query)
        {
            query["key"] = apiKey;
            string url = BaseUrl.TrimEnd('/') + path + "?" + string.Join("&", query
                .Where(q => q.Value != null)
                .Select(q => $"{q.Key}={Uri.EscapeDataString(q.Value)}"));

            using (var response = await Client.GetAsync(url))
            {
                response.EnsureSuccessStatusCode();
                return JsonSerializer.Deserialize<T>(await response.Content.ReadAsStringAsync());
            }
        }
    }
}
