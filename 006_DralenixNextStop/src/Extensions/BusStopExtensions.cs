/*
 * Finds the stop nearest to a coordinate with a linear scan that has no distance limit, and pairs
 * it with its distance in metres as computed by DistanceUtil.
 */
using System.Collections.Generic;
using System.Linq;
using Dralenix.NextStop.Models;
using Dralenix.NextStop.Utils;

namespace Dralenix.NextStop.Extensions
{
    public static class BusStopExtensions
    {
        public static BusStopDistanceModel ToClosestStop(this List<BusStopModel> busStops, double lat, double lon)
        {
            // A null or empty list yields null.
            if(busStops == null || !busStops.Any())
            {
                return null;
            }

            // -1 stands for "no distance yet", so the first stop always becomes the initial best.
            var dist = -1.0;
            BusStopModel stop = null;

            for(var i = 0; i < busStops.Count; i++)
            {
                var item = busStops[i];
                var d = DistanceUtil.calculateDistance(lat, lon, item.Location.Lat, item.Location.Lon);
                // Strict less-than keeps the earlier stop when two are equally near.
                if(dist == -1 || d < dist)
                {
                    dist = d;
                    stop = item;
                }
            }

            if(stop != null)
            {
                return new BusStopDistanceModel { BusStop = stop, Distance = dist };
            }

            return null;
        }
    }
}
