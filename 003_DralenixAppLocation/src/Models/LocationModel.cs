/*
 * Holds one latitude/longitude pair as doubles, built from doubles, decimals or text.
 */
using System.Globalization;

namespace Dralenix.App.Location.Models
{
    public class LocationModel
    {
        public LocationModel()
        {
        }

        public LocationModel(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public LocationModel(decimal latitude, decimal longitude)
        {
            // Both the decimal-to-text and text-to-double steps use the current culture, so the
            // round trip matches on any device.
            Latitude = double.Parse(latitude.ToString());
            Longitude = double.Parse(longitude.ToString());
        }

        public LocationModel(string latitude, string longitude)
        {
            // en-GB reads '.' as the decimal point whatever the device culture, and
            // NumberStyles.Any accepts grouping, so "1,234.5" parses as 1234.5.
            var ci = new CultureInfo("en-GB");
            Latitude = double.Parse(latitude, NumberStyles.Any, ci);
            Longitude = double.Parse(longitude, NumberStyles.Any, ci);
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
