using System.Collections.Generic;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.Services.Models.ApiV2.Response
{
    /// <summary>
    /// A stop with its departures still to come today. With none, NextDeparture is the first one
    /// on a later day and LastDeparture the last one that has left; either may be null.
    /// </summary>
    public class BusStopDepartureModel
    {
        public string Atcocode { get; set; }
        public string Name { get; set; }
        public string Locality { get; set; }
        public string Indicator { get; set; }
        public string Bearing { get; set; }
        public LatitudeLongitude Location { get; set; }
        public List<BusStopDepartureItemModel> Items { get; set; }
        public BusStopDepartureItemModel NextDeparture { get; set; }
        public BusStopDepartureItemModel LastDeparture { get; set; }
    }
}
