using System;
using Dralenix.App.Services.Helpers;

namespace Dralenix.App.Services.Utils
{
    /// <summary>
    /// A departure time as a board shows it: exactly one of the three is set.
    /// </summary>
    public class TimeResult
    {
        public bool Due { get; set; }
        public string Time { get; set; }
        public string Minutes { get; set; }
    }

    public static class DateTimeUtil
    {
        /// <summary>
        /// How long ago a local time was, as a feed shows it: "Just now" under a minute, then
        /// minutes, hours and days ago, and the date itself once it is a week old. For example,
        /// 90 minutes ago gives "1 hour ago".
        /// </summary>
        public static string Moment(DateTime date)
        {
            var ago = DateTime.Now - date;
            if (ago.TotalMinutes < 1)
                return "Just now";
            if (ago.TotalHours < 1)
                return Ago((int)ago.TotalMinutes, "minute");
            if (ago.TotalDays < 1)
                return Ago((int)ago.TotalHours, "hour");
            if (ago.TotalDays < 7)
                return Ago((int)ago.TotalDays, "day");
            return date.ToString("dd MMM yyyy");
        }

        static string Ago(int count, string unit) => $"{count} {StringHelper.ToPlural(unit, count)} ago";

        /// <summary>
        /// Due when the bus leaves in under a minute (or has left), the whole minutes to go when
        /// it leaves within the hour, and otherwise the clock time, "HH:mm".
        /// </summary>
        public static TimeResult DepartureTime(DateTime departure)
        {
            var minutes = (int)(departure - DateTime.Now).TotalMinutes;
            if (minutes < 1)
                return new TimeResult { Due = true };
            if (minutes < 60)
                return new TimeResult { Minutes = minutes.ToString() };
            return new TimeResult { Time = departure.ToString("HH:mm") };
        }
    }
}
