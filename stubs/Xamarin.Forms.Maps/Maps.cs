// Stand-in of Xamarin.Forms.Maps (not served): Map, Pin, Position, MapSpan and Distance as plain
// Forms views and values. The geometry is computed for real on a sphere of the Earth's mean
// radius; no native map draws them, so MoveToRegion sets VisibleRegion at once.
using System;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
    public readonly struct Position : IEquatable<Position>
    {
        /// <summary>
        /// Latitude and longitude are kept as given in this stub; the Xamarin.Forms.Maps Position
        /// clamps latitude to -90..90 and longitude to -180..180.
        /// </summary>
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }

        public bool Equals(Position other) => Latitude == other.Latitude && Longitude == other.Longitude;
        public override bool Equals(object obj) => obj is Position p && Equals(p);
        public override int GetHashCode() => HashCode.Combine(Latitude, Longitude);
        public static bool operator ==(Position a, Position b) => a.Equals(b);
        public static bool operator !=(Position a, Position b) => !a.Equals(b);
    }

    public readonly struct Distance
    {
        const double MetersPerMile = 1609.344;

        public Distance(double meters) => Meters = meters;

        public double Meters { get; }
        public double Kilometers => Meters / 1000;

        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);
        public static Distance FromMiles(double miles) => new Distance(miles * MetersPerMile);
    }

    /// <summary>A region: its centre and its height and width in degrees.</summary>
    public sealed class MapSpan
    {
        const double EarthRadiusKm = 6371;

        /// <summary>
        /// The spans are kept as given here; the Xamarin.Forms.Maps MapSpan clamps latitude degrees
        /// to at most 90 and longitude degrees to at most 180, with a small positive minimum.
        /// </summary>
        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        /// <summary>The square region whose sides lie the radius away from the centre.</summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var latitudeDegrees = 2 * ToDegrees(radius.Kilometers / EarthRadiusKm);
            var longitudeDegrees = latitudeDegrees / Math.Cos(ToRadians(center.Latitude));
            return new MapSpan(center, latitudeDegrees, longitudeDegrees);
        }

        static double ToRadians(double degrees) => degrees * Math.PI / 180;
        static double ToDegrees(double radians) => radians * 180 / Math.PI;
    }

    public enum MapType { Street, Satellite, Hybrid }

    public enum PinType { Generic, Place, SavedPin, SearchResult }

    public class PinClickedEventArgs : EventArgs
    {
        public bool HideInfoWindow { get; set; }
    }

    public class Pin : Element
    {
        public string Label { get; set; }
        public string Address { get; set; }
        public Position Position { get; set; }
        public PinType Type { get; set; }

        public event EventHandler<PinClickedEventArgs> MarkerClicked;

        /// <summary>What the map does when the user taps this pin's marker.</summary>
        public bool SendMarkerClick()
        {
            var args = new PinClickedEventArgs();
            MarkerClicked?.Invoke(this, args);
            return args.HideInfoWindow;
        }
    }

    public class Map : View
    {
        public static readonly BindableProperty MapTypeProperty =
            BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);
        public static readonly BindableProperty IsShowingUserProperty =
            BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);
        public static readonly BindableProperty TrafficEnabledProperty =
            BindableProperty.Create(nameof(TrafficEnabled), typeof(bool), typeof(Map), false);

        public Map()
        {
        }

        public Map(MapSpan region)
        {
            MoveToRegion(region);
        }

        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public MapType MapType
        {
            get => (MapType)GetValue(MapTypeProperty);
            set => SetValue(MapTypeProperty, value);
        }

        public bool IsShowingUser
        {
            get => (bool)GetValue(IsShowingUserProperty);
            set => SetValue(IsShowingUserProperty, value);
        }

        public bool TrafficEnabled
        {
            get => (bool)GetValue(TrafficEnabledProperty);
            set => SetValue(TrafficEnabledProperty, value);
        }

        /// <summary>The region the map shows.</summary>
        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));
            OnPropertyChanged(nameof(VisibleRegion));
        }
    }
}
