/*
 * Response models for a user's bus points (balance, membership status, history entries and
 * per-type totals) and for a stop's departure board. Most members are plain settable properties
 * that other code fills. DisplayDeparturesForBusStopViewModel adds read-only properties that work
 * out display text from its own fields on every read. The two constructors start History and
 * DepartureInformation as empty lists, while Types, Operators and AlternateDays stay null until
 * assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.ApiV2.Response;

namespace Dralenix.App.Services.Models.Api.Response
{
  public class BusPointsViewModel
  {
    /// <summary>
    /// Only History gets an empty list here; Types stays null, so anything that reads Types must
    /// allow for null until a caller sets it.
    /// </summary>
    public BusPointsViewModel()
    {
      History = new List<BusPointsHistoryModels>();
    }

    public int Balance { get; set; }
    public string MembershipStatus { get; set; }
    public List<BusPointsHistoryModels> History { get; set; }
    public List<BusPointsTypeModels> Types { get; set; }
  }

  public class BusPointsTypeModels
  {
    public string Type { get; set; }

    public int Points { get; set; }
  }

  public class BusPointsHistoryModels
  {
    public string Type { get; set; }
    public BusPointType BusPointType { get; set; }
    public int Points { get; set; }
    public DateTime AddedDate { get; set; }
    public string PointName { get; set; }
  }

  public class DisplayDeparturesForBusStopViewModel
  {
    public DisplayDeparturesForBusStopViewModel()
    {
      // Starting with an empty list lets AutoTowards and callers iterate without a null check,
      // though a caller may still assign null later.
      DepartureInformation = new List<DepartureInformation>();
    }

    public string AtcoCode { get; set; }
    public string BusStopName { get; set; }
    public string BusStopLocality { get; set; }

    /// <summary>
    /// Adds the locality only when the name does not already contain it, comparing lower-cased
    /// copies. For example, name "High Street" with locality "Leeds" gives "High Street, Leeds",
    /// while name "Leeds Bus Station" with locality "LEEDS" gives the name alone. An empty name
    /// gives an empty string whatever the locality.
    /// </summary>
    public string StopFullName
    {
      get
      {
        if (string.IsNullOrEmpty(BusStopName))
        {
          return string.Empty;
        }

        if ((string.IsNullOrEmpty(BusStopLocality)) || BusStopName.ToLower().Contains(BusStopLocality.ToLower()))
        {
          return BusStopName;
        }

        return $"{BusStopName}, {BusStopLocality}";
      }
    }

    /// <summary>
    /// Returns Towards from the first departure in the list, or an empty string when the list is
    /// null or empty. It is separate from the settable Towards property, and nothing here copies
    /// one into the other.
    /// </summary>
    public string AutoTowards
    {
      get
      {
        if (DepartureInformation == null || DepartureInformation.Count <= 0)
        {
          return "";
        }

        return DepartureInformation.FirstOrDefault().Towards;
      }
    }

    public string Towards { get; set; }
    public List<DepartureInformation> DepartureInformation { get; set; }
    public IEnumerable<string> AlternateDays { get; set; }
    public LineDepartureTimes LastDeparture { get; set; }
    public LineDepartureTimes NextDeparture { get; set; }
    /// <summary>
    /// Worked out again from Indicator and Bearing through the shared string helper on every read,
    /// so it reflects later changes to either field.
    /// </summary>
    public string StopDirectionInformation => Dralenix.App.Services.Helpers.StringHelper.GetStopFirstOrSecond(Indicator, Bearing);
    public string Services { get; set; }
    public string Bearing { get; set; }
    public string Indicator { get; set; }
    public string BusStopDirection { get; set; }
    public bool IsTramStop { get; set; }
    public List<OperatorDetails> Operators { get; set; }
    public bool IsBankHoliday { get; set; }
    public bool ShowTimeToNextBus { get; set; }
  }

  public class DepartureInformation
  {
    public DateTime RouteDepartureTime { get; set; }
    public DateTime DepartureTime { get; set; }
    public DateTime ScheduledDepartureTime { get; set; }
    public int Direction { get; set; }
    public string Origin { get; set; }
    public string Destination { get; set; }
    public string Towards { get; set; }
    public string ServiceDescription { get; set; }
    public bool RealTime { get; set; }
    public BusTimingStatus RealTimeStatus { get; set; }
    public int? RealTimeMinutes { get; set; }
    public List<string> RouteDescriptions { get; set; }
    public List<string> DescriptionList { get; set; }
    public string ServiceDestination { get; set; }
    public int JourneyPatternId { get; set; }
    public string LineId { get; set; }
    public string LineName { get; set; }
    public string LineFriendlyName { get; set; }
    public List<OperatorDetails> Operators { get; set; }
  }

  public class LineDepartureTimes
  {
      public int JourneyPatternId { get; set; }
      public DateTime JourneyDepartureTime { get; set; }
      /// <summary>
      /// LineId is an int here but a string in DepartureInformation, so copying a value between the
      /// two needs a conversion.
      /// </summary>
      public int LineId { get; set; }
      public string LineName { get; set; }
      public string BusStopName { get; set; }
      public string Atcocode { get; set; }
      public int ServiceId { get; set; }
      public string Origin { get; set; }
      public string Destination { get; set; }
      public string Description { get; set; }
      public int Direction { get; set; }
      public string Towards { get; set; }
      public DateTime TimeOfDepartureFromStop { get; set; }
  }

    public class OperatorDetails
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string NameOnLicence { get; set; }
        public string TradingName { get; set; }
        public string NOC { get; set; }
        public string Logo { get; set; }
        public bool HasLogo { get; set; }
    }
}
