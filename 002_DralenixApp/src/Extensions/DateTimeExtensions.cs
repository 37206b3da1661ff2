using System;

namespace Dralenix.App.Extensions
{
    /// <summary>
    /// Extensions for the <see cref="DateTime"/> struct.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Returns a new <see cref="DateTime"/> with the time to the end of the day.  Dralenix "end of the day" is 2:59:59am on the following day.
        /// </summary>
        /// <param name="date">The date.</param>
        /// <returns></returns>
        public static DateTime ToEndOfDay(this DateTime date)
        {
            // Adding the day first lets month and year roll over. For example, 31 December becomes
            // 02:59:59 on 1 January of the next year.
            var endOfDayDate = date.AddDays(1);

            //Dralenix day1 starts at 3am.  it needs to be just before 3am.
            return new DateTime(endOfDayDate.Year, endOfDayDate.Month, endOfDayDate.Day, 2, 59, 59);
        }

        /// <summary>
        /// Returns a new <see cref="DateTime"/> with the time set to the start of the day.
        /// </summary>
        /// <param name="date">The date.</param>
        /// <returns></returns>
        public static DateTime ToStartOfDay(this DateTime date)
        {
            // The time of day is dropped. 01:30 maps to 03:00 later that same calendar day, not
            // the previous day.
            return new DateTime(date.Year, date.Month, date.Day, 3, 0, 0);
        }
    }
}
