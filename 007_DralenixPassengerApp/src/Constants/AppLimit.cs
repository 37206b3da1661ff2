/*
 * Holds two integer constants, each ten, for recent stops and routes.
 */
namespace Dralenix.PassengerApp.Constants
{
    public static class AppLimit
    {
        public const int RecentStops = 10;
        public const int RecentRoutes = 10;
    }
}
