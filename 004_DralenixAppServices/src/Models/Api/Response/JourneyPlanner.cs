/*
 * Describes one planned bus route and the data used to build and display routes. JourneyPlanner
 * holds a first leg: walk, line, boarding and alighting stops, timings and stops. It also holds an
 * optional second leg and prices, and derives walk, bus, connection and total minutes from them.
 * Supporting types carry journey patterns, stops with their nearby journeys, line descriptions and
 * stop names. LatitudeLongitude holds coordinates as strings, which can be printed or truncated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dralenix.App.Services.Helpers;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class JourneyPlanner
    {
        /// <summary>
        /// Only Prices starts as an empty list. BusStops, the timing lists and the leg-2 stops stay
        /// null until assigned, which is why the derived counts and durations check for null.
        /// </summary>
        public JourneyPlanner()
        {
            Prices = new List<JourneyPriceModel>();
        }

        //Leg 1 (Default)
        public WalkDetails StartWalkDetails { get; set; }
        public LineDetails LineDetails { get; set; }
        public BusStopDetails FromBusStopDetails { get; set; }
        public BusStopDetails ToBusStopDetails { get; set; }
        public WalkDetails EndWalkDetails { get; set; }

        public List<Timings> JourneyTiming { get; set; }
        public List<BusStopDetails> BusStops { get; set; }

        /// <summary>
        /// Returns 0 while BusStops is null, otherwise the number of stops in the list.
        /// </summary>
        public int StopCount
        {
            get
            {
                if (BusStops == null)
                {
                    return 0;
                }

                return BusStops.Count();
            }
        }

        public OperatorDetails OperatorDetails { get; set; }

        public LatitudeLongitude StartLocation { get; set; }
        public LatitudeLongitude FinishLocation { get; set; }
        public DateTime DepartTime { get; set; }
        public DateTime ArriveTime { get; set; }

        //Multi Trip Leg 2
        public bool IsMultiTrip { get; set; }
        public OperatorDetails OperatorLeg2Details { get; set; }
        public BusStopDetails Leg2ToBusStop { get; set; }
        /// <summary>
        /// Typed as IEnumerable, so each read of StopCountLeg2 enumerates it again with Count().
        /// </summary>
        public IEnumerable<BusStopDetails> Leg2BusStops { get; set; }
        public List<Timings> Leg2JourneyTiming { get; set; }

        public int StopCountLeg2
        {
            get
            {
                if (Leg2BusStops == null)
                {
                    return 0;
                }

                return Leg2BusStops.Count();
            }
        }

        public OperatorDetails Leg2OperatorDetails { get; set; }

        public LineDetails Leg2LineDetails { get; set; }
        //END OF MULTI TRIP

        public int AdultCount { get; set; }
        public string AdultPrice { get; set; }
        public string AdultReturnPrice { get; set; }
        public int ChildCount { get; set; }
        public string ChildPrice { get; set; }
        public string ChildReturnPrice { get; set; }

        public string PriceTotal { get; set; }
        public string PriceTotalReturn { get; set; }
        public bool IsFreeTravel { get; set; }
        public JourneyPriceModel SingleAdultPrice { get; set; }
        public List<JourneyPriceModel> Prices { get; set; }
        public TicketsViewModel MobileTickets { get; set; }

        public string CalendarDescription { get; set; }
        public string TextMessageDescription { get; set; }

        /// <summary>
        /// Adds both walk durations only when both are present. If either is missing the result is
        /// 0, even if the other has a value. The cast truncates: 3.6 plus 4.7 minutes gives 8.3,
        /// returned as 8.
        /// </summary>
        public int TotalWalk
        {
            get
            {
                var walkDuration = 0;
                if (StartWalkDetails != null && EndWalkDetails != null)
                {
                    walkDuration = (int)(StartWalkDetails.WalkInMinutes + EndWalkDetails.WalkInMinutes);
                }

                return walkDuration;
            }
        }

        /// <summary>
        /// Uses only the first timing entry: its arrival minus its departure, in minutes. For
        /// example, a 10:05 departure and 10:47 arrival give 42.0. A null or empty list gives 0.
        /// </summary>
        public double TotalLeg1Bus
        {
            get
            {
                if (JourneyTiming != null)
                {
                    if (JourneyTiming.Count > 0)
                    {
                        var timings = JourneyTiming.FirstOrDefault();

                        return (timings.ArrivalTime - timings.DepartureTime).TotalMinutes;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Computed the same way as TotalLeg1Bus, but from the first entry of Leg2JourneyTiming.
        /// </summary>
        public double TotalLeg2Bus
        {
            get
            {
                if (Leg2JourneyTiming != null)
                {
                    if (Leg2JourneyTiming.Count > 0)
                    {
                        var timings = Leg2JourneyTiming.FirstOrDefault();

                        return (timings.ArrivalTime - timings.DepartureTime).TotalMinutes;
                    }
                }

                return 0;
            }
        }

        public double TotalBus
        {
            get
            {
                return TotalLeg1Bus + TotalLeg2Bus;
            }
        }

        /// <summary>
        /// Truncates the bus minutes before adding walk and connection time. For example, 42.5 bus
        /// plus 8 walk plus 6 connection gives 56.
        /// </summary>
        public int TotalJourney
        {
            get
            {
                return (int)TotalBus + TotalWalk + ConnectionTime;
            }
        }

        /// <summary>
        /// Measures the wait between leg 1's first arrival and leg 2's first departure. Only times
        /// of day are compared, so dates are ignored. For example, arrival 10:47 and departure
        /// 10:55 give 8. Both lists must be non-empty, otherwise the result is 0.
        /// </summary>
        public int ConnectionTime
        {
            get
            {
                if (JourneyTiming != null && Leg2JourneyTiming != null)
                {
                    if (JourneyTiming.Count > 0 && Leg2JourneyTiming.Count > 0)
                    {
                        var firstJourneyArrivalTime = JourneyTiming.FirstOrDefault().ArrivalTime;
                        var secondJourneyDepartTime = Leg2JourneyTiming.FirstOrDefault().DepartureTime;

                        return (int)(secondJourneyDepartTime.TimeOfDay - firstJourneyArrivalTime.TimeOfDay).TotalMinutes;
                    }
                }

                return 0;
            }
        }

        public bool IsSavedRoute { get; set; }
    }

    public class BusJourneyPatterns
    {
        /// <summary>
        /// A pattern starts as not valid with an empty stop list, until the code that fills it sets
        /// Valid.
        /// </summary>
        public BusJourneyPatterns()
        {
            Valid = false;
            BusStops = new List<JourneyBusStop>();
        }

        public int JourneyPatternId { get; set; }
        public int JourneyPatternSectionId { get; set; }
        public int LineId { get; set; }
        public string LineName { get; set; }
        public string ServiceOrigin { get; set; }
        public string ServiceDestination { get; set; }
        public string ServiceDescription { get; set; }
        public int ServiceId { get; set; }
        public int Direction { get; set; }
        public string OperatorId { get; set; }
        public string OperatorName { get; set; }
        public string OperatorLogo { get; set; }
        public string OperatorNOC { get; set; }

        public string FromAtcoCode { get; set; }
        public string ToAtcoCode { get; set; }

        public List<JourneyBusStop> BusStops { get; set; }

        public bool Valid { get; set; }
    }

    public class JourneyBusStop
    {
        /// <summary>
        /// Starts as not valid, with empty pattern-id and nearby-stop collections, so callers can
        /// enumerate them without null checks.
        /// </summary>
        public JourneyBusStop()
        {
            Valid = false;
            LocalBusStopsAndJourneys = new List<BusStopAndJourneys>();
            StopJourneyPatterns = new List<int>();
        }
        public string AtcoCode { get; set; }
        public IEnumerable<int> StopJourneyPatterns { get; set; }
        public bool Valid { get; set; }
        public LatitudeLongitude BusstopLocation { get; set; }
        public IEnumerable<BusStopAndJourneys> LocalBusStopsAndJourneys { get; set; }
        public int LineId { get; set; }
        public string LineName { get; set; }
        public string ServiceOrigin { get; set; }
        public string ServiceDestination { get; set; }
        public string ServiceDescription { get; set; }
        public int Direction { get; set; }
        public int ServiceId { get; set; }
        public int JourneyPatternId { get; set; }
        public int JourneyPatternSectionId { get; set; }
    }

    public class BusStopAndJourneys
    {
        /// <summary>
        /// Journeys starts empty, so a stop with no matching patterns has an empty list rather than
        /// null.
        /// </summary>
        public BusStopAndJourneys()
        {
            Journeys = new List<BusJourneyPatterns>();
        }

        public string AtcoCode { get; set; }
        public string Name { get; set; }
        public LatitudeLongitude BusstopLocation { get; set; }
        public List<BusJourneyPatterns> Journeys { get; set; }
    }

    public class JourneyPriceModel
    {
        public string Price { get; set; }
        public string Fare { get; set; }
    }

    public class WalkDetails
    {
        public decimal WalkInMinutes { get; set; }
        public decimal WalkInKM { get; set; }
    }

    public class LineDetails
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string CompanyName { get; set; }
        public string LineFriendlyName
        {
            // Recomputed by StringHelper.FriendlyLineName from Name on each read.
            get
            {
                return Dralenix.App.Services.Helpers.StringHelper.FriendlyLineName(Name);
            }
        }
        public int ServiceId { get; set; }
        public int Direction { get; set; }
        public string Description { get; set; }
        public List<string> DescriptionList
        {
            // Rebuilt from Description by StringHelper.ServiceDescriptions on every access. Origin
            // and Towards each read it up to three times per call.
            get
            {
                return StringHelper.ServiceDescriptions(Description);
            }
        }

        /// <summary>
        /// Direction 2 takes the first description entry; any other value takes the last. An empty
        /// or null list gives an empty string.
        /// </summary>
        public string Origin
        {
            get
            {
                if (DescriptionList != null && DescriptionList.Any())
                {
                    return Direction == 2 ? DescriptionList.FirstOrDefault() : DescriptionList.LastOrDefault();
                }

                else return string.Empty;
            }
            // Assignments are discarded. Origin is always computed from Direction and Description.
            set
            {

            }
        }

        /// <summary>
        /// Direction 2 takes the last description entry; any other value takes the first. For
        /// Direction 1 and a list "A, B", Origin is B and Towards is A.
        /// </summary>
        public string Towards
        {
            get
            {
                if (DescriptionList != null && DescriptionList.Any())
                {
                    return Direction == 2 ? DescriptionList.LastOrDefault() : DescriptionList.FirstOrDefault();
                }

                else return string.Empty;
            }

        }
    }

    public class BusStopDetails
    {
        public string AtcoCode { get; set; }
        public string Name { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string Locality { get; set; }
        public string Indicator { get; set; }
        public string Bearing { get; set; }
        public string StopIndicatorOrBearing
        {
            // Delegates to StringHelper.GetStopFirstOrSecond with Indicator and Bearing, on every
            // read.
            get
            {
                return StringHelper.GetStopFirstOrSecond(Indicator, Bearing);
            }
        }

        /// <summary>
        /// Returns Name alone when Locality is empty or already appears in Name, ignoring case, and
        /// otherwise "Name, Locality". For example, "Market Square" with "Elmtown" gives "Market
        /// Square, Elmtown", while "Elmtown Bus Station" with "elmtown" gives just the name.
        /// </summary>
        public string StopFullName
        {
            get
            {
                if (string.IsNullOrEmpty(Name))
                {
                    return string.Empty;
                }

                if (string.IsNullOrEmpty(Locality) || Name.ToLower().Contains(Locality.ToLower()))
                {
                    return Name;
                }
                else
                {
                    return string.Format("{0}, {1}", Name, Locality);
                }
            }
        }
        /// <summary>
        /// Joins the non-empty Locality and Name in that order, Locality first. Locality is
        /// included even when Name already contains it. A non-empty Indicator is appended in
        /// parentheses. For example, Locality "Elmtown", Name "Market Square" and Indicator "Stop
        /// B" give "Elmtown, Market Square (Stop B)". An empty Name gives an empty string.
        /// </summary>
        public string FullName
        {
            get
            {
                var result = string.Empty;
                if (string.IsNullOrEmpty(Name))
                {
                    return string.Empty;
                }

                if (string.IsNullOrEmpty(Locality) || Name.ToLower().Contains(Locality.ToLower()))
                {
                    result = Name;
                }
                var words = new string[] { Locality, Name }.Where((x) => !string.IsNullOrEmpty(x)).ToArray();

                result = string.Join(", ", words);

                if (!string.IsNullOrEmpty(Indicator))
                {
                    return string.Format("{0} ({1})", result, Indicator);
                }

                else
                {
                    return result;
                }
            }
        }

        /// <summary>
        /// Appends StopIndicatorOrBearing in parentheses to StopFullName when it is non-empty. For
        /// example, "Market Square, Elmtown" with "Stop B" gives "Market Square, Elmtown (Stop B)".
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(StopIndicatorOrBearing))
                {
                    return string.Format("{0} ({1})", StopFullName, StopIndicatorOrBearing);
                }

                else
                {
                    return StopFullName;
                }
            }
        }

        public bool IsSavedStop { get; set; }
    }
    /// <summary>
    /// The journey durations on JourneyPlanner read DepartureTime and ArrivalTime from the first
    /// entry of each timing list.
    /// </summary>
    public class Timings
    {
        public int LineId { get; set; }
        public int JourneyPatternId { get; set; }
        public int JourneyPatternTimingLinkId { get; set; }
        public DateTime DepartureTime { get; set; }
        public DateTime ArrivalTime { get; set; }
        public string OperatorID { get; set; }
        public string OperatorName { get; set; }
        public string OperatorLogo { get; set; }
        public string OperatorNOC { get; set; }
        public string OperatorNameOnLicence { get; set; }
    }

    /// <summary>
    /// Stores coordinates as text, so any numeric work must parse them first.
    /// </summary>
    public class LatitudeLongitude
    {
        public LatitudeLongitude(string latitude, string longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public LatitudeLongitude()
        {

        }
        public string Latitude { get; set; }
        public string Longitude { get; set; }

        public override string ToString()
        {
            // Joins the two values with a comma and no space. For example, "51.471128" and
            // "-0.453438" give "51.471128,-0.453438".
            return Latitude + "," + Longitude;
        }

        /// <summary>
        /// Truncates each string to its first length characters rather than rounding. With the
        /// default 5, "51.471128" gives "51.47" and "-0.453438" gives "-0.45", because the minus
        /// sign counts as a character. Null or short values are kept as they are.
        /// </summary>
        internal string Approx(int length = 5)
        {
            var latitude = (!string.IsNullOrEmpty(Latitude) && Latitude.Length > length) ? Latitude.Substring(0, length) : Latitude;

            var longitude = (!string.IsNullOrEmpty(Longitude) && Longitude.Length > length) ? Longitude.Substring(0, length) : Longitude;

            return latitude + "," + longitude;
        }
    }
}
