/*
 * View models for a route widget: the selected and available routes, the stops along a route plan
 * with their adverts, and styling and favourites. RoutePlanBusStopSummary builds its display name
 * from Name, Locality and the shared indicator-or-bearing helper on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.Services.Models.Api.Response
{
	public class ServiceWidgetViewModel
	{
		public ServiceWidgetViewModel()
		{
			// DefaultLocation starts as a new LatitudeLongitude so it is never null at first,
			// while the route and advert sequences start null.
			DefaultLocation = new LatitudeLongitude();
		}

		public bool HasSelected { get; set; }
		public LatitudeLongitude DefaultLocation { get; set; }
		public IEnumerable<OperatorRoute> AllRoutes { get; set; }
		public OperatorRoute RouteSelected { get; set; }
		public string RoutePlan { get; set; }
		public IEnumerable<RoutePlanBusStopSummary> RoutePlanModel { get; set; }
		public IEnumerable<RouteAds> RouteAdverts { get; set; }
		public IEnumerable<BusStopAds> BusStopAdverts { get; set; }
		public string StyleSheetUrl { get; set; }
		public string Color { get; set; }
		public bool SearchNearby { get; set; }
		public List<FavouriteRoute> FavouriteRoutes { get; set; }
		public List<CategoriesModel> Categories { get; set; }
		public string TimetableUrl { get; set; }
		public List<LatitudeLongitude> WayPoints { get; set; }
		public bool CanBookService { get; set; }
		public Services.Models.ApiV2.Request.DirectionEnum Direction { get; set; }
	}

	public class RoutePlanBusStopSummary
	{
		public RoutePlanBusStopSummary()
		{
			Adverts = new List<BusStopAds>();
		}

		public int LineId { get; set; }
		public string AtcoCode { get; set; }
		public string Name { get; set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public string Street { get; set; }
		public string CommonName { get; set; }
		public string CurrentStopCommonName { get; set; }
		public string Locality { get; set; }
		public string Bearing { get; set; }
		public string Indicator { get; set; }
		public string ServiceName { get; set; }
		public List<BusStopAds> Adverts { get; set; }

		/// <summary>
		/// Any entry with an empty or null Name reports false.
		/// </summary>
		public bool IsBusStop => !string.IsNullOrEmpty(Name);

		public string StopIndicatorOrBearing => Dralenix.App.Services.Helpers.StringHelper.GetStopFirstOrSecond(Indicator, Bearing);

		/// <summary>
		/// Builds stopName with the locality added when the lower-cased name does not contain it.
		/// When StopIndicatorOrBearing is non-empty, it returns Name with that value in brackets
		/// and drops the locality. So "Park Road", "Hull" and an indicator result of "Stop B" give
		/// "Park Road (Stop B)", while with no indicator they give "Park Road, Hull".
		/// </summary>
		public string StopFullName
		{
			get
			{
				var stopName = string.Empty;
				if (string.IsNullOrEmpty(Name))
				{
					return string.Empty;
				}

				if ((string.IsNullOrEmpty(Locality)) || Name.ToLower().Contains(Locality.ToLower()))
				{
					stopName = Name;
				}
				else
				{
					stopName = $"{Name}, {Locality}";
				}

				if (!string.IsNullOrEmpty(StopIndicatorOrBearing))
				{
					return $"{Name} ({StopIndicatorOrBearing})";
				}

				return stopName;
			}
		}

		public TravelConnectionModel TravelConnection { get; set; }
		public RailReference RailConnection { get; set; }
	}

	public class BusRouteInfoModel
	{
		public string DraleNixRouteRef { get; set; }
		public string JourneyCode { get; set; }
		/// <summary>
		/// The remaining properties are private, so only DraleNixRouteRef and JourneyCode can be
		/// read or set from outside this class.
		/// </summary>
		private int Direction { get; set; }
		private string RouteName { get; set; }
		private DateTime LastRecorded { get; set; }
		private LatitudeLongitude LastLocation { get; set; }
		private bool Outbound { get; set; }
	}
}
