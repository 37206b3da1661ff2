/*
 * Rail departure-board shapes. NationalRailModel is a station board that lists
 * NationalRailServices rows, while NationalRailService is a single service with its calling points
 * before and after the station. Both inherit operator, scheduled and estimated times and platform
 * from NationalRailServiceBase, and every time is kept as text, not DateTime.
 */
using System;
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class NationalRailModel
    {
        public string LocationName { get; set; }
        public string Crs { get; set; }
        public DateTime RecordedAt { get; set; }
        public List<NationalRailServices> Services { get; set; }
    }
    public class NationalRailServiceBase
    {
        public NationalRailOperator Operator { get; set; }
        public string ScheduledArrival { get; set; }
        public string EstimatedArrival { get; set; }
        public string ScheduledDeparture { get; set; }
        public string EstimatedDeparture { get; set; }
        public string Platform { get; set; }
    }

    public class NationalRailServices : NationalRailServiceBase
    {
        public NationalRailLocation Origin { get; set; }
        public NationalRailLocation Destination { get; set; }
        public bool IsCircularRoute { get; set; }
        public string ServiceId { get; set; }
        public string Alert { get; set; }
    }

    public class NationalRailLocation
    {
        public string Name { get; set; }
        public string Crs { get; set; }
        public string Via { get; set; }
        /// <summary>
        /// Typed as object, so a JSON deserializer fills it with whatever shape arrives, and
        /// readers must check its runtime type before use.
        /// </summary>
        public object FutureChange { get; set; }
    }

    public class NationalRailOperator
    {
        public string Operator { get; set; }
        public string OperatorCode { get; set; }
    }

    /// <summary>
    /// Scheduled, Estimated and Actual are text times for one stop on the service's route.
    /// </summary>
    public class CallingPoint
    {
        public string LocationName { get; set; }
        public string Crs { get; set; }
        public string Scheduled { get; set; }
        public string Estimated { get; set; }
        public string Actual { get; set; }
    }
    public class NationalRailService : NationalRailServiceBase
    {
        public DateTime RecordedAt { get; set; }
        public string ServiceType { get; set; }
        public string Crs { get; set; }
        public string LocationName { get; set; }
        public string ActualArrival { get; set; }
        public string ActualDeparture { get; set; }
        public bool IsCancelled { get; set; }
        public string DisruptionReason { get; set; }
        public string OverdueMessage { get; set; }
        /// <summary>
        /// Stops before this station and after it, each a CallingPoint with its own scheduled,
        /// estimated and actual text.
        /// </summary>
        public List<CallingPoint> PreviousCallingPoints { get; set; }
        public List<CallingPoint> SubsequentCallingPoints { get; set; }
    }
}
