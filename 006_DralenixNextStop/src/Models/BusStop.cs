/*
 * Data types shared by the services: a stop with its location and mutable geofence state, a stop
 * paired with a distance, and the event payloads raised on next-stop changes and geofence
 * crossings.
 */
using System;

namespace Dralenix.NextStop.Models
{
    public class BusStopModel
    {
        public string Atcocode { get; set; }
        public string Name { get; set; }
        public LocationModel Location { get; set; }

        /// <summary>
        /// Optional radii in metres; WatcherService.GeoFence uses either one only when it is above
        /// zero, otherwise falling back to the other one or to GeoFenceDistance.
        /// </summary>
        public int? GeoFenceIn { get; set; }
        public int? GeoFenceOut { get; set; }

        /// <summary>
        /// Rewritten by WatcherService.GeoFence on every update, so a stop list shared between
        /// service instances shares this state.
        /// </summary>
        public GeoFenceStatus GeoFenceStatus { get; set; }

        public bool HasEntered { get; set; }
    }

    public class BusStopDistanceModel
    {
        public BusStopDistanceModel() { }
        public BusStopDistanceModel(BusStopModel item, double distance)
        {
            BusStop = item;
            Distance = distance;
        }

        public double Distance { get; set; }
        public BusStopModel BusStop { get; set; }
    }

    public class LocationModel
    {
        public double Lat { get; set; }
        public double Lon { get; set; }
    }

    public class NextStopChangeEvent : EventArgs
    {
        public bool Changed { get; set; }
        public bool AnnounceChange { get; set; }
        /// <summary>
        /// Index into the stop list; Reset reports -1.
        /// </summary>
        public int CurrentPosition { get; set; }
    }
    public class GeoFenceEvent : EventArgs
    {
        public BusStopDistanceModel Details { get; set; }
    }

    public enum GeoFenceStatus
    {
        NotSet = 0,
        Entered = 1,
        IsAtStop = 2,
        LeftStop = 3,
        Exited = 4
    }
}
