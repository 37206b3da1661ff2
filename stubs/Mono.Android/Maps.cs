// Stand-in of Google Play services Maps (Xamarin.GooglePlayServices.Maps): a map that keeps its markers, lines,
// camera and info window, and fires its events when the stand-in is told of a tap (no map is drawn).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback : Runtime.IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNormal = 1;

        readonly List<Marker> markers = new List<Marker>();
        readonly List<Polyline> polylines = new List<Polyline>();
        IInfoWindowAdapter infoWindowAdapter;
        int nextId;

        internal GoogleMap(Context context) { Context = context; }

        internal Context Context { get; }
        public int MapType { get; set; } = MapTypeNormal;
        public UiSettings UiSettings { get; } = new UiSettings();
        public bool MyLocationEnabled { get; set; }
        public bool TrafficEnabled { get; set; }
        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2, 0, 0);
        /// <summary>The markers and lines on the map now.</summary>
        public IReadOnlyList<Marker> Markers => markers.Where(m => !m.Removed).ToList();
        public IReadOnlyList<Polyline> Polylines => polylines.Where(p => !p.Removed).ToList();
        /// <summary>The marker whose info window is open, and the view its adapter gave.</summary>
        public Marker InfoWindowMarker { get; private set; }
        public View InfoWindowView { get; private set; }

        public event EventHandler<MarkerClickEventArgs> MarkerClick;
        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;
        public event EventHandler<MapClickEventArgs> MapClick;
        public event EventHandler CameraIdle;
        public event EventHandler<CameraChangeEventArgs> CameraChange;

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(this, "m" + nextId++, options);
            markers.Add(marker);
            return marker;
        }

        public Polyline AddPolyline(PolylineOptions options)
        {
            var line = new Polyline("pl" + nextId++, options);
            polylines.Add(line);
            return line;
        }

        public void Clear()
        {
            foreach (var m in markers) m.Removed = true;
            foreach (var p in polylines) p.Removed = true;
            markers.Clear();
            polylines.Clear();
            InfoWindowMarker = null;
            InfoWindowView = null;
        }

        public void SetInfoWindowAdapter(IInfoWindowAdapter adapter) => infoWindowAdapter = adapter;

        public void MoveCamera(CameraUpdate update)
        {
            CameraPosition = update.Apply(CameraPosition);
            CameraChange?.Invoke(this, new CameraChangeEventArgs(CameraPosition));
            CameraIdle?.Invoke(this, EventArgs.Empty);
        }

        public void AnimateCamera(CameraUpdate update) => MoveCamera(update);
        /// <summary>
        /// The camera jumps at once and OnFinish runs before this call returns in this stub, unlike
        /// Google Maps, which animates the camera and calls OnFinish later, or OnCancel if the
        /// animation is interrupted.
        /// </summary>
        public void AnimateCamera(CameraUpdate update, ICancelableCallback callback) { MoveCamera(update); callback?.OnFinish(); }
        /// <summary>
        /// The duration is ignored in this stub, unlike Google Maps, which animates over
        /// durationMs.
        /// </summary>
        public void AnimateCamera(CameraUpdate update, int durationMs, ICancelableCallback callback) => AnimateCamera(update, callback);

        internal void ShowInfoWindow(Marker marker)
        {
            InfoWindowMarker = marker;
            // With no adapter, or when both adapter methods return null, InfoWindowView stays null
            // in this stub, unlike Google Maps, which then draws its default window with the
            // marker's title and snippet.
            InfoWindowView = infoWindowAdapter?.GetInfoWindow(marker) ?? infoWindowAdapter?.GetInfoContents(marker);
        }

        internal void HideInfoWindow(Marker marker)
        {
            if (InfoWindowMarker != marker) return;
            InfoWindowMarker = null;
            InfoWindowView = null;
        }

        /// <summary>A tap on a marker: its MarkerClick handlers run; unless one handled it, the camera centres on it and its info window opens.</summary>
        public void PerformMarkerClick(Marker marker)
        {
            var args = new MarkerClickEventArgs(false, marker);
            MarkerClick?.Invoke(this, args);
            if (args.Handled) return;
            MoveCamera(CameraUpdateFactory.NewLatLng(marker.Position));
            marker.ShowInfoWindow();
        }

        /// <summary>A tap on the open info window: its InfoWindowClick handlers run.</summary>
        public void PerformInfoWindowClick() => InfoWindowClick?.Invoke(this, new InfoWindowClickEventArgs(InfoWindowMarker));

        public interface IInfoWindowAdapter : Runtime.IJavaObject
        {
            View GetInfoContents(Marker marker);
            View GetInfoWindow(Marker marker);
        }

        public interface ICancelableCallback : Runtime.IJavaObject
        {
            void OnCancel();
            void OnFinish();
        }

        public class MarkerClickEventArgs : EventArgs
        {
            public MarkerClickEventArgs(bool handled, Marker marker) { Handled = handled; Marker = marker; }
            public bool Handled { get; set; }
            public Marker Marker { get; }
        }

        public class InfoWindowClickEventArgs : EventArgs
        {
            public InfoWindowClickEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
        }

        public class MapClickEventArgs : EventArgs
        {
            public MapClickEventArgs(LatLng point) { Point = point; }
            public LatLng Point { get; }
        }

        public class CameraChangeEventArgs : EventArgs
        {
            public CameraChangeEventArgs(CameraPosition position) { Position = position; }
            public CameraPosition Position { get; }
        }
    }

    public sealed class UiSettings : Java.Lang.Object
    {
        public bool ZoomControlsEnabled { get; set; }
        public bool CompassEnabled { get; set; }
    }

    public sealed class CameraUpdate : Java.Lang.Object
    {
        readonly Func<CameraPosition, CameraPosition> apply;
        internal CameraUpdate(Func<CameraPosition, CameraPosition> apply) { this.apply = apply; }
        internal CameraPosition Apply(CameraPosition from) => apply(from);
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLng(LatLng latLng) => new CameraUpdate(c => new CameraPosition(latLng, c.Zoom, c.Tilt, c.Bearing));
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(c => new CameraPosition(latLng, zoom, c.Tilt, c.Bearing));

        /// <summary>Moves by pixels at the current zoom (256 px per world tile at zoom 0).</summary>
        public static CameraUpdate ScrollBy(float xPixel, float yPixel) => new CameraUpdate(c =>
        {
            // Degrees per pixel are the same on both axes, latitude moves linearly and bearing is
            // ignored in this stub, unlike Google Maps, which scrolls along the screen's axes on a
            // Mercator projection that stretches latitude away from the equator.
            var degreesPerPixel = 360.0 / (256 * Math.Pow(2, c.Zoom));
            return new CameraPosition(new LatLng(c.Target.Latitude - yPixel * degreesPerPixel, c.Target.Longitude + xPixel * degreesPerPixel), c.Zoom, c.Tilt, c.Bearing);
        });

        /// <summary>
        /// This stub assumes a 1080 x 1920 pixel map, unlike Google Maps, which uses the map view's
        /// laid-out size.
        /// </summary>
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) => NewLatLngBounds(bounds, 1080, 1920, padding);

        /// <summary>Centres on the bounds at the largest zoom that shows them in width x height pixels.</summary>
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int width, int height, int padding) => new CameraUpdate(c =>
        {
            var lngSpan = Math.Max(bounds.Northeast.Longitude - bounds.Southwest.Longitude, 1e-6);
            var latSpan = Math.Max(bounds.Northeast.Latitude - bounds.Southwest.Latitude, 1e-6);
            var w = Math.Max(width - 2 * padding, 1);
            var h = Math.Max(height - 2 * padding, 1);
            // Latitude is treated as linear here, not Mercator-projected as in Google Maps, so the
            // fitted zoom differs from Google Maps' zoom for spans far from the equator.
            var zoom = Math.Min(Math.Log(w * 360.0 / (256 * lngSpan), 2), Math.Log(h * 180.0 / (256 * latSpan), 2));
            return new CameraPosition(bounds.Center, (float)Math.Max(0, Math.Min(21, zoom)), c.Tilt, c.Bearing);
        });
    }

    /// <summary>A map fragment: its map is handed to GetMapAsync's callback on the UI thread.</summary>
    public class MapFragment : Fragment
    {
        GoogleMap map;

        /// <summary>The fragment's map, once GetMapAsync was called (the stand-in lets the host read it).</summary>
        public GoogleMap Map => map;

        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            var context = (Context)Activity ?? Application.Context;
            AndroidDevice.Post(() => callback.OnMapReady(map ?? (map = new GoogleMap(context))));
        }
    }

    public class MapView : FrameLayout
    {
        GoogleMap map;

        public MapView(Context context) : base(context) { }
        public MapView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>The view's map, once GetMapAsync was called.</summary>
        public GoogleMap Map => map;

        public void GetMapAsync(IOnMapReadyCallback callback) =>
            AndroidDevice.Post(() => callback.OnMapReady(map ?? (map = new GoogleMap(Context))));

        /// <summary>
        /// These lifecycle methods do nothing in this stub, unlike Google Maps' MapView, which
        /// needs them forwarded to run its map.
        /// </summary>
        public void OnCreate(Bundle savedInstanceState) { }
        public void OnResume() { }
        public void OnPause() { }
        public void OnDestroy() { }
    }

}

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        /// <summary>
        /// Values are stored as given in this stub, unlike Google Maps, which clamps latitude to
        /// -90..90 and wraps longitude into -180..180.
        /// </summary>
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
        public override bool Equals(object obj) => obj is LatLng o && o.Latitude == Latitude && o.Longitude == Longitude;
        public override int GetHashCode() => Latitude.GetHashCode() ^ Longitude.GetHashCode();
        public override string ToString() => FormattableString.Invariant($"lat/lng: ({Latitude},{Longitude})");
    }

    public sealed class LatLngBounds : Java.Lang.Object
    {
        public LatLngBounds(LatLng southwest, LatLng northeast) { Southwest = southwest; Northeast = northeast; }
        public LatLng Southwest { get; }
        public LatLng Northeast { get; }
        /// <summary>
        /// Center and Contains treat longitude as a plain range here, unlike Google Maps, whose
        /// bounds may cross the 180° meridian (southwest longitude above northeast) and are handled
        /// that way.
        /// </summary>
        public LatLng Center => new LatLng((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + Northeast.Longitude) / 2);

        public bool Contains(LatLng point) =>
            point.Latitude >= Southwest.Latitude && point.Latitude <= Northeast.Latitude &&
            point.Longitude >= Southwest.Longitude && point.Longitude <= Northeast.Longitude;

        public sealed class Builder : Java.Lang.Object
        {
            readonly List<LatLng> points = new List<LatLng>();

            public Builder Include(LatLng point) { points.Add(point); return this; }

            public LatLngBounds Build()
            {
                if (points.Count == 0) throw new Java.Lang.Exception("no included points");
                // Longitudes are taken as a plain minimum and maximum here, unlike Google Maps,
                // which picks the narrower span, even one that crosses the 180° meridian.
                return new LatLngBounds(new LatLng(points.Min(p => p.Latitude), points.Min(p => p.Longitude)),
                    new LatLng(points.Max(p => p.Latitude), points.Max(p => p.Longitude)));
            }
        }
    }

    public sealed class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom, float tilt, float bearing) { Target = target; Zoom = zoom; Tilt = tilt; Bearing = bearing; }
        public LatLng Target { get; }
        public float Zoom { get; }
        public float Tilt { get; }
        public float Bearing { get; }
    }

    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(string source) { Source = source; }
        /// <summary>What the icon shows (e.g. the drawable resource's name).</summary>
        public string Source { get; }
        public override string ToString() => Source;
    }

    public static class BitmapDescriptorFactory
    {

        public static BitmapDescriptor FromResource(int resourceId) =>
            new BitmapDescriptor(Content.Res.ResourceTable.Name("Drawable", resourceId) ?? "drawable#" + resourceId);

    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }
        public string Title { get; private set; }
        public string Snippet { get; private set; }
        public BitmapDescriptor Icon { get; private set; }
        public float ZIndex { get; private set; }
        public bool Visible { get; private set; } = true;

        public MarkerOptions SetPosition(LatLng latlng) { Position = latlng; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        public MarkerOptions SetSnippet(string snippet) { Snippet = snippet; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) { Icon = icon; return this; }
        /// <summary>
        /// The anchor is ignored in this stub, unlike Google Maps, which places the icon at (u, v).
        /// </summary>
        public MarkerOptions Anchor(float u, float v) => this;
        public MarkerOptions InvokeZIndex(float zIndex) { ZIndex = zIndex; return this; }
    }

    public sealed class Marker : Java.Lang.Object
    {
        readonly GoogleMap map;

        internal Marker(GoogleMap map, string id, MarkerOptions options)
        {
            this.map = map;
            Id = id;
            Position = options.Position;
            Title = options.Title;
            Snippet = options.Snippet;
            Icon = options.Icon;
            ZIndex = options.ZIndex;
            Visible = options.Visible;
        }

        public string Id { get; }
        public LatLng Position { get; set; }
        public string Title { get; set; }
        public string Snippet { get; set; }
        public BitmapDescriptor Icon { get; private set; }
        public float ZIndex { get; set; }
        public bool Visible { get; set; }
        public Java.Lang.Object Tag { get; set; }
        internal bool Removed { get; set; }

        public void SetIcon(BitmapDescriptor icon) => Icon = icon;
        public void ShowInfoWindow() => map.ShowInfoWindow(this);
        public void HideInfoWindow() => map.HideInfoWindow(this);
        public void Remove() { Removed = true; map.HideInfoWindow(this); }

        public override bool Equals(object obj) => obj is Marker m && m.Id == Id;
        public override int GetHashCode() => Id.GetHashCode();
        public override string ToString() => Title + (Snippet != null ? " (" + Snippet + ")" : "");
    }

    public class Cap : Java.Lang.Object { }
    public sealed class RoundCap : Cap { }

    public sealed class PolylineOptions : Java.Lang.Object
    {
        public List<LatLng> Points { get; } = new List<LatLng>();
        public float Width { get; private set; } = 10;
        public int Color { get; private set; } = unchecked((int)0xff000000);
        public Cap EndCap { get; private set; }

        public PolylineOptions Add(LatLng point) { Points.Add(point); return this; }
        public PolylineOptions Add(params LatLng[] points) { Points.AddRange(points); return this; }
        public PolylineOptions InvokeWidth(float width) { Width = width; return this; }
        public PolylineOptions InvokeColor(int color) { Color = color; return this; }
        public PolylineOptions InvokeEndCap(Cap cap) { EndCap = cap; return this; }
    }

    public sealed class Polyline : Java.Lang.Object
    {
        internal Polyline(string id, PolylineOptions options)
        {
            Id = id;
            // The options' EndCap is not carried over in this stub, unlike Google Maps, whose
            // polyline keeps and draws it.
            Points = options.Points.ToList();
            Width = options.Width;
            Color = options.Color;
        }

        public string Id { get; }
        public IList<LatLng> Points { get; set; }
        public float Width { get; set; }
        public int Color { get; set; }
        internal bool Removed { get; set; }
        public void Remove() => Removed = true;
    }
}
