/*
 * Response models for nearby-stop searches, operator stop lists, cart contents, check-ins, fares
 * and an operator activity feed. Several stop classes share one display pattern: a full name, an
 * indicator-or-bearing string from the shared helper, and a combined label that adds that string
 * in brackets when it is non-empty. Cart totals and counts are worked out from SubTotal,
 * DiscountTotal and the Details list on each read instead of being stored.
 */
using Dralenix.App.Services.Models.Common;
using System.Collections.Generic;
using System.Linq;

namespace Dralenix.App.Services.Models.Api.Response
{
  public class BusStopNearbyViewModel2
  {
    /// <summary>
    /// BusStops starts as an empty list; Location stays null until it is set.
    /// </summary>
    public BusStopNearbyViewModel2()
    {
      BusStops = new List<Busstop2>();
    }

    public List<Busstop2> BusStops { get; set; }
    public Location2 Location { get; set; }
    public string Operator { get; set; }
  }

  public class Location2
  {
    public string Name { get; set; }
    public string Latitude { get; set; }
    public string Longitude { get; set; }
    /// <summary>
    /// Address is typed as object, so any deserialized shape is accepted and callers must cast or
    /// inspect it.
    /// </summary>
    public object Address { get; set; }
  }

  public class Busstop2
  {
    public string AtcoCode { get; set; }
    public string CommonName { get; set; }
    /// <summary>
    /// Just the common name; unlike BusStop, no locality is added.
    /// </summary>
    public string StopFullName => CommonName;
    public string Indicator { get; set; }
    public string Bearing { get; set; }
    public string StopIndicatorOrBearing => Dralenix.App.Services.Helpers.StringHelper.GetStopFirstOrSecond(Indicator, Bearing);
    public string LocalityName { get; set; }

    /// <summary>
    /// If the helper result is "Stop A" and CommonName is "Market Place", this gives "Market Place
    /// (Stop A)". An empty helper result leaves the bare name.
    /// </summary>
    public string StopFullNameIncludingIndicatorOrBearing
    {
      get
      {
        if (!string.IsNullOrEmpty(StopIndicatorOrBearing))
        {
          return $"{StopFullName} ({StopIndicatorOrBearing})";
        }

        return StopFullName;
      }
    }

    /// <summary>
    /// Coordinates and distances are float here but decimal in BusStopNearbyViewModel, so values
    /// moved between the two change type.
    /// </summary>
    public float Latitude { get; set; }
    public float Longitude { get; set; }
    public float Distance { get; set; }
    public float DistanceInMinutes { get; set; }
    public object Services { get; set; }
    public object Towards { get; set; }
  }

  public class BusStopNearbyViewModel
  {
    public string AtcoCode { get; set; }
    public string CommonName { get; set; }
    public string Name { get; set; }
    public string Street { get; set; }
    public string Indicator { get; set; }
    public string Bearing { get; set; }
    public string Town { get; set; }
    public string Easting { get; set; }
    public string Northing { get; set; }
    public decimal Latitude { get; set; }
    public decimal Longitude { get; set; }
    public string StopType { get; set; }
    public string BusStopType { get; set; }
    public string TimingStatus { get; set; }
    public string Status { get; set; }
    public decimal Distance { get; set; }
    public decimal DistanceInMinutes { get; set; }
    public string StopFullName => CommonName;
    public string StopIndicatorOrBearing => Dralenix.App.Services.Helpers.StringHelper.GetStopFirstOrSecond(Indicator, Bearing);

    public string StopFullNameIncludingIndicatorOrBearing
    {
      get
      {
        if (!string.IsNullOrEmpty(StopIndicatorOrBearing))
        {
          return $"{StopFullName} ({StopIndicatorOrBearing})";
        }

        return StopFullName;
      }
    }
  }

  public class FindNearbyStopsByOperatorModel
  {
    public List<BusStop> BusStops { get; set; }
    public ServiceResults Location { get; set; }
    public string Operator { get; set; }
  }

  public class ServiceResults
  {
    public string Name { get; set; }
    public string Latitude { get; set; }
    public string Longitude { get; set; }
    public ServiceAddress Address { get; set; }
  }

  public class BusStop
  {
    public BusStop()
    {
    }

