/*
 * Raises geofence events per stop as location fixes arrive. UpdateLocation keeps a capped history
 * of fixes, then GeoFence measures the distance to every stop and uses each stop's own HasEntered
 * and GeoFenceStatus to fire Entered and Exited on crossings rather than on every fix, and
 * IsAtStop when very close. Entry and exit radii can differ per stop, which gives a band where the
 * state holds, and the optional tolerance shrinks only the entry radius.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dralenix.NextStop.Extensions;
using Dralenix.NextStop.Models;
using Dralenix.NextStop.Utils;

namespace Dralenix.NextStop
{
    public interface IWatcherService
    {
        LocationModel CurrentLocation { get; }
        BusStopDistanceModel ClosestStopDetails { get; }

        event EventHandler<GeoFenceEvent> Entered;
        event EventHandler<GeoFenceEvent> Exited;
        event EventHandler<GeoFenceEvent> IsAtStop;

        void Reset();
        void UpdateLocation(double lat, double lon);

        BusStopDistanceModel ClostestStop(double lat, double lon);

        double GeoFenceDistance { get; set; }
        double IsAtStopDistance { get; set; }
    }

    public class WatcherService : IWatcherService
    {
        List<BusStopModel> BusStops { get; set; }

        public LocationModel CurrentLocation => locations?.LastOrDefault();

        public BusStopDistanceModel ClosestStopDetails { get; internal set; }

        public bool UseGeofenceTolerance { get; set; }
        public double GeoFenceDistance { get; set; }
        public double IsAtStopDistance { get; set; }

        public event EventHandler<GeoFenceEvent> Entered;
        public event EventHandler<GeoFenceEvent> Exited;
        public event EventHandler<GeoFenceEvent> IsAtStop;

        List<LocationModel> locations;

        public WatcherService(List<BusStopModel> busStops)
        {
            GeoFenceDistance = 200;
            IsAtStopDistance = 6;

            BusStops = busStops;
            locations = new List<LocationModel>();

            UseGeofenceTolerance = true;

            Reset();
        }

        public WatcherService(List<BusStopModel> busStops, bool useGeofenceTolerance)
        {
            GeoFenceDistance = 200;
            IsAtStopDistance = 6;

            BusStops = busStops;
            locations = new List<LocationModel>();

            UseGeofenceTolerance = useGeofenceTolerance;

            Reset();
        }

        /// <summary>
        /// Clears the fix history only. HasEntered and GeoFenceStatus on the stop objects keep
        /// their values, so a stop already entered raises no new Entered until it has been exited.
        /// </summary>
        public void Reset()
        {
            locations = new List<LocationModel>();
            ClosestStopDetails = null;
        }

        public void UpdateLocation(double lat, double lon)
        {
            // Trimming before the add caps the history at 21 fixes.
            while (locations.Count > 20)
            {
                locations.RemoveAt(0);
            }

            locations.Add(new LocationModel { Lat = lat, Lon = lon });

            GeoFence(lat, lon);
        }

        internal void GeoFence(double lat, double lon)
        {
            foreach (var item in BusStops)
            {
                // The entry radius prefers GeoFenceIn and the exit radius prefers GeoFenceOut,
                // each falling back to the other and then to GeoFenceDistance when unset or not
                // positive. Example: In 50 and Out 80 enter under 50 and exit beyond 80; Out 80
                // alone makes both 80.
                var geoFenceDist = item?.GeoFenceIn > 0 ? item.GeoFenceIn.Value : (item?.GeoFenceOut > 0 ? item.GeoFenceOut.Value : GeoFenceDistance);
                var geoFenceExitDist = item?.GeoFenceOut > 0 ? item.GeoFenceOut.Value : (item?.GeoFenceIn > 0 ? item.GeoFenceIn.Value : GeoFenceDistance);
                if (item != null)
                {
                    var dist = DistanceUtil.calculateDistance(lat, lon, item.Location.Lat, item.Location.Lon);

                    // Checked before entry, so with the default radii a first fix within
                    // IsAtStopDistance raises IsAtStop and then Entered, leaving the status as
                    // Entered.
                    if (dist <= IsAtStopDistance && item.GeoFenceStatus != GeoFenceStatus.IsAtStop)
                    {
                        item.GeoFenceStatus = GeoFenceStatus.IsAtStop;
                        IsAtStop?.Invoke(this, new GeoFenceEvent { Details = new BusStopDistanceModel(item, dist) });
                    }

                    double gfd = geoFenceDist;
                    if (UseGeofenceTolerance)
                    {
                        // Tolerance shrinks the entry radius only: up to 7 m it is unchanged, up
                        // to 30 m it drops by 5, and beyond that by 10. With the default 200 m the
                        // vehicle enters under 190 m but exits only beyond 200 m.
                        gfd = geoFenceDist <= 7 ? geoFenceDist : (geoFenceDist <= 30 ? geoFenceDist - 5 : geoFenceDist - 10);
                    }

                    if (!item.HasEntered && dist < gfd)
                    {
                        item.HasEntered = true;
                        item.GeoFenceStatus = GeoFenceStatus.Entered;
                        Entered?.Invoke(this, new GeoFenceEvent { Details = new BusStopDistanceModel(item, dist) });
                    }
                    else if (item.HasEntered && dist > geoFenceExitDist)
                    {
                        // Uses the unshrunk exit radius, so a fix inside the band between the
                        // entry and exit radii changes nothing.
                        item.GeoFenceStatus = GeoFenceStatus.Exited;
                        item.HasEntered = false;

                        Exited?.Invoke(this, new GeoFenceEvent { Details = new BusStopDistanceModel(item, dist) });
                    }
                    else
                    {
                        // Reached by a stop that was not entered, or one still within its exit
                        // radius. A stop not entered that is more than 5 m beyond its exit radius
                        // goes back to NotSet, e.g. with exit 200 a fix at 203 keeps Exited and
                        // one at 210 clears it.
                        if (dist > (geoFenceExitDist + 5))
                        {
                            item.HasEntered = false;
                            item.GeoFenceStatus = GeoFenceStatus.NotSet;
                        }
                    }
                }
            }
        }

        public BusStopDistanceModel ClostestStop(double lat, double lon)
        {
            // Delegates to ToClosestStop, which has no distance cap, unlike NextStopService's own
            // search.
            return BusStops.ToClosestStop(lat, lon);
        }
    }
}
