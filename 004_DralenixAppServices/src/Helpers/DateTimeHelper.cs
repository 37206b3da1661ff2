/*
 * Display helpers: dates shown as day, short month and year, with "Not set" for null, and
 * durations given in seconds turned into whole minutes, truncated.
 */
using System;

namespace Dralenix.App.Services.Helpers
{
    public class DateTimeHelper
    {
        public static string DisplayDate(DateTime? dateTime)
        {
            if (!dateTime.HasValue)
            {
                return "Not set";
            }

            return dateTime.Value.ToString("dd MMM yyyy");
        }

        public static int Minutes(int duration, string unit)
        {
            return unit.ToLowerInvariant() == "second" ? (duration / 60) : duration;
        }
    }
}
