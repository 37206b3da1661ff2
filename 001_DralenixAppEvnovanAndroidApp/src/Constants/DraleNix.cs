/*
 * Holds app-wide settings as constants: a default map position, the company's identifiers and
 * name, and Google keys. GoogleTrackingId alone is a mutable static field rather than a const.
 */
namespace Dralenix.App.Evnovan.AndroidApp.Constants
{
    public static class DraleNix
    {
        public const double DefaultLatitude = 51.377736;
        public const double DefaultLongitude = -0.475099;

        public const string CompanyGuid = "YOUR_COMPANY_GUID";
        public const string CompanyNOC = "ABSU";

        public const string GoogleKey = "YOUR_GOOGLE_API_KEY";

        public const string CompanyName = "Evnovan";

        public static string GoogleTrackingId = "YOUR_GOOGLE_TRACKING_ID";
    }
}
