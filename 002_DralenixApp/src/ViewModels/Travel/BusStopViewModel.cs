/*
 * Represents one bus stop for lists and maps, built from whichever API or account model supplied
 * it. The static Convert overloads map each source onto the same shape: code, name, a locality,
 * indicator or bearing label from StringHelper, coordinates, and a BusStopViewType marking whether
 * the stop starts, ends or sits inside a route. Where isFirst and isLast are given, IsMiddle is
 * true only when both are false, so a one-stop route is both start and end. The departure,
 * saved-stop and booking-location conversions leave Type null. Of the properties declared here,
 * only IsNextStop and AlertOnly notify bound views when changed.
 */
using System;
using Dralenix.App.Extensions;
using Dralenix.App.Location.Models;
using Dralenix.App.Services.Helpers;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.Api.Response.NextStop;
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.Services.Utils;
using Humanizer;
using Xamarin.Forms;

namespace Dralenix.App.ViewModels.Travel
{
    public class BusStopViewModel
    : BaseViewModelExtendable
    {
        private bool isNextStop;
        private bool alertOnly;

        public BusStopViewModel()
        {

        }

        public string Atcocode { get; set; }
        public string Name { get; set; }
        public string LocalityIndicatorOrBearing { get; set; }
        public BusStopViewType Type { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public bool IsNextStop
        {
            get => isNextStop;
            set
            {
                isNextStop = value;
                RaisePropertyChanged(() => IsNextStop);
            }
        }

        public bool AlertOnly
        {
            get => alertOnly;
            set
            {
                alertOnly = value;
                RaisePropertyChanged(() => AlertOnly);
            }
        }

        /// <summary>
        /// Copies the coordinates straight from the summary without LocationModel. Example: isFirst
        /// true and isLast false give IsStart true, IsEnd false and IsMiddle false.
        /// </summary>
        public static BusStopViewModel Convert(RoutePlanBusStopSummary x , bool isFirst , bool isLast , bool canBook)
        {
            return new BusStopViewModel
            {
                Atcocode = x.AtcoCode,
                Name = x.Name ,
                LocalityIndicatorOrBearing = StringHelper.LocalityIndicatorOrBearing(x.Locality, x.Indicator, x.Bearing) ,
                Latitude = x.Latitude,
                Longitude = x.Longitude,
                Type = new BusStopViewType
                {
                    IsStart = isFirst ,
                    IsEnd = isLast ,
                    IsMiddle = (isFirst == false && isLast == false)
                }
            };
        }

        /// <summary>
        /// Tries the full mapping first; if anything in it throws, the exception is caught and the
        /// stop is rebuilt below without coordinates.
        /// </summary>
        public static BusStopViewModel Convert(JourneyPatternModel x, bool isFirst, bool isLast)
        {
            try
            {
                LocationModel location = new LocationModel(x.Location.Latitude, x.Location.Longitude);

                return new BusStopViewModel
                {
                    Atcocode = x.AtcoCode,
                    Name = x.Name,
                    LocalityIndicatorOrBearing = StringHelper.LocalityIndicatorOrBearing(x.Locality, x.Indicator, x.Bearing),
                    Type = new BusStopViewType
                    {
                        IsStart = isFirst,
                        IsEnd = isLast,
                        IsMiddle = (isFirst == false && isLast == false)
                    },
                    Latitude = location.Latitude,
                    Longitude = location.Longitude
                };
            }
            catch (Exception ex)
            {
                var stop = ex.Message;
            }

            // Same fields as the first attempt except the coordinates, so Latitude and Longitude
            // keep their default of 0 on this path.
            return new BusStopViewModel
            {
                Atcocode = x.AtcoCode,
                Name = x.Name,
                LocalityIndicatorOrBearing = StringHelper.LocalityIndicatorOrBearing(x.Locality, x.Indicator, x.Bearing),
                Type = new BusStopViewType
                {
                    IsStart = isFirst,
                    IsEnd = isLast,
                    IsMiddle = (isFirst == false && isLast == false)
                }
            };
        }

        /// <summary>
        /// The details object holds flat latitude and longitude fields, which are passed through
        /// LocationModel and read back from it.
        /// </summary>
        public static BusStopViewModel Convert(BusStopDetails x , bool isFirst, bool isLast)
        {
            LocationModel location = new LocationModel(x.Latitude, x.Longitude);

            return new BusStopViewModel
            {
                Atcocode = x.AtcoCode ,
                Name = x.Name ,
                LocalityIndicatorOrBearing = StringHelper.LocalityIndicatorOrBearing(x.Locality, x.Indicator, x.Bearing) ,
                Type = new BusStopViewType
                {
                    IsStart = isFirst ,
                    IsEnd = isLast ,
                    IsMiddle = (isFirst == false && isLast == false)
                } ,
                Latitude = location.Latitude , 
                Longitude = location.Longitude
            };
        }

        /// <summary>
        /// A departure result carries no route position, so Type is null here and code that reads
        /// Type must allow for that.
        /// </summary>
        public static BusStopViewModel Convert(BusStopDepartureModel x)
        {
            LocationModel location = new LocationModel(x.Location.Latitude, x.Location.Longitude);

            return new BusStopViewModel
            {
                Atcocode = x.Atcocode,
                Name = x.Name,
                LocalityIndicatorOrBearing = StringHelper.LocalityIndicatorOrBearing(x.Locality, x.Indicator, x.Bearing),
                Latitude = location.Latitude,
                Longitude = location.Longitude,
                Type = null
            };
        }

        /// <summary>
        /// Uses the label already stored on the account model instead of building it again with
        /// StringHelper.
        /// </summary>
        public static BusStopViewModel Convert(Account.BusStopModel x)
        {
            LocationModel location = new LocationModel(x.Location.Latitude, x.Location.Longitude);

            return new BusStopViewModel
            {
                Atcocode = x.Atcocode,
                Name = x.Name,
                LocalityIndicatorOrBearing = x.LocalityIndicatorOrBearing ,
                Latitude = location.Latitude,
                Longitude = location.Longitude,
                Type = null
            };
        }

        /// <summary>
        /// The label is built from locality and indicator with no bearing, and no coordinates are
        /// copied, so Latitude and Longitude stay 0.
        /// </summary>
        public static BusStopViewModel Convert(BookingLocation x)
        {
            return new BusStopViewModel
            {
                Atcocode = x.Atcocode ,
                Name = x.Name ,
                LocalityIndicatorOrBearing = StringHelper.LocalityIndicatorOrBearing(x.Locality, x.Indicator, null),
                Type = null
            };
        }

        /// <summary>
        /// Set only by the four-argument JourneyPatternModel overload below; every other conversion
        /// leaves these three null.
        /// </summary>
        public string StopType { get; set; }
        public string BusStopType { get; set; }
        public string TimingStatus { get; set; }

        /// <summary>
        /// Like the three-argument JourneyPatternModel overload but without a catch, so an
        /// exception while reading the location reaches the caller; it also copies the stop, bus
        /// stop and timing status strings.
        /// </summary>
        public static BusStopViewModel Convert(JourneyPatternModel x, bool isFirst, bool isLast, bool canBook)
        {
            LocationModel location = new LocationModel(x.Location.Latitude, x.Location.Longitude);

            return new BusStopViewModel {
                Atcocode = x.AtcoCode,
                Name = x.Name ,
                LocalityIndicatorOrBearing = StringHelper.LocalityIndicatorOrBearing(x.Locality, x.Indicator, x.Bearing) ,
                Type = new BusStopViewType
                {
                    IsStart = isFirst ,
                    IsEnd = isLast ,
                    IsMiddle = (isFirst == false && isLast == false)
                } ,
                Latitude = location.Latitude ,
                Longitude = location.Longitude ,
                StopType = x.StopType ,
                BusStopType = x.BusStopType ,
                TimingStatus = x.TimingStatus
            };
        }

        /// <summary>
        /// Coordinates come from Lat and Lon on this model, and no label is built, so
        /// LocalityIndicatorOrBearing stays null.
        /// </summary>
        public static BusStopViewModel Convert(NextStop.Models.BusStopModel x, bool isFirst, bool isLast, bool canBook)
        {
            LocationModel location = new LocationModel(x.Location.Lat, x.Location.Lon);

            return new BusStopViewModel {
                Atcocode = x.Atcocode,
                Name = x.Name ,
                Type = new BusStopViewType
                {
                    IsStart = isFirst ,
                    IsEnd = isLast ,
                    IsMiddle = (isFirst == false && isLast == false)
                } ,
                Latitude = location.Latitude ,
                Longitude = location.Longitude
            };
        }
    }
}
