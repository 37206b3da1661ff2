/*
 * Describes bus services for a live list. LiveBusListResponseModel wraps the list, and each
 * LiveBusService derives its origin and destination from the two ends of RouteDescriptions instead
 * of storing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class LiveBusListResponseModel
    {
        public List<LiveBusService> Services { get; set; }
    }

    public class LiveBusService
    {
        public int Id { get; set; }
        public int ServiceId { get; set; }
        /// <summary>
        /// Read-only: the first route description, or an empty string when the list is null or
        /// empty; for ["Bus Station", "Hospital"] this gives "Bus Station".
        /// </summary>
        public string ServiceOrigin
        {
            get
            {
                if (RouteDescriptions != null && RouteDescriptions.Count > 0)
                {
                    return RouteDescriptions.FirstOrDefault();
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// The last route description, with the same empty-string fallback; a one-entry list gives
        /// the same text as ServiceOrigin.
        /// </summary>
        public string ServiceDestination
        {
            get
            {
                if (RouteDescriptions != null && RouteDescriptions.Count > 0)
                {
                    return RouteDescriptions.LastOrDefault();
                }
                return string.Empty;
            }
        }
        public string ServiceDescription { get; set; }
        public int LineId { get; set; }
        public string LineName { get; set; }
        public string LineFriendlyName { get; set; }
        public string TicketerServiceCode { get; set; }
        /// <summary>
        /// Ordered route descriptions whose first and last entries feed ServiceOrigin and
        /// ServiceDestination.
        /// </summary>
        public List<string> RouteDescriptions { get; set; }
        public string RouteDescriptionShort { get; set; }
        public int Direction { get; set; }
        public bool HasLiveBusData { get; set; }
        public int LiveBusDataCount { get; set; }
        public string Region { get; set; }
        public bool IsInService { get; set; }
        public DateTime? NextService { get; set; }
        public string TimetableDays { get; set; }
        public List<string> TimetableDaysArray { get; set; }
        public string TimetablePdf { get; set; }
        public string TimetableUrl { get; set; }
        public string OperationalDescription { get; set; }
        public bool BookableOnly { get; set; }
    }
}
