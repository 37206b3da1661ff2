/*
 * Renders a BusTrackerMap on Android, drawing its route as Google Maps polylines and giving its
 * pins custom icons. OnElementChanged caches RouteCoordinates and asks for the native map.
 * OnMapReady then does the first draw, and later RouteCoordinates property changes redraw. Each
 * draw runs on the main thread and removes the polylines tracked in ThisPolyline before it adds
 * new ones, so that list always matches the map. An OffsetCentre change arms a handler that runs
 * once and scrolls the camera after its next idle.
 */
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Dralenix.App.Controls;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using LatLng = Android.Gms.Maps.Model.LatLng;

[assembly: Xamarin.Forms.ExportRenderer(typeof(BusTrackerMap), typeof(Dralenix.PassengerApp.Droid.CustomRenderers.BusTrackerMapRenderer))]
namespace Dralenix.PassengerApp.Droid.CustomRenderers
{
    class BusTrackerMapRenderer : Xamarin.Forms.Maps.Android.MapRenderer
    {
        /// <summary>
        /// Read by DrawRouteCoordinates. It stays null until an element is attached, and it is also
        /// null if that element is not a BusTrackerMap, because the cast uses `as`.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<WaypointGroup> routeCoordinates;

        List<BusPin> Buses;
        List<BusStopPin> BusStops;
        List<JourneyPin> StartEnd;

        /// <summary>
        /// Native polylines drawn by the latest DrawRouteCoordinates call, kept so the next call
        /// can remove them.
        /// </summary>
        public List<Android.Gms.Maps.Model.Polyline> ThisPolyline = new List<Polyline>();


