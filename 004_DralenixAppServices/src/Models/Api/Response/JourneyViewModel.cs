/*
 * Response shapes for a timetabled journey: the journey with its ordered stop departures and
 * notes. Each stop departure links to its neighbours by ATCO code, and its flags are computed from
 * those links instead of being stored.
 */
using System;
using System.Collections.Generic;
using Dralenix.App.Services.Helpers;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class JourneyViewModel
    {
        public JourneyViewModel()
        {

        }

        public int Id { get; set; }

        public DateTime DepartureTime { get; set; }

        public string Description { get; set; }

        public string Destination { get; set; }

        public List<BusStopDepartureViewModel> BusStopDepartures { get; set; }

        public bool IsLongestJourney { get; set; }

        public List<NoteViewModel> Notes { get; set; }
    }

    public class NoteViewModel
    {
        public string Id { get; set; }

        public string Note { get; set; }
    }

    public class BusStopDepartureViewModel
    {
        public BusStopDepartureViewModel()
        {

        }

        public int Id { get; set; }

        /// <summary>
        /// True for the first stop of a journey, that is, a stop whose previous ATCO code is null
        /// or empty.
        /// </summary>
        public bool Start
        {
            get { return string.IsNullOrEmpty(PreviousAtcoCode); }
        }

        public string PreviousAtcoCode { get; set; }

        public string NextAtcoCode { get; set; }

        public string AtcoCode { get; set; }
        public string BusStopName { get; set; }

        public string Indicator { get; set; }

        public DateTime DepartureTime { get; set; }
        public int LineNumber { get; set; }

        public string TimingPoint { get; set; }
        /// <summary>
        /// Matches only the exact, case-sensitive code "TIP". Any other value, null included, gives
        /// false.
        /// </summary>
        public bool IsTimingPoint
        {
            get { return TimingPoint == "TIP"; }
        }

        /// <summary>
        /// True when no next ATCO code is set. A single-stop journey therefore reports both Start
        /// and IsLastBusStop as true.
        /// </summary>
        public bool IsLastBusStop
        {
            get { return string.IsNullOrEmpty(NextAtcoCode); }
        }

        /// <summary>
        /// Nullable, unlike DepartureTime, so a stop can have no arrival time.
        /// </summary>
        public DateTime? ArrivalTime { get; set; }
    }
}
