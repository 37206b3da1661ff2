using System.Collections.Generic;

namespace Dralenix.App.Services.Models.ApiV2.Response
{
    /// <summary>
    /// Stops near a position, nearest first, each with its departures when they were asked for.
    /// </summary>
    public class BusStopListModel
    {
        public List<BusStopDepartureModel> Items { get; set; }
    }
}