    public string AtcoCode { get; set; }
    public string Name { get; set; }
    public decimal Latitude { get; set; }
    public decimal Longitude { get; set; }
    public string Locality { get; set; }

    /// <summary>
    /// The locality is added only when the lower-cased name does not already contain it; an empty
    /// Name gives an empty string.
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

        return $"{Name}, {Locality}";
      }
    }

    public string Bearing { get; set; }
    public string Indicator { get; set; }
    public string StopIndicatorOrBearing => Dralenix.App.Services.Helpers.StringHelper.GetStopFirstOrSecond(Indicator, Bearing);

    /// <summary>
    /// With an indicator or bearing, the label is built from StopFullName, so the locality is
    /// included. Without one, it returns Name alone, so a stop named "High Street" in "Leeds" reads
    /// "High Street" rather than "High Street, Leeds".
    /// </summary>
    public string StopFullNameIncludingIndicatorOrBearing
    {
      get
      {
        if (!string.IsNullOrEmpty(StopIndicatorOrBearing))
        {
          return $"{StopFullName} ({StopIndicatorOrBearing})";
        }

        return Name;
      }
    }

    public List<BusStopService> Services { get; set; }
  }

  /// <summary>
  /// Carries only the line id and name, while BusStopService also carries service id, description,
  /// origin, destination and direction.
  /// </summary>
  public class BusStopServices
  {
    public int LineId { get; set; }
    public string LineName { get; set; }
  }

  public class LocalBusStops
  {
    public LatitudeLongitude OriginalLocation { get; set; }
    public List<LocalBusStop> BusStops { get; set; }
  }

  public class LocalBusStop
  {
    public string AtcoCode { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// Coordinates are kept as strings here, not as numbers as in BusStop.
    /// </summary>
    public string Latitude { get; set; }
    public string Longitude { get; set; }
    public string Bearing { get; set; }
    public string Indicator { get; set; }
    public List<BusStopService> Services { get; set; }
    public List<OperatorDetails> Operators { get; set; }
    public string BusStopDirection { get; set; }
    public DistanceResources DistanceFromOrigin { get; set; }
  }

  public class BusStopService
  {
    public int ServiceId { get; set; }
    public int LineId { get; set; }
    public string LineName { get; set; }
    public string Description { get; set; }
    public string Origin { get; set; }
    public string Destination { get; set; }
    public int Direction { get; set; }
  }

  public class CartResponseModel
  {
    /// <summary>
    /// Details starts empty so the counting members work on a new instance. OrderCount reads
    /// Details.Count directly and so needs Details to be non-null, whereas ItemsInBasket and
    /// HasItems check for null.
    /// </summary>
    public CartResponseModel()
    {
      Details = new List<OrderDetailsModel>();
    }

    public int OrderId { get; set; }
    /// <summary>
    /// No lower bound is applied. SubTotal 12.50 with DiscountTotal 2.50 gives 10.00, and a
    /// discount larger than the subtotal gives a negative total.
    /// </summary>
    public decimal OrderTotal => SubTotal - DiscountTotal;
    public decimal SubTotal { get; set; }
    public decimal DiscountTotal { get; set; }
    public List<OrderDetailsModel> Details { get; set; }
    public bool ShowCheckoutBtn { get; set; }
    public string Image { get; set; }
    /// <summary>
    /// Counts order lines, not units: two lines with quantities 2 and 3 give OrderCount 2 but
    /// ItemsInBasket 5.
    /// </summary>
    public int OrderCount => Details.Count;

    public int ItemsInBasket
    {
      get
      {
        var returnValue = 0;
        if (Details != null)
        {
          foreach (var orderModel in Details)
          {
            returnValue += orderModel.Quantity;
          }
        }

        return returnValue;
      }
    }

    /// <summary>
    /// False for both a null and an empty Details list.
    /// </summary>
    public bool HasItems => Details != null && Details.Any();
    public string DralenixLogo { get; set; }
    public string CompanyName { get; set; }
    public string CompanyWebsite { get; set; }
    public string AppleDownloadLink { get; set; }
    public string AndroidDownloadLink { get; set; }
    public string WindowsDownloadLink { get; set; }
    public bool HasCommuterHub { get; set; }
    public string CompanyStyleSheet { get; set; }
    public string HubLayoutFile { get; set; }
    public MembershipLevel MembershipLevel { get; set; }
    public int PointsRedeemable { get; set; }
    public decimal PointsCashValue { get; set; }
    public bool RedeemedPoints { get; set; }
    public bool TicketPointsValid { get; set; }
    public bool IsEmailVerified { get; set; }
    public string UserEmail { get; set; }
    public bool CompanyHasPromoCode { get; set; }
    public string PromoCodeMessage { get; set; }
    public string WarningMessage { get; set; }
    public bool PromoCodeApplied { get; set; }
    public int PromoCodeId { get; set; }
  }

  public class OrderDetailsModel
  {
    public int Id { get; set; }
    public int TicketPriceId { get; set; }
    public int TicketTypeId { get; set; }
    public string TicketColour { get; set; }
    public string TicketColour2 { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public string Image { get; set; }
    public decimal Price { get; set; }
    public int Quantity { get; set; }
    public string Terms { get; set; }
    public string Description { get; set; }
    public int BusPoints { get; set; }
    public bool RedeemBusPoints { get; set; }
  }

  public class CheckinReturnModel
  {
    public int PointsAwarded { get; set; }
  }

  public class UserCheckInLine
  {
    public List<CheckInLineResult> Checkins { get; set; }
  }

  public class CheckInLineResult
  {
    public string ServiceName { get; set; }
    public LatitudeLongitude Location { get; set; }
    public System.DateTime Date { get; set; }
    /// <summary>
    /// The hh in the format gives a 12-hour hour with no AM/PM marker, and each slash is replaced
    /// by the current culture's date separator.
    /// </summary>
    public string FormattedDate => Date.ToString("dd/MM/yyyy hh:mm");
    public string UserId { get; set; }
    public string UserImage { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
  }

  public class AppCheckIn
  {
    public string UserId { get; set; }
    public string Message { get; set; }
    public System.DateTime Created { get; set; }
    public string Latitude { get; set; }
    public string Longitude { get; set; }
  }

  public class FareLocation
  {
    public int Id { get; set; }
    public string Name { get; set; }
  }

  public class FarePrice
  {
    /// <summary>
    /// Price is a double here, while cart prices in OrderDetailsModel are decimal.
    /// </summary>
    public double Price { get; set; }
    public string TypeName { get; set; }
    public int Type { get; set; }
  }

  public class FareService
  {
    public int Id { get; set; }
    public string LineName { get; set; }
    public string ExternalCode { get; set; }
    public int DralenixLineId { get; set; }
    public FareRegion[] Regions { get; set; }
    /// <summary>
    /// OperationalDescription is typed as object and accepts whatever shape is deserialized.
    /// </summary>
    public object OperationalDescription { get; set; }
  }

  public class FareRegion
  {
    public int Id { get; set; }
    public string Name { get; set; }
  }

  public class FarePrices
  {
    public FareLocation End { get; set; }
    public FareLocation Start { get; set; }
    public FareService Service { get; set; }
    /// <summary>
    /// An ObservableCollection, which raises change notifications when items are added or removed.
    /// </summary>
    public System.Collections.ObjectModel.ObservableCollection<FarePrice> Prices { get; set; }
  }

  public class OperatorFeedViewModel
  {
    public OperatorFeedViewModel()
    {
      // ActivityFeed starts as an empty list so a new feed can be enumerated before any items are
      // added.
      ActivityFeed = new List<TrendingFeedItem>();
    }

    public List<TrendingFeedItem> ActivityFeed { get; set; }
  }

  public class TrendingFeedItem
  {
    public TrendingFeedItem()
    {
    }

    /// <summary>
    /// Each item has a Type string and four payload properties; nothing in this class links the
    /// Type value to which payload is set.
    /// </summary>
    public string Type { get; set; }
    public SpecialOffer SpecialOffer { get; set; }
    public DraleNixFactModel BusFact { get; set; }
    public TweetModel Tweet { get; set; }
    public RssService.RssFeedItem RssFeed { get; set; }
  }

  public class DraleNixFactModel
  {
    public int Id { get; set; }
    public string Title { get; set; }
    public string Fact { get; set; }
  }
}
