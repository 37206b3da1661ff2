/*
 * Small string helpers for pluralising, filtering characters and splitting on a separator, plus
 * two converters that turn latitude and longitude text into a map Position or a next-stop location
 * through LocationModel.
 */
using Dralenix.App.Location.Models;
using Xamarin.Forms.Maps;
using System;
using System.Linq;

namespace Dralenix.App.Extensions
{
    /// <summary>
    /// Adds extra methods to manipulate strings.
    /// Helps while working with translations
    /// </summary>
    public static class StringExtension
    {
        public static string ToPlural(this string source, int count)
        {
            // Only a count of exactly 1 keeps the word as it is; 0 or 2 turn "stop" into "stops".
            return count == 1 ? source : source + "s";
        }

        public static string ToNumbers(this string input)
        {
            // Keeps the digit characters in their order, so "a1-b2" becomes "12".
            return new string(input.Where(c => char.IsDigit(c)).ToArray());
        }

        public static string RemoveWhiteSpace(this string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            return new string(input.ToCharArray()
                .Where(c => !char.IsWhiteSpace(c))
                .ToArray());
        }

        public static string ToLastSegment(this string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            // Returns the text after the last slash: "a/b/c" gives "c", and a trailing slash gives
            // an empty string.
            return input.ToLast('/');
        }

        public static string ToLast(this string input, char splitBy)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            // Split on a non-empty string always returns at least one piece, so the whole input
            // comes back when splitBy does not occur.
            return input.Split(splitBy).LastOrDefault();
        }

        public static Position GetPosition(string lat, string lon)
        {
            var result = new LocationModel(lat, lon);

            // LocationModel parses both strings, and only its numeric results are copied into the
            // map Position.
            return new Position(result.Latitude, result.Longitude);
        }

        public static NextStop.Models.LocationModel GetNextStopLocation(string lat, string lon)
        {
            var result = new LocationModel(lat, lon);

            return new NextStop.Models.LocationModel
            {
                Lat = result.Latitude,
                Lon = result.Longitude
            };
        }
    }
}
