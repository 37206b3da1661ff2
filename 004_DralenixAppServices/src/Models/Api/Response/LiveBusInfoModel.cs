/*
 * Holds one live vehicle report: its position, timing and reference strings, the names of the
 * current, next and destination stops, and a travel distance. Coordinates and recorded times stay
 * as raw strings and are not parsed here. The read-only properties build display names and a split
 * route from the stored fields each time they are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dralenix.App.Services.Models.Api.Response
{
	public class LiveBusInfoModel
	{
		public string Latitude { get; set; }
		public string Longitude { get; set; }
		public string RecordedAtTime { get; set; }
		public string ValidUntilTime { get; set; }
		public string LineRef { get; set; }
		public string DirectionRef { get; set; }
		public string PublishedLineName { get; set; }
		public string OperatorRef { get; set; }
		public string Bearing { get; set; }
		public string BlockRef { get; set; }
		public string TicketMachineServiceCode { get; set; }
		public string JourneyCode { get; set; }
		public DateTime DbCreated { get; set; }
		public int DataSetId { get; set; }
		public string DestinationRef { get; set; }
		public string NextStopName { get; set; }
		public string NextStopLocality { get; set; }

		/// <summary>
		/// Uses the same rule as the other full-name properties below. An empty name gives an empty
		/// string, and the locality is added only if the lower-cased name does not already contain
		/// it, so "Station Road" and "York" give "Station Road, York".
		/// </summary>
		public string NextStopFullName
		{
			get
			{
				if (string.IsNullOrEmpty(NextStopName))
				{
					return string.Empty;
				}

				if ((string.IsNullOrEmpty(NextStopLocality)) || NextStopName.ToLower().Contains(NextStopLocality.ToLower()))
				{
					return NextStopName;
				}

				return $"{NextStopName}, {NextStopLocality}";
			}
		}

		public string StopPointRef { get; set; }
		public string CurrentStopName { get; set; }
		public string CurrentStopLocality { get; set; }

		public string CurrentStopFullName
		{
			get
			{
				if (string.IsNullOrEmpty(CurrentStopName))
				{
					return string.Empty;
				}

				if ((string.IsNullOrEmpty(CurrentStopLocality)) || CurrentStopName.ToLower().Contains(CurrentStopLocality.ToLower()))
				{
					return CurrentStopName;
				}

				return $"{CurrentStopName}, {CurrentStopLocality}";
			}
		}

		public bool VehicleAtStop { get; set; }
		public string VisitNumber { get; set; }
		public DistanceResources Distance { get; set; }
		public string VehicleRef { get; set; }
		public string Destination { get; set; }
		public string RouteDescription { get; set; }
		public List<string> RouteDescriptions
		{
			// Splits on every hyphen and trims each part, so "Leeds - Bradford - Halifax" becomes
			// three entries. A hyphenated place name such as "Stoke-on-Trent" is split as well. A
			// new list is built on each read.
			get { return string.IsNullOrEmpty(RouteDescription) ? new List<string>() : RouteDescription.Split('-').Select(x => x.Trim()).ToList(); }
		}
		public string ServiceOrigin
		{
			// Returns null when RouteDescription is null or empty, because FirstOrDefault on the
			// empty list gives the default value.
			get { return RouteDescriptions.FirstOrDefault(); }

		}
		public string ServiceDestination
		{
			get
			{
				// Unlike ServiceOrigin, this returns an empty string rather than null when there
				// are no parts. With the example above it gives "Halifax".
				if (RouteDescription == null || RouteDescriptions.Count <= 0)
				{
					return string.Empty;
				}

				return RouteDescriptions.LastOrDefault();
			}
		}

		public string DestinationStopName { get; set; }
		public string DestinationStopLocality { get; set; }

		public string DestinationStopFullName
		{
			get
			{
				if (string.IsNullOrEmpty(DestinationStopName))
				{
					return string.Empty;
				}

				if ((string.IsNullOrEmpty(DestinationStopLocality)) || DestinationStopName.ToLower().Contains(DestinationStopLocality.ToLower()))
				{
					return DestinationStopName;
				}

				return $"{DestinationStopName}, {DestinationStopLocality}";
			}
		}

		public DateTime LastUpdated { get; set; }
		public DateTime? DepartureTime { get; set; }
	}

	public class DistanceResources
	{
		public string Id { get; set; }
		public string DistanceInUnits { get; set; }
		public string DurationUnit { get; set; }
		public decimal TravelDistance { get; set; }
		public decimal TravelDuration { get; set; }
		public decimal TravelDurationTraffic { get; set; }
	}
}
