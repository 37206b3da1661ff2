using System;

namespace Dralenix.App.Services.Models.ApiV2.Response
{
    /// <summary>
    /// One departure from a stop. DepartureTime is the expected time, ScheduledDepartureTime the
    /// timetabled one; RealTimeMinutes is null without live data. Direction is the journey
    /// pattern's direction as a number.
    /// </summary>
    public class BusStopDepartureItemModel
    {
        public string LineName { get; set; }
        public string Origin { get; set; }
        public string Destination { get; set; }
        public string Towards { get; set; }
        public DateTime DepartureTime { get; set; }
        public DateTime ScheduledDepartureTime { get; set; }
        public bool RealTime { get; set; }
        public int? RealTimeMinutes { get; set; }
        public BusTimingStatus RealTimeStatus { get; set; }
        public int Direction { get; set; }
    }
}
