/*
 * Holds an API key header name and two key strings, one of them for kiosks.
 */
namespace Dralenix.App.Services.Constants
{
    public static class DraleNix
    {
        public const string HeaderName = "api-key";
        public const string APIKey = "YOUR_API_KEY";
        public const string APIKioskKey = "YOUR_KIOSK_API_KEY";
    }
}
