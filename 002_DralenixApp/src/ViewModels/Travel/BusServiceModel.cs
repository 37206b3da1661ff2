/*
 * Flat record for a bus service, filled either property by property or by copying a
 * BusServiceItemViewModel together with a region id.
 */
namespace Dralenix.App.ViewModels.Travel
{
    public class BusServiceModel
    {
        public BusServiceModel()
        {
        }

        /// <summary>
        /// A service saved as a favourite, in the region it was saved in.
        /// </summary>
        public BusServiceModel(BusServiceItemViewModel service, int? regionId)
        {
            // LiveBuses is not copied and stays 0. RegionId is null when no region is passed.
            Name = service.Name;
            Service = service.Service;
            Description = service.Description;
            TicketerCode = service.TicketerCode;
            RegionId = regionId;
        }

        public string Name { get; set; }

        public int LiveBuses { get; set; }

        public string Service { get; set; }
        public string Description { get; set; }
        public string TicketerCode { get; set; }
        public int? RegionId { get; set; }
    }
}
