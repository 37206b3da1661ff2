/*
 * Exposes a fixed flag marking the app as running in production.
 */
namespace Dralenix.PassengerApp.Constants
{
    public static class AppSettings
    {
        public static bool IsProduction => true;
    }
}