        public BusTrackerMapRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Maps.Map> e)
        {
            base.OnElementChanged(e);

            var mapView = e.NewElement;

            // NewElement is null when the renderer is detached, and then nothing is cached or
            // requested.
            if (mapView != null)
            {
                routeCoordinates = (mapView as BusTrackerMap)?.RouteCoordinates;
                // Passing this leads to OnMapReady once the map exists. Until then NativeMap is
                // null, and a draw would add nothing.
                Control.GetMapAsync(this);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (Control == null || Element == null)
            {
                return;
            }

            var busTrackerMap = (BusTrackerMap)Element;

            // Only assigning the property triggers a redraw here. This renderer does not listen to
            // changes inside the collection itself.
            if (e.PropertyName == BusTrackerMap.RouteCoordinatesProperty.PropertyName)
            {
                routeCoordinates = busTrackerMap.RouteCoordinates;
                DrawRouteCoordinates();
            }

            if (e.PropertyName == BusTrackerMap.OffsetCentreProperty.PropertyName)
            {
                // The scroll waits for the camera to settle, so the offset is applied to the
                // camera's final position.
                NativeMap.CameraIdle += NativeMap_CameraIdle;
            }
        }

        private void NativeMap_CameraIdle(object sender, EventArgs e)
        {
            BusTrackerMap busTrackerMap = (BusTrackerMap)Element;

            // ScrollBy works in screen pixels. For example, an OffsetCentre of (0, 200) moves the
            // camera 200 px down, so the point that was centred ends up 200 px above the centre.
            NativeMap.AnimateCamera(CameraUpdateFactory.ScrollBy(busTrackerMap.OffsetCentre.Item1, busTrackerMap.OffsetCentre.Item2));
            // The animation above raises CameraIdle again when it ends. Unsubscribing here stops
            // that event from scrolling a second time in a loop.
            NativeMap.CameraIdle -= NativeMap_CameraIdle;
        }


        protected override void OnMapReady(GoogleMap map)
        {
            base.OnMapReady(map);

            DrawRouteCoordinates();
        }

        void DrawRouteCoordinates()
        {
            // Use Invoke On Main Thread instead to stop it getting stuck
            Xamarin.Forms.Device.InvokeOnMainThreadAsync((() =>
            {
                // The old lines are removed even when routeCoordinates is now null, so setting the
                // property to null erases the drawn route.
                if (ThisPolyline.Count() > 0)
                {
                    ThisPolyline.ForEach(x => { x.Remove(); });
                    ThisPolyline.Clear();
                }

                if (routeCoordinates != null && NativeMap != null)
                {
                    foreach (var item in routeCoordinates)
                    {
                        PolylineOptions LinePath = new PolylineOptions();
                        // ParseColor throws on a string it cannot read, so each group's Colour
                        // must be a valid Android colour string such as "#RRGGBB".
                        LinePath.InvokeColor(Color.ParseColor(item.Colour));
                        LinePath.InvokeEndCap(new RoundCap());
                        // Each WaypointGroup becomes its own polyline with its own colour. An
                        // empty group adds a polyline with no points.
                        for (int i = 0; i < item.Count; i++)
                        {
                            LinePath.Add(new Android.Gms.Maps.Model.LatLng(item[i].Latitude, item[i].Longitude));
                        }

                        ThisPolyline.Add(NativeMap.AddPolyline(LinePath));
                    }
                }
            }));

        }

        /// <summary>
        /// Chooses the icon, anchor and z-index from the pin's runtime type, checking BusPin, then
        /// JourneyPin, then BusStopPin. Any other pin keeps the default marker with only its
        /// position set.
        /// </summary>
        protected override MarkerOptions CreateMarker(Xamarin.Forms.Maps.Pin pin)
        {
            var m = new MarkerOptions();
            m.SetPosition(new LatLng(pin.Position.Latitude, pin.Position.Longitude));

            var busPin = pin as BusPin;
            if (busPin != null)
            {
                // GetIdentifier finds the drawable by name at runtime and returns 0 if the name is
                // missing. The centre anchor keeps the icon over the bus position, and z-index 2
                // draws buses above stops and journey pins.
                var icon = BusTrackerMap.GetBusImageWithBearing(busPin.Bearing);
                var res = Resources.GetIdentifier(icon, "drawable", GetPackageName());
                m.SetIcon(BitmapDescriptorFactory.FromResource(res));
                m.Anchor(0.5f, 0.5f);
                m.InvokeZIndex(2.0f);
                return m;
            }

            var journeyPin = pin as JourneyPin;
            if (journeyPin != null)
            {
                // The enum name is lower-cased, so a value named Start becomes tooltip_start. The
                // bottom-centre anchor puts the tooltip's lower edge on the position.
                var icon = "tooltip_" + journeyPin.Type.ToString("g").ToLower();
                var res = Resources.GetIdentifier(icon, "drawable", GetPackageName());
                m.SetIcon(BitmapDescriptorFactory.FromResource(res));
                m.Anchor(0.5f, 1.0f);
                m.InvokeZIndex(1.0f);
                return m;
            }

            var busStopPin = pin as BusStopPin;
            if (busStopPin != null)
            {
                // Default stops get the 32 icon anchored at its bottom edge with z-index 1. Every
                // other stop type gets the 16 icon, centred, with z-index 0.
                var icon = busStopPin.Type == BusStopPinType.Default ? "busstop_32_primary" : "busstop_16_primary";
                var res = Resources.GetIdentifier(icon, "drawable", GetPackageName());
                m.SetIcon(BitmapDescriptorFactory.FromResource(res));
                m.Anchor(0.5f, busStopPin.Type == BusStopPinType.Default ? 1.0f : 0.5f);
                m.InvokeZIndex(busStopPin.Type == BusStopPinType.Default ? 1 : 0);
                return m;
            }

            return m;
        }

        public Android.Views.View GetInfoWindow(Android.Gms.Maps.Model.Marker marker)
        {
            return null;
        }

        /// <summary>
        /// Gives GetIdentifier the application's own package, so resource names are looked up among
        /// this app's drawables.
        /// </summary>
        public String GetPackageName()
        {
            var context = global::Android.App.Application.Context;
            return context.PackageName;
        }

        /// <summary>
        /// Turns GoogleMap.ICancelableCallback calls into .NET events: OnFinish raises Finishing
        /// and OnCancel raises Cancelled.
        /// </summary>
        public class MoveCallback : Java.Lang.Object, GoogleMap.ICancelableCallback
        {
            public event EventHandler Finishing;
            public event EventHandler Cancelled;

            public void OnCancel()
            {
                OnCancel(EventArgs.Empty);
            }

            public void OnFinish()
            {
                OnFinishing(EventArgs.Empty);
            }

            protected virtual void OnFinishing(EventArgs e)
            {
                if (Finishing != null) Finishing(this, e);
            }

            protected virtual void OnCancel(EventArgs e)
            {
                if (Cancelled != null) Cancelled(this, e);
            }
        }
    }
}
