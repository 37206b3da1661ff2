/*
 * Request body for a journey between an origin and a destination, each given as free text or as
 * postcode, street, town and coordinate strings, with departure time, walking limit and passenger
 * counts.
 */
using System;

namespace Dralenix.App.Services.Models.Api.Request
{
    public class BasicJourneyInputModel
    {
        public string Origin { get; set; }

        public string Destination { get; set; }

        public string OriginPostcode { get; set; }

        public string OriginStreet { get; set; }

        public string OriginTown { get; set; }

        /// <summary>
        /// Coordinates are kept as a raw string and are not parsed here.
        /// </summary>
        public string OriginCoords { get; set; }

        public string DestinationPostcode { get; set; }

        public string DestinationStreet { get; set; }

        public string DestinationTown { get; set; }

        public string DestinationCoords { get; set; }

        /// <summary>
        /// Not nullable, so an omitted value stays at DateTime.MinValue.
        /// </summary>
        public DateTime DepartureDate { get; set; }
        public int MaxWalkTime { get; set; }

        public int Adults { get; set; }

        public int Children { get; set; }

        public string Guid { get; set; }


    }
}
