using Dralenix.App.Location.Models;

namespace Dralenix.App.ViewModels.Account
{
    /// <summary>
    /// A bus stop the user saved as a favourite, in the region it was saved in.
    /// </summary>
    public class BusStopModel
    {
        public BusStopModel()
        {
        }

        public BusStopModel(string atcocode, string name, LocationModel location, int? regionId)
        {
            Atcocode = atcocode;
            Name = name;
            Location = location;
            RegionId = regionId;
        }

        public string Atcocode { get; set; }
        public string Name { get; set; }
        public string LocalityIndicatorOrBearing { get; set; }
        public LocationModel Location { get; set; }
        public int? RegionId { get; set; }
    }
}
