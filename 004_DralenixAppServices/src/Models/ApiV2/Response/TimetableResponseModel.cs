/*
 * Nested timetable response. TimetableResponseModel holds TimetableEntity items. Each item lists
 * JourneyEntity departures, the stops in order, duplicated stop names, notes and a key. Each
 * journey in turn carries its own per-stop BusStopDepartureEntity times and notes. These are data
 * holders with no logic. Only the constructor-initialised Timetables list is non-null on a new
 * instance.
 */
using System;
using System.Collections.Generic;
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public class TimetableResponseModel
    {
        /// <summary>
        /// Timetables starts empty so callers can iterate or add without a null check. Days,
        /// Towards and every nested list stay null until assigned.
        /// </summary>
        public TimetableResponseModel()
        {
            Timetables = new List<TimetableEntity> { };
        }

        /// <summary>
        /// Error and FoundTimetable are set independently, and nothing here keeps them consistent.
        /// </summary>
        public string Error { get; set; }
        public bool FoundTimetable { get; set; }
        public List<string> Days { get; set; }
        public List<string> Towards { get; set; }
        public List<TimetableEntity> Timetables { get; set; }
        public string OperatorCodes { get; set; }
        public string SelectedDayOfWeek { get; set; }
        public string SelectedService { get; set; }
        public int LineId { get; set; }
        public string ServiceName { get; set; }
        public string HeaderNote { get; set; }
        public string FooterNote { get; set; }
    }

    public class TimetableEntity
    {
        public string DayOfWeek { get; set; }
        public string LineName { get; set; }
        public string Description { get; set; }
        public string Direction { get; set; }
        public int DirectionCode { get; set; }
        public System.Collections.Generic.List<JourneyEntity> Journeys { get; set; }
        public System.Collections.Generic.List<BusStopDepartureEntity> OrderedStops { get; set; }
        public System.Collections.Generic.List<string> DuplicatedStop { get; set; }
        public System.Collections.Generic.List<NoteEntity> Notes { get; set; }
        /// <summary>
        /// Key reuses NoteEntity, the same shape as Notes, so flags and texts can be listed the
        /// same way.
        /// </summary>
        public System.Collections.Generic.List<NoteEntity> Key { get; set; }
    }

    public class JourneyEntity
    {
        public int Id { get; set; }
        public System.DateTime DepartureTime { get; set; }
        public string Description { get; set; }
        public string Destination { get; set; }

        public List<BusStopDepartureEntity> BusStopDepartures { get; set; }
        public bool IsLongestJourney { get; set; }
        public List<NoteEntity> Notes { get; set; }
        /// <summary>
        /// These pattern and visibility flags are plain booleans with no logic here, so their
        /// meaning depends on whoever fills them.
        /// </summary>
        public bool IsMinutePattern { get; set; }
        public bool HideJourney { get; set; }
        public bool ShowMinutesOnly { get; set; }
        public bool StartPattern { get; set; }
        public bool EndPattern { get; set; }
        public bool StartPatternMsgShown { get; set; }
        public bool EndPatternMsgShown { get; set; }
    }

    public class NoteEntity
    {
        public string Flag { get; set; }
        public string Note { get; set; }
        public int JourneyId { get; set; }
        /// <summary>
        /// Nullable, so it can stay unset, distinct from false.
        /// </summary>
        public bool? IsServiceName { get; set; }
    }

    public class BusStopDepartureEntity
    {
        public BusStopDepartureEntity()
        {

        }
        public int Id { get; set; }
        public bool Start { get; set; }
        public string PreviousAtcoCode { get; set; }
        public string NextAtcoCode { get; set; }
        public string AtcoCode { get; set; }
        public string BusStopName { get; set; }
        public string Indicator { get; set; }
        /// <summary>
        /// DepartureTime is not nullable and defaults to DateTime.MinValue when unset, while
        /// ArrivalTime can be absent.
        /// </summary>
        public System.DateTime DepartureTime { get; set; }
        public int LineNumber { get; set; }
        public string TimingPoint { get; set; }
        public bool IsTimingPoint { get; set; }
        public bool IsLastBusStop { get; set; }
        public DateTime? ArrivalTime { get; set; }
        /// <summary>
        /// Nullable, so an unset value is distinct from false.
        /// </summary>
        public bool? HasBeenShown { get; set; }
    }
}
