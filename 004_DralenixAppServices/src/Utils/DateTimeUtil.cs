using System;
using System.Collections.Generic;
using System.Linq;
using Dralenix.App.Services.Models.Api.Response;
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
    
        /// <summary>
        /// A journey's length as the results show it, e.g. "45 mins" or "1 hr 5 mins".
        /// </summary>
        public static string Time(TimeSpan span)
        {
            var hours = (int)span.TotalHours;
            var minutes = span.Minutes;
            if (hours == 0)
                return $"{minutes} {StringHelper.ToPlural("min", minutes)}";
            return $"{hours} {StringHelper.ToPlural("hr", hours)} {minutes} {StringHelper.ToPlural("min", minutes)}";
        }

        /// <summary>
        /// Whole minutes from the first timing's departure to the last timing's arrival; 0 with no timings.
        /// </summary>
        public static int Minutes(List<Timings> timings)
        {
            if (timings == null || timings.Count == 0)
                return 0;
            return (int)(timings.Last().ArrivalTime - timings.First().DepartureTime).TotalMinutes;
        }

        /// <summary>
        /// The time left until a local time (negative once it has passed).
        /// </summary>
        public static TimeSpan TimeDifference(DateTime date)
        {
            return date - DateTime.Now;
        }
    }
}
