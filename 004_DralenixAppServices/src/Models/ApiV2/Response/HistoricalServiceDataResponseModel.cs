using System;
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.ApiV2.Response
{
    /// <summary>
    /// Occupancy seen at each place along the route, per time slot.
    /// </summary>
    public class HistoricalServiceDataResponseModel
    {
        public Dictionary<DateTime, List<HistoricalOccupancyItemModel>> Data { get; set; }
    }

    public class HistoricalOccupancyItemModel
    {
        public HistoricalLocationModel Location { get; set; }
        public OccupancyItemModel Occupancy { get; set; }
    }

    public class HistoricalLocationModel
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
