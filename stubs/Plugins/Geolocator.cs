// Stand-in of Plugin.Geolocator (Xam.Plugin.Geolocator, not served): positions come from the
// stand-in device (Xamarin.Essentials.StandInDevice); a listener hears each move of the device.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;
using Xamarin.Essentials;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position() { }
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
        public DateTimeOffset Timestamp { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public enum ActivityType { Other, AutomotiveNavigation, Fitness, OtherNavigation }

    public class ListenerSettings
    {
        public bool AllowBackgroundUpdates { get; set; }
        public bool PauseLocationUpdatesAutomatically { get; set; } = true;
        public ActivityType ActivityType { get; set; } = ActivityType.Other;
        public bool ListenForSignificantChanges { get; set; }
        public bool DeferLocationUpdates { get; set; }
        public double? DeferralDistanceMeters { get; set; }
        public TimeSpan? DeferralTime { get; set; }
    }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position) => Position = position;
        public Position Position { get; }
    }

    public enum GeolocationError { PositionUnavailable, Unauthorized }

    public class PositionErrorEventArgs : EventArgs
    {
        public PositionErrorEventArgs(GeolocationError error) => Error = error;
        public GeolocationError Error { get; }
    }

    public class GeolocationException : Exception
    {
        public GeolocationException(GeolocationError error) : base("A geolocation error occured: " + error) => Error = error;
        public GeolocationError Error { get; }
    }

    public interface IGeolocator
    {
        bool IsListening { get; }
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }
        event EventHandler<PositionErrorEventArgs> PositionError;
        event EventHandler<PositionEventArgs> PositionChanged;
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
        Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null);
        Task<bool> StopListeningAsync();
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        static readonly Lazy<IGeolocator> current = new Lazy<IGeolocator>(() => new StandInGeolocator());
        public static IGeolocator Current => current.Value;
    }

    class StandInGeolocator : IGeolocator
    {
        public bool IsListening { get; private set; }
        public bool IsGeolocationAvailable => true;
        // Location is switched on when the device has a position to give.
        public bool IsGeolocationEnabled => StandInDevice.Location != null;
        public event EventHandler<PositionErrorEventArgs> PositionError;
        public event EventHandler<PositionEventArgs> PositionChanged;

        static Position From(Location l) =>
            l == null ? null : new Position(l.Latitude, l.Longitude) { Timestamp = l.Timestamp };

        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            var position = From(StandInDevice.Location);
            if (position == null) throw new GeolocationException(GeolocationError.PositionUnavailable);
            return Task.FromResult(position);
        }

        public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null)
        {
            // Minimum time and distance are ignored here, so every move of the device raises
            // PositionChanged; the plugin filters updates by them.
            if (!IsListening) StandInDevice.LocationChanged += OnDeviceMoved;
            IsListening = true;
            return Task.FromResult(true);
        }

        public Task<bool> StopListeningAsync()
        {
            StandInDevice.LocationChanged -= OnDeviceMoved;
            IsListening = false;
            return Task.FromResult(true);
        }

        void OnDeviceMoved(object sender, Location location) =>
            PositionChanged?.Invoke(this, new PositionEventArgs(From(location)));
    }
}
