// Stand-in of Xamarin.Forms.Maps' Android renderer base class. Nothing draws on the stand-in device,
// so no renderer is created: it lets the app's map renderer build.
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms.Maps.Android
{
    public class MapRenderer : ViewRenderer<Map, MapView>, IOnMapReadyCallback
    {
        public MapRenderer(Context context) : base(context)
        {
        }

        protected GoogleMap NativeMap { get; private set; }

        void IOnMapReadyCallback.OnMapReady(GoogleMap map)
        {
            NativeMap = map;
            OnMapReady(map);
        }

        protected virtual void OnMapReady(GoogleMap map)
        {
        }

        protected virtual MarkerOptions CreateMarker(Pin pin)
        {
            var options = new MarkerOptions();
            options.SetPosition(new LatLng(pin.Position.Latitude, pin.Position.Longitude));
            options.SetTitle(pin.Label);
            return options;
        }
    }
}
