using System.Collections.Generic;

namespace Dralenix.App.Services.Models.ApiV2.Response
{
    /// <summary>
    /// The stops near a place, nearest first.
    /// </summary>
    public class BusStopListModel
    {
        public List<BusStopDepartureModel> Items { get; set; }
    }
}
