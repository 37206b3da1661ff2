using System.Collections.Generic;
using System.Linq;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.Evnovan.AndroidApp.Utils
{
	/// <summary>
	/// Direction, end and place helpers the route and journey screens share. Directions travel between
	/// screens as the strings "outbound" and "inbound"; the API numbers them 2 (outbound) and 1 (inbound).
	/// </summary>
	public static class JourneyUtil
	{
		public const string Outbound = "outbound";
		public const string Inbound = "inbound";

		const string PlaceBusStop = "bus-stop";
		const string PlaceLocality = "locality";
		const string PlaceStreet = "street";
		const string PlaceLocation = "postcode";
		const string PlacePOI = "full";

		public static bool IsOutbound(string direction)
		{
			return string.Equals(direction, Outbound, System.StringComparison.OrdinalIgnoreCase);
		}

		public static string Direction(int direction)
		{
			return direction == 2 ? Outbound : Inbound;
		}

		/// <summary>
		/// The end of the service the given direction ("outbound", or a marker snippet) travels towards.
		/// </summary>
		public static string Destination(BusService service, string direction)
		{
			return IsOutbound(direction) ? service.Destination : service.Origin;
		}

		/// <summary>
		/// The last place of the route description for outbound journeys, the first for inbound.
		/// </summary>
		public static string Destination(List<string> descriptions, int direction)
		{
			if (descriptions == null || !descriptions.Any())
				return string.Empty;
			return direction == 2 ? descriptions.Last() : descriptions.First();
		}

		public static string Origin(List<string> descriptions, int direction)
		{
			if (descriptions == null || !descriptions.Any())
				return string.Empty;
			return direction == 2 ? descriptions.First() : descriptions.Last();
		}

		public static string PageHeader(BusService service, string direction)
		{
			if (service == null)
				return string.Empty;
			return string.Format("{0} to {1}", service.LineName, Destination(service, direction));
		}

		public static BusStopDetails ConvertToBusStopDetails(RoutePlanBusStopSummary stop)
		{
			return new BusStopDetails
			{
				AtcoCode = stop.AtcoCode,
				Name = stop.Name,
				Latitude = stop.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture),
				Longitude = stop.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture),
				Locality = stop.Locality,
				Indicator = stop.Indicator,
				Bearing = stop.Bearing
			};
		}

		/// <summary>
		/// Adds the fixed Surrey places the journey planners offer after the given ones.
		/// </summary>
		public static List<PlacesResult> DefaultPlaces(List<PlacesResult> places)
		{
			places = places ?? new List<PlacesResult>();
			places.Add(Place("Addlestone Train Station", "51.3727784", "-0.484543988"));
			places.Add(Place("Chertsey Train Station", "51.38736342", "-0.50829378"));
			places.Add(Place("Esher Train Station", "51.38102697", "-0.354722553"));
			places.Add(Place("Hersham", "51.37601471", "-0.390738273"));
			places.Add(Place("Heathrow Bus Station", "51.47168294", "-0.452543064"));
			places.Add(Place("Kingston Bus Station", "51.41239148", "-0.298534304"));
			places.Add(Place("Staines Bus Station", "51.432485", "-0.509129"));
			places.Add(Place("Staines Train Station", "51.43350277", "-0.503252149"));
			places.Add(Place("Shepperton Train Station", "51.39667467", "-0.446996918"));
			places.Add(Place("Woking Train Station", "51.31914976", "-0.555985677"));
			return places;
		}

		static PlacesResult Place(string name, string latitude, string longitude)
		{
			return new PlacesResult { Name = name, Coords = new LatitudeLongitude { Latitude = latitude, Longitude = longitude }, Type = PlaceLocality };
		}

		/// <summary>
		/// The icon of a place type; an unknown type gets the transport icon.
		/// </summary>
		public static int SearchIcon(string type)
		{
			switch (type)
			{
				case PlaceLocation:
					return Resource.Drawable.nearby_location;
				case PlaceBusStop:
					return Resource.Drawable.nearby_bus_stop;
				case PlaceStreet:
					return Resource.Drawable.nearby_street;
				case PlacePOI:
					return Resource.Drawable.nearby_poi;
				default:
					return Resource.Drawable.transport;
			}
		}
	}
}
