namespace Dralenix.App.ViewModels.Travel
{
    public class BusServiceModel
    {
        public string Name { get; set; }

        /// <summary>
        /// Live bus count for this service; no change notification.
        /// </summary>
        public int LiveBuses { get; set; }
    }
}
