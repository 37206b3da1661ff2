/*
 * Copies each analytics item onto a Flurl request as a header with the BHA- prefix, matching what
 * BaseService.WebClient adds; with no analytics or no items, the request is returned unchanged.
 */
namespace Dralenix.App.Services.Extensions
{
    using Flurl.Http;
    using Flurl.Http.Content;
    using Newtonsoft.Json;   

    public static class FlurlExtensions
    {
        public static IFlurlRequest AddBHAnalytics(this IFlurlRequest req, Analytics BHAnalytics)
        {
            if (BHAnalytics != null && BHAnalytics.Items != null)
            {
                foreach (var kvp in BHAnalytics.Items)
                {
                    req = req.WithHeader("BHA-" + kvp.Key, kvp.Value);
                }
            }

            return req;
        }
    }
}
