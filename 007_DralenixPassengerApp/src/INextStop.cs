/*
 * Declares the contract for a next-stop feature: a current position, one-off and continuous
 * location reads, and starting or stopping next-stop tracking over a list of bus stops.
 * Implementations expose the service, the stop list and the most recent result as settable
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dralenix.App.Location.Models;
using Dralenix.App.Models;
using Dralenix.NextStop;
using Dralenix.NextStop.Models;

using Plugin.Geolocator.Abstractions;

namespace Dralenix.PassengerApp
{
    public interface INextStop
    {
        Position CurrentPosition { get; set; }

        Task<Dralenix.App.Location.Models.LocationModel> GetLastLocationAsync(int timeout = 10);
        bool IsLocationListening();
        Task<bool> StartLocationListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null);
        Task<bool> StopLocationListeningAsync();

        NextStopService NextStopService { get; set; }
        List<BusStopModel> BusStops { get; set; }
        NextStopResult RecentStop { get; set; }

        Task<bool> StartNextStop(List<BusStopModel> busStops);
        Task<bool> StopNextStop();
    }
}
