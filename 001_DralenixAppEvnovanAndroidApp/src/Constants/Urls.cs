/*
 * Holds fixed app values: caps of ten for recent stops and recent routes, a base address, a
 * website address and two relative RSS feed paths.
 */
namespace Dralenix.App.Evnovan.AndroidApp.Constants
{
    public static class AppLimit
    {
        public const int RecentStops = 10;

        public const int RecentRoutes = 10;
    }

    public static class Urls
    {
        public const string BaseUrl = "https://transit.service.example";

        public const string WebsiteUrl = "http://www.operator.example";

        public const string GetServiceUpdates = "/commute/service-updates/rss/";

        public const string GetRoutes = "/commute/route-finder/rss/";
    }
}
