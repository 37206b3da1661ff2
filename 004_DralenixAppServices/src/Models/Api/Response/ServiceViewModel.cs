/*
 * Bus service list: BusServiceViewModel wraps BusService entries, each with line, operator, stored
 * origin and destination, direction, live-data and timetable fields.
 */
using System;
using System.Collections.Generic;
using Dralenix.App.Services.Helpers;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class BusServiceViewModel
    {
        public List<BusService> BusServices { get; set; }
    }

    public class BusService
    {
        public int Id { get; set; }
        /// <summary>
        /// Example: 87, 33, 427, 433, 242, 771, 5, 89B
        /// </summary>
        public string LineName { get; set; }
        /// <summary>
        /// LineId is numeric while LineName is text such as 89B, so the two are not
        /// interchangeable.
        /// </summary>
        public int LineId { get; set; }
        public string NationalOperatorCode { get; set; }
        public string OperatorShortName { get; set; }
        public string Origin { get; set; }
        public string Destination { get; set; }
        public string ServiceDescription { get; set; }
        /// <summary>
        /// Direction is a bare integer; this class attaches no meaning to its values.
        /// </summary>
        public int Direction { get; set; }
        public bool HasLiveBusData { get; set; }
        public int LiveBusDataCount { get; set; }
        public string TicketerCode { get; set; }
        public DateTime DateAdded { get; set; }
        public bool IsInService { get; set; }
        public DateTime? NextService { get; set; }
        /// <summary>
        /// TimetableDays and TimetableDaysArray hold the days in two forms that this class does not
        /// keep in step.
        /// </summary>
        public string TimetableDays { get; set; }
        public string TimetablePdf { get; set; }
        public string TimetableUrl { get; set; }
        public List<string> TimetableDaysArray { get; set; }
        public string OperationalDescription { get; set; }
        public bool BookableOnly { get; set; }
    }
}
