/*
 * Tracks a vehicle along an ordered stop list and decides which stop index it is at, extending
 * WatcherService so each update also runs the base geofence checks. UpdateLocation keeps a short
 * location history, then LocationUpdatedEvent calls FindClosestStop. FindClosestStop picks the
 * nearest stop within a cap, advances once the vehicle has made enough progress toward the
 * following stop, re-searches when the vehicle is far off, or wraps to index 0 on a list whose
 * last stop repeats the first's Atcocode. CurrentPosition and canMoveToNextStop carry this state
 * between updates, and NextStopChanged reports changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dralenix.NextStop.Extensions;
using Dralenix.NextStop.Models;
using Dralenix.NextStop.Utils;

namespace Dralenix.NextStop
{
    public interface INextStopService
    {
        LocationModel CurrentLocation { get; }
        BusStopModel CurrentStopApproching { get; }
        BusStopModel NextStop { get; }
        BusStopDistanceModel ClosestStopDetails { get; }
        event EventHandler<NextStopChangeEvent> NextStopChanged;
        event EventHandler<GeoFenceEvent> Entered;
        event EventHandler<GeoFenceEvent> Exited;
        event EventHandler<GeoFenceEvent> IsAtStop;
        void Reset();
        void UpdateLocation(double lat, double lon);
        BusStopDistanceModel ClostestStop(double lat, double lon);
        double DistanceCloseToCurrentStopBeforeAllowedToCheckForNextStop { get; set; }
        double AmountToDetermineGoingTheWrongWay { get; set; }
        double DistanceAfterCurrentStopBeforeAnnouncingNextStop { get; set; }
        double DistanceAfterCurrentStopBeforeAnnouncingNextStopWhenCircular { get; set; }
        double DistanceBeforeAllowedToMarkAsClosestStop { get; set; }
        double GeoFenceDistance { get; set; }
    }


    /// <summary>
    /// Reset, UpdateLocation and CurrentLocation hide the base members rather than override them,
    /// so calls through a WatcherService or IWatcherService reference run the base versions, which
    /// skip the next-stop logic; base and derived each keep their own location history.
    /// </summary>
    public class NextStopService : WatcherService, INextStopService
    {
        /// <summary>
        /// Returns to the searching state: index -1 makes the next update pick the nearest stop
        /// afresh, and listeners get Changed with no announcement. prevCloseDist and
        /// canMoveToNextStop keep their values.
        /// </summary>
        public void Reset()
        {
            CurrentPosition = -1;
            locations = new List<LocationModel>();
            NextStopChanged?.Invoke(this, new NextStopChangeEvent { AnnounceChange = false, Changed = true, CurrentPosition = CurrentPosition });
            ClosestStopDetails = null;
        }

        /// <summary>
        /// Distances are in metres, matching DistanceUtil; AmountToDetermineGoingTheWrongWay is a
        /// multiplier on the gap between the current and the following stop.
        /// </summary>
        public double DistanceCloseToCurrentStopBeforeAllowedToCheckForNextStop { get; set; }
        public double AmountToDetermineGoingTheWrongWay { get; set; }
        public double DistanceAfterCurrentStopBeforeAnnouncingNextStop { get; set; }
        public double DistanceAfterCurrentStopBeforeAnnouncingNextStopWhenCircular { get; set; }
        public double DistanceBeforeAllowedToMarkAsClosestStop { get; set; }

        public event EventHandler<NextStopChangeEvent> NextStopChanged;

        private List<BusStopModel> BusStops { get; set; }

        private double geoFenceDistance;
        private List<LocationModel> locations;
        private double minimumGeofenceDistance = 10;
        /// <summary>
        /// Index of the tracked stop in BusStops, or -1 while no stop within
        /// DistanceBeforeAllowedToMarkAsClosestStop has been found.
        /// </summary>
        private int CurrentPosition = -1;
        private int nextStopPosition = 1000;
        private double prevCloseDist = -1;
        private double distToClosestPosition;
        /// <summary>
        /// Armed after a search or once the vehicle comes within
        /// DistanceCloseToCurrentStopBeforeAllowedToCheckForNextStop of the current stop; the index
        /// advances only while this is armed, and each advance disarms it.
        /// </summary>
        private bool canMoveToNextStop;

        public NextStopService(List<BusStopModel> busStops) : base(busStops)
        {
            DistanceCloseToCurrentStopBeforeAllowedToCheckForNextStop = 80;
            AmountToDetermineGoingTheWrongWay = 2;
            DistanceAfterCurrentStopBeforeAnnouncingNextStop = 30;
            DistanceAfterCurrentStopBeforeAnnouncingNextStopWhenCircular = 30;
            DistanceBeforeAllowedToMarkAsClosestStop = 400;

            BusStops = busStops;
            locations = new List<LocationModel>();
            // The base constructor already ran WatcherService.Reset; this call runs the derived
            // Reset, so CurrentPosition starts at -1.
            Reset();
        }

        public NextStopService(List<BusStopModel> busStops, bool useGeofenceTolerance) : base(busStops, useGeofenceTolerance)
        {
            DistanceCloseToCurrentStopBeforeAllowedToCheckForNextStop = 80;
            AmountToDetermineGoingTheWrongWay = 2;
            DistanceAfterCurrentStopBeforeAnnouncingNextStop = 30;
            DistanceAfterCurrentStopBeforeAnnouncingNextStopWhenCircular = 30;
            DistanceBeforeAllowedToMarkAsClosestStop = 400;

            BusStops = busStops;
            locations = new List<LocationModel>();
            Reset();
        }

        /// <summary>
        /// Null while searching, or when the index is past the end of the list.
        /// </summary>
        public BusStopModel CurrentStopApproching
        {
            get
            {
                if (CurrentPosition == -1)
                {
                    return null;
                }

                if (BusStops.Count <= CurrentPosition)
                {
                    return null;
                }

                return BusStops[CurrentPosition];
            }
        }

        public BusStopModel NextStop
        {
            get
            {
                if (CurrentPosition == -1)
                {
                    return null;
                }

                var ns = BusStops.Count > CurrentPosition + 1 ? BusStops[CurrentPosition + 1] : null;

                if (ns != null && BusStops.Count == CurrentPosition + 1 && ns.Atcocode == BusStops[0].Atcocode)
                {
                    return BusStops[1];
                }

                return ns;
            }
        }

        public LocationModel CurrentLocation => locations?.LastOrDefault();

        public void UpdateLocation(double lat, double lon)
        {
            // Trimming happens before the add, so the history is capped at 21 fixes: with 21
            // stored, one is removed and the new fix makes 21 again.
            while(locations.Count > 20)
            {
                locations.RemoveAt(0);
            }


            locations.Add(new LocationModel { Lat = lat, Lon = lon });

            if (BusStops != null && BusStops.Any())
            {
                // Stop tracking runs before the geofence checks. Neither runs when there are no
                // stops, although the fix is still recorded.
                LocationUpdatedEvent();
                GeoFence(lat, lon);
            }
        }

        void LocationUpdatedEvent()
        {
            var changed = false;
            var annouceChange = false;
            var index = -1;
            try
            {
                // Any exception from FindClosestStop is swallowed and leaves index at -1, so
                // nothing is reported; any state it changed before throwing, such as
                // CurrentPosition, is kept.
                index = FindClosestStop(out changed, out annouceChange);
            }
            catch (Exception)
            {
            }

            if (index > -1 && changed)
            {
                // First reported change: it stores distToClosestPosition, which SetClostestStop
                // writes only when a stop after index 0 wins, and reports without the bounds check
                // or the handler guard used below.
                if (prevCloseDist < 0)
                {
                    prevCloseDist = distToClosestPosition;
                    NextStopChanged?.Invoke(this, new NextStopChangeEvent { AnnounceChange = annouceChange, Changed = changed, CurrentPosition = CurrentPosition });
                }
                else
                {
                    if (index < BusStops.Count)
                    {
                        try
                        {
                            // The event carries the index that FindClosestStop already set, so the
                            // assignment after it leaves the value unchanged; a handler that
                            // throws here is swallowed.
                            NextStopChanged?.Invoke(this, new NextStopChangeEvent { AnnounceChange = annouceChange, Changed = changed, CurrentPosition = CurrentPosition });
                            CurrentPosition = index;
                        }
                        catch (Exception)
                        {

                        }
                    }

                    prevCloseDist = distToClosestPosition;
                }
            }
        }


        /// <summary>
        /// Works on the newest fix in locations, so at least one fix must exist. It returns the
        /// tracked index, sets changed when the index moved or was re-searched, and sets
        /// annouceChange only on a forward advance or a wrap to 0.
        /// </summary>
        int FindClosestStop(out bool changed, out bool annouceChange, double fakeLat = 0.0, double fakeLon = 0.0)
        {
            changed = false;
            annouceChange = false;

            var closestStop = -1;
            var bestDist = 0.0;
            var currentLat = CurrentLocation.Lat;
            var currentLon = CurrentLocation.Lon;
            if (BusStops != null)
            {
                // Searching: the nearest stop within DistanceBeforeAllowedToMarkAsClosestStop
                // becomes tracked and the index is armed at once. If no stop is that close, the
                // index stays -1 and the next fix tries again.
                if (CurrentPosition == -1)
                {
                    SetClostestStop(BusStops, currentLat, currentLon, ref bestDist, ref closestStop);

                    if (closestStop > -1)
                    {
                        CurrentPosition = closestStop;
                        nextStopPosition = closestStop + 1;
                        canMoveToNextStop = true;
                        changed = true;
                    }
                    else
                    {
                        annouceChange = false;
                    }
                }
                else
                {
                    var circular = false;
                    LocationModel prevStop = null;
                    if (CurrentPosition > 0)
                    {
                        prevStop = BusStops[CurrentPosition - 1].Location;
                    }

                    var currStop = BusStops[CurrentPosition].Location;
                    var nextStop = BusStops.Count > (CurrentPosition + 1) ? BusStops[CurrentPosition + 1].Location : null;
                    // When there is no following stop, a last stop whose Atcocode matches the
                    // first marks a loop. Index 1 is then used as the following stop, because
                    // index 0 is the same stop as the last.
                    if (nextStop == null && BusStops[BusStops.Count - 1].Atcocode == BusStops[0].Atcocode)
                    {
                        circular = true;
                        nextStop = BusStops[1].Location;
                    }

                    if (nextStop != null)
                    {
                        var distBetweenCurrentAndNextStops = DistanceUtil.calculateDistance(currStop.Lat, currStop.Lon, nextStop.Lat, nextStop.Lon);

                        var distCurrentNextStop = DistanceUtil.calculateDistance(currentLat, currentLon, nextStop.Lat, nextStop.Lon);
                        var distCurrentStop = DistanceUtil.calculateDistance(currentLat, currentLon, currStop.Lat, currStop.Lon);


                        if (!canMoveToNextStop)
                        {
                            // To move onto the next stop
                            if (DistanceUtil.calculateDistance(currentLat, currentLon, currStop.Lat, currStop.Lon) <= DistanceCloseToCurrentStopBeforeAllowedToCheckForNextStop)
                            {
                                canMoveToNextStop = true;
                            }
                            else if (distCurrentStop > (distBetweenCurrentAndNextStops * AmountToDetermineGoingTheWrongWay))
                            {
                                // Wrong way: the vehicle is farther from the current stop than the
                                // factor times the stop gap, e.g. with stops 150 m apart and
                                // factor 2 this triggers beyond 300 m. The nearest stop within the
                                // cap replaces the index, or -1 if there is none, which returns
                                // the service to searching.
                                SetClostestStop(BusStops, currentLat, currentLon, ref bestDist, ref closestStop);

                                CurrentPosition = closestStop;
                                nextStopPosition = closestStop + 1;
                                changed = true;
                                canMoveToNextStop = true;
                                return CurrentPosition;
                            }

                        }
                        // Progress is how much nearer the vehicle is to the following stop than
                        // the current stop is. With stops 500 m apart and the vehicle 460 m from
                        // the following stop, 500 - 460 = 40 exceeds 30 and the index advances; at
                        // 480 m it does not.
                        if (canMoveToNextStop && (distBetweenCurrentAndNextStops - distCurrentNextStop) > DistanceAfterCurrentStopBeforeAnnouncingNextStop)
                        {
                            if (!circular)
                            {
                                CurrentPosition++;
                                nextStopPosition = CurrentPosition + 1;

                                canMoveToNextStop = false;
                                changed = true;
                                annouceChange = true;
                            }
                            else if ((distBetweenCurrentAndNextStops - distCurrentNextStop) > DistanceAfterCurrentStopBeforeAnnouncingNextStopWhenCircular)
                            {
                                // Loop case: jumps straight to index 1 and disarms, but sets
                                // neither changed nor annouceChange, so no event is raised for
                                // this move.
                                CurrentPosition = 1;
                                nextStopPosition = 2;

                                canMoveToNextStop = false;
                            }
                        }
                        else if (distCurrentStop > (distBetweenCurrentAndNextStops * AmountToDetermineGoingTheWrongWay))
                        {
                            // Armed but not progressing, and beyond the wrong-way distance: same
                            // re-search as above.
                            SetClostestStop(BusStops, currentLat, currentLon, ref bestDist, ref closestStop);

                            CurrentPosition = closestStop;
                            nextStopPosition = closestStop + 1;
                            changed = true;
                            canMoveToNextStop = true;
                            return CurrentPosition;
                        }

                    }
                    else if (circular)
                    {
                        CurrentPosition = 0;
                    }

                    // Reaching the closing stop of a loop, whose Atcocode matches index 0, wraps
                    // the index to 0 and announces it. E.g. when index 7 repeats index 0's
                    // Atcocode, advancing from 6 to 7 turns the index into 0.
                    if (CurrentPosition > 0 && BusStops[CurrentPosition].Atcocode == BusStops[0].Atcocode)
                    {
                        changed = true;
                        annouceChange = true;

                        CurrentPosition = 0;
                        canMoveToNextStop = false;
                    }
                }
            }


            return CurrentPosition;
        }

        /// <summary>
        /// Keeps the nearest stop closer than DistanceBeforeAllowedToMarkAsClosestStop. dist always
        /// starts from stop 0's distance even when stop 0 is beyond the cap, so later stops must
        /// beat that as well, and position keeps its incoming value if no stop qualifies. With the
        /// 400 m default, stop 0 at 500 m and stop 1 at 300 m gives 1; 0 at 100 m and 1 at 150 m
        /// gives 0.
        /// </summary>
        private void SetClostestStop(List<BusStopModel> JP, double lat, double lon, ref double dist, ref int position)
        {
            for (var i = 0; i < JP.Count; i++)
            {
                if (i == 0)
                {
                    dist = DistanceUtil.calculateDistance(lat, lon, JP[i].Location.Lat, JP[i].Location.Lon);
                    if (dist < DistanceBeforeAllowedToMarkAsClosestStop)
                    {
                        position = i;
                    }
                }
                else
                {
                    double distanceToStop = DistanceUtil.calculateDistance(lat, lon, JP[i].Location.Lat, JP[i].Location.Lon);
                    if (distanceToStop < dist && distanceToStop < DistanceBeforeAllowedToMarkAsClosestStop)
                    {
                        dist = distanceToStop;
                        distToClosestPosition = dist;
                        position = i;
                    }
                }
            }
        }
    }
}
