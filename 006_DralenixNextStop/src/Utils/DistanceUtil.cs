/*
 * Computes the great-circle distance in metres between coordinate pairs; the string overloads
 * parse their arguments with double.Parse under the current culture, throwing FormatException on
 * unparsable text, and pass them to the double version.
 */
using System;

namespace Dralenix.NextStop.Utils
{
    public class DistanceUtil
    {
        public static double calculateDistanceDemo(string lat1, string lng1, string lat2, string lng2)
        {
            return calculateDistance(double.Parse(lat1), double.Parse(lng1), double.Parse(lat2), double.Parse(lng2));
        }

        public static double calculateDistance(string lat1, string lng1, string lat2, string lng2)
        {
            return calculateDistance(double.Parse(lat1), double.Parse(lng1), double.Parse(lat2), double.Parse(lng2));
        }
        public static double calculateDistance(double lat1, double lng1, string lat2, string lng2)
        {
            return calculateDistance(lat1, lng1, double.Parse(lat2), double.Parse(lng2));
        }

        public static double calculateDistance(double lat1, double lng1, double lat2, double lng2)
        {
            double radLat1 = Math.PI * lat1 / 180;
            double radLat2 = Math.PI * lat2 / 180;
            double theta = lng1 - lng2;
            double radTheta = Math.PI * theta / 180;

            // Spherical law of cosines: the central angle in degrees times 60 nautical miles,
            // times 1.1515 to statute miles, 1.609344 to km and 1000 to metres. Math.Min stops
            // rounding from pushing the Acos argument above 1, which would give NaN for identical
            // points. Example: 0.001 degrees of latitude comes to about 111 m.
            double dist = (Math.Acos(Math.Min(1.0, Math.Sin(radLat1) * Math.Sin(radLat2) + Math.Cos(radLat1) * Math.Cos(radLat2) * Math.Cos(radTheta))) * 180 / Math.PI) * 60 * 1.1515 * 1.609344 * 1000;
            return dist;
        }
    }
}
