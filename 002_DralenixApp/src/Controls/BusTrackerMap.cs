/*
 * Extends the Xamarin.Forms map with bindable properties for route lines, pins, centre, offset and
 * zoom padding, plus geometry helpers that frame a set of positions. MoveToRegionWithZoom is the
 * entry point for framing. It can pad each position outward by ExtraDistanceOnZoom kilometres
 * through GetBoundingCoords and MaxLatLongOnBearing. It then reduces the points to one MapSpan in
 * FromPositions and moves the map on the main thread. MapMoved forwards camera changes to the
 * bound zoom and move commands. The pin subclasses carry extra identifiers for bus, journey and
 * stop markers, and WaypointGroup holds one coloured line of route positions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dralenix.App.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Position = Xamarin.Forms.Maps.Position;

namespace Dralenix.App.Controls
{
    public class BusTrackerMap : Map
    {
        /// <summary>
        /// Frames the box spanning latitudes 49.95 to 58.83 and longitudes -12.84 to 4.95. The
        /// padding check reads ExtraDistanceOnZoom when the queued move runs, not when the
        /// constructor is called.
        /// </summary>
        public BusTrackerMap()
        {
            MoveToRegionWithZoom(new List<Position> {
                new Position(58.745407,4.9108887),
                new Position(49.95122,4.954834),
                new Position(49.979488,-12.755127),
                new Position(58.825118,-12.843018)
            });
        }

        /// <summary>
        /// Starts at the given span and skips the default framing done by the parameterless
        /// constructor.
        /// </summary>
        public BusTrackerMap(MapSpan ms) : base(ms)
        {
        }

        /// <summary>
        /// Writes the new collection back through the property. BindableObject ignores a value
        /// equal to the current one, so this assignment does not fire the handler a second time.
        /// </summary>
        private static void RouteCoordinatesPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (BusTrackerMap)bindable;
            var newCoords = (ObservableCollection<WaypointGroup>)newValue;
            control.RouteCoordinates = newCoords;
        }

        /// <summary>
        /// Two-way, so a binding source sees a collection replaced on the control. The default
        /// collection is created once with the property and is the same instance for every map
        /// until a value is set.
        /// </summary>
        public static BindableProperty RouteCoordinatesProperty =
            BindableProperty.Create(
                propertyName: "RouteCoordinates",
                returnType: typeof(ObservableCollection<WaypointGroup>),
                declaringType: typeof(BusTrackerMap),
                defaultValue: new ObservableCollection<WaypointGroup>(),
                defaultBindingMode: BindingMode.TwoWay,
                validateValue: null,
                propertyChanged: RouteCoordinatesPropertyChanged
            );

        /// <summary>
        /// Receives the zoom value passed to MapMoved. An unbound (null) command is skipped there.
        /// </summary>
        public Command<double> ZoomChangedCommand
        {
            get => (Command<double>)GetValue(ZoomChangedCommandProperty);
            set => SetValue(ZoomChangedCommandProperty, value);
        }

        public Command<Position> MapMovedCommand
        {
            get => (Command<Position>)GetValue(MapMovedCommandProperty);
            set => SetValue(MapMovedCommandProperty, value);
        }

        /// <summary>
        /// Like the route handler, it casts the incoming value and assigns it back to the property,
        /// which raises no further change.
        /// </summary>
        private static void MapCentrePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (BusTrackerMap)bindable;
            var value = (Position)newValue;
            control.MapCentre = value;
        }

        public static BindableProperty MapMovedCommandProperty =
            BindableProperty.Create(
                nameof(MapMovedCommand),
                typeof(Command<Position>),
                typeof(BusTrackerMap),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay
            );

        public static BindableProperty ZoomChangedCommandProperty =
            BindableProperty.Create(
                nameof(ZoomChangedCommand),
                typeof(Command<double>),
                typeof(BusTrackerMap),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay
            );


        /// <summary>
        /// The default list is created once and is the same instance for every map until
        /// BusLocations is set.
        /// </summary>
        public static readonly BindableProperty BusLocationsProperty =
            BindableProperty.Create(
                propertyName: "BusLocations",
                returnType: typeof(List<BusPin>),
                declaringType: typeof(BusTrackerMap),
                defaultValue: new List<BusPin>(),
                defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// An x/y offset pair. (0, 0) is both the default and the state that ResetOffsetCenter
        /// restores.
        /// </summary>
        public static readonly BindableProperty OffsetCentreProperty =
            BindableProperty.Create(
                propertyName: "OffsetCentre",
                returnType: typeof(Tuple<float, float>),
                declaringType: typeof(BusTrackerMap),
                defaultValue: Tuple.Create(0.0f, 0.0f),
                defaultBindingMode: BindingMode.OneWay);

        public static BindableProperty MapCentreProperty =
            BindableProperty.Create(
                nameof(MapCentre),
                typeof(Position),
                typeof(BusTrackerMap),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay,
                validateValue: null,
                propertyChanged: MapCentrePropertyChanged);

        /// <summary>
        /// Distance in kilometres that MoveToRegionWithZoom adds around each framed position; the
        /// unit follows from the 6371 divisor in MaxLatLongOnBearing. Null or 0 turns the padding
        /// off.
        /// </summary>
        public static readonly BindableProperty ExtraDistanceOnZoomProperty =
            BindableProperty.Create(
                nameof(ExtraDistanceOnZoom),
                typeof(double?),
                typeof(BusTrackerMap),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay);

        public Tuple<float, float> OffsetCentre
        {
            get => (Tuple<float, float>)GetValue(OffsetCentreProperty);
            set => SetValue(OffsetCentreProperty, value);
        }

        public double? ExtraDistanceOnZoom
        {
            get => (double?)GetValue(ExtraDistanceOnZoomProperty);
            set => SetValue(ExtraDistanceOnZoomProperty, value);
        }

        public ObservableCollection<WaypointGroup> RouteCoordinates
        {
            get => (ObservableCollection<WaypointGroup>)GetValue(RouteCoordinatesProperty);
            set => SetValue(RouteCoordinatesProperty, value);
        }

        public Position MapCentre
        {
            get => (Position)GetValue(MapCentreProperty);
            set => SetValue(MapCentreProperty, value);
        }

        public List<BusPin> BusLocations
        {
            get => (List<BusPin>)GetValue(BusLocationsProperty);
            set => SetValue(BusLocationsProperty, value);
        }

        public static readonly BindableProperty StartEndProperty =
            BindableProperty.Create(
                "StartEndLocations",
                typeof(List<JourneyPin>),
                typeof(BusTrackerMap),
                defaultValue: new List<JourneyPin>()
            );
        public List<JourneyPin> StartEnd
        {
            get => (List<JourneyPin>)GetValue(StartEndProperty);
            set => SetValue(StartEndProperty, value);
        }

        public static readonly BindableProperty BusStopsProperty =
            BindableProperty.Create(
                propertyName: "BusStops",
                returnType: typeof(List<BusStopPin>),
                declaringType: typeof(BusTrackerMap),
                defaultValue: new List<BusStopPin>()
            );

        public List<BusStopPin> BusStops
        {
            get => (List<BusStopPin>)GetValue(BusStopsProperty);
            set => SetValue(BusStopsProperty, value);
        }

        /// <summary>
        /// The work is queued with an un-awaited main-thread call, so the region change may happen
        /// after this method returns.
        /// </summary>
        public void MoveToRegionWithZoom(List<Position> positions)
        {
            Device.InvokeOnMainThreadAsync(() =>
            {
                // Padded path. Each position becomes the four diagonal corners from
                // GetBoundingCoords, so n positions give 4n points. Each side of the box moves out
                // by about 0.71 of the distance, for example about 7.07 km for 10 km.
                if (ExtraDistanceOnZoom.HasValue && ExtraDistanceOnZoom != 0)
                {
                    var pos = new List<Position>();
                    foreach (var position in positions)
                    {
                        pos.AddRange(GetBoundingCoords(position.Latitude, position.Longitude, ExtraDistanceOnZoom.Value));
                    }
                    MoveToRegion(FromPositions(pos));
                    return;
                }
                // Unpadded path frames the positions exactly, so a single position gives a span of
                // zero height and width.
                MoveToRegion(FromPositions(positions));
            });
        }

        /// <summary>
        /// Builds the smallest latitude/longitude box around the positions and returns a span
        /// centred on it. Example: (50, -12) and (58, 4) give centre (54, -4) with spans of 8
        /// degrees latitude and 16 degrees longitude. The extremes only become real values once at
        /// least one position is seen.
        /// </summary>
        private MapSpan FromPositions(IEnumerable<Position> positions)
        {
            var minLat = double.MaxValue;
            var minLong = double.MaxValue;
            var maxLat = double.MinValue;
            var maxLong = double.MinValue;

            foreach (var position in positions)
            {
                minLat = Math.Min(minLat, position.Latitude);
                minLong = Math.Min(minLong, position.Longitude);
                maxLat = Math.Max(maxLat, position.Latitude);
                maxLong = Math.Max(maxLong, position.Longitude);
            }

            return new MapSpan(
                new Position((minLat + maxLat) / 2, (minLong + maxLong) / 2),
                maxLat - minLat,
                maxLong - minLong);
        }

        /// <summary>
        /// Returns the points reached by going distance kilometres from the centre on bearings 45,
        /// 135, 225 and 315. These are the north-east, south-east, south-west and north-west
        /// corners around the centre.
        /// </summary>
        public static List<Position> GetBoundingCoords(double centerLat, double centerLong, double distance)
        {
            var pos1 = MaxLatLongOnBearing(centerLat, centerLong, 45, distance);
            var pos2 = MaxLatLongOnBearing(centerLat, centerLong, 135, distance);
            var pos3 = MaxLatLongOnBearing(centerLat, centerLong, 225, distance);
            var pos4 = MaxLatLongOnBearing(centerLat, centerLong, 315, distance);
            return new List<Position>
            {
                pos1, pos2, pos3, pos4
            };
        }

        /// <summary>
        /// Great-circle destination on a sphere of radius 6371 km. The angular distance is distance
        /// / 6371 radians; latitude comes from asin, and longitude from atan2 added to the start
        /// longitude. Example: from (0, 0) with bearing 90 and distance 111.19 km, the angle is
        /// 0.01745 rad, giving about (0, 1).
        /// </summary>
        public static Position MaxLatLongOnBearing(double centerLat, double centerLong, double bearing, double distance)
        {
            var longRadian = ConvertToRadians(centerLong);
            var latRadian = ConvertToRadians(centerLat);
            var bearingRadian = ConvertToRadians(bearing);

            var cosDistance = Math.Cos(distance / 6371);
            var sinDistance = Math.Sin(distance / 6371);
            var sinLat = Math.Sin(latRadian);
            var cosLat = Math.Cos(latRadian);
            var sinBearing = Math.Sin(bearingRadian);
            var cosBearing = Math.Cos(bearingRadian);

            var latMaxRadian = Math.Asin(sinLat * cosDistance + cosLat * sinDistance * cosBearing);
            var longMaxRadian = longRadian + Math.Atan2(sinBearing * sinDistance * cosLat, cosDistance - sinLat * Math.Sin(latMaxRadian));

            var latMaxDegrees = ConvertRadiansToDegrees(latMaxRadian);
            var longMaxDegrees = ConvertRadiansToDegrees(longMaxRadian);
            return new Position(latMaxDegrees, longMaxDegrees);
        }

        public static double ConvertToRadians(double angle)
        {
            return (Math.PI / 180) * angle;
        }

        public static double ConvertRadiansToDegrees(double radians)
        {
            return (180.0 / Math.PI) * radians;
        }

        public void ResetOffsetCenter()
        {
            OffsetCentre = Tuple.Create(0.0f, 0.0f);
        }

        public void SetOffsetCentre(float x, float y)
        {
            OffsetCentre = Tuple.Create(x, y);
        }

        /// <summary>
        /// Removes every pin whose runtime type is exactly type, so pins of a subclass of type are
        /// kept. Each pass rescans Pins and removes the first match until none is left.
        /// </summary>
        public void ClearPins(Type type)
        {
            while (Pins.Any(x => x.GetType() == type))
            {
                var firstBusPin = Pins.FirstOrDefault(x => x.GetType() == type);
                Pins.Remove(firstBusPin);
            }
        }

        /// <summary>
        /// Picks a directional icon name in 45-degree sectors around the compass points. Every
        /// threshold passed overrides the one before, so the last one passed wins. Example: 100
        /// passes 67 but not 112, giving "pin_bus_e". 22 stays "pin_bus_n" because the tests are
        /// strict. 340 wraps back to "pin_bus_n", and any negative bearing keeps
        /// "pin_bus_stationary".
        /// </summary>
        public static string GetBusImageWithBearing(double bearing)
        {

            var image = "pin_bus_stationary";
            if (bearing >= 0)
            {
                image = "pin_bus_n";
            }
            if (bearing > 22)
            {
                image = "pin_bus_ne";
            }
            if (bearing > 67)
            {
                image = "pin_bus_e";
            }
            if (bearing > 112)
            {
                image = "pin_bus_se";
            }
            if (bearing > 157)
            {
                image = "pin_bus_s";
            }
            if (bearing > 202)
            {
                image = "pin_bus_sw";
            }
            if (bearing > 247)
            {
                image = "pin_bus_w";
            }
            if (bearing > 292)
            {
                image = "pin_bus_nw";
            }
            if (bearing > 337)
            {
                image = "pin_bus_n";
            }
            return image;
        }

        /// <summary>
        /// The zoom command runs before the move command, and either is skipped when unbound.
        /// </summary>
        public void MapMoved(Position position, double zoom)
        {
            ZoomChangedCommand?.Execute(zoom);
            MapMovedCommand?.Execute(position);
        }

    }


    public class BusPin : Pin
    {
        public string VehicleRef { get; set; }
        public double Bearing { get; set; }
    }

    public class JourneyPin : Pin
    {
        public string Atcocode { get; set; }
        public JourneyPinType Type { get; set; }
    }

    public class BusStopPin : Pin
    {
        public string Atcocode { get; set; }
        public string LocalityIndicatorOrBearing { get; set; }
        public BusStopPinType Type { get; set; }
    }

    /// <summary>
    /// A route line is an observable list of positions plus a colour string. The constructor gives
    /// every new group the same default colour.
    /// </summary>
    public class WaypointGroup : ObservableCollection<Position>
    {

        public WaypointGroup() : base()
        {
            Colour = "#0081C0";
        }

        public string Colour { get; set; }

        /// <summary>
        /// Turns each waypoint's latitude and longitude into a Position and adds them all to one
        /// new group. The returned collection holds only that group. A null list makes Select throw
        /// ArgumentNullException.
        /// </summary>
        public static ObservableCollection<WaypointGroup> Convert(List<Services.Models.Api.Response.NextStop.WaypointItemModel> waypoints)
        {
            var item = new WaypointGroup();
            item.AddRange(waypoints.Select(p => new Position(p.Latitude, p.Longitude)).ToObservableCollection());
            return new ObservableCollection<WaypointGroup> { item };
        }

    }
}
