/*
 * Request bodies: one string value, the inputs for a departures lookup at a stop, and the inputs
 * for finding nearby bus stops by coordinates or address.
 */
using System;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.Services.Models.Api.Request
{
    public class AuthModel
    {
        public string Value { get; set; }
    }


    public class DeparturesInputModel
    {
        public string AtcoCode { get; set; }

        /// <summary>
        /// Nullable, so a request can leave the date out.
        /// </summary>
        public DateTime? DepartureDate { get; set; }

        public bool IncludeOperators { get; set; }

        public string LineName { get; set; }

        public string Guid { get; set; }
    }


    public class LocalBusStopsInputModel
    {
        public LatitudeLongitude Location { get; set; }

        public string Address { get; set; }

        public bool IncludeService { get; set; }

        public bool IncludeAllOperators { get; set; }

        public string OperatorCode { get; set; }

        /// <summary>
        /// The number of stops asked for; it defaults to 0 when not set.
        /// </summary>
        public int Take { get; set; }
    }
}
