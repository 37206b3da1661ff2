/*
 * Builds Google Maps info window contents for markers in the live view, reading its data from the
 * MainActivity behind the layout inflater. GetInfoWindow returns null, so only the inner contents
 * are custom. A "bus" marker shows the activity's selected item, whatever number its Title holds.
 * "outbound" or "inbound" looks the Title up as a stop code in the matching direction list. Other
 * snippets return null.
 */
using System;
using System.Linq;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Dralenix.App.Evnovan.AndroidApp;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.Evnovan.AndroidApp.Adapter
{
    public class LiveBusStopMarkerPopupAdapter : Java.Lang.Object, GoogleMap.IInfoWindowAdapter
    {
        Android.Views.LayoutInflater _layoutInflater;
        BusStopDetails busStop;

        public LiveBusStopMarkerPopupAdapter(Android.Views.LayoutInflater inflater)
        {
            _layoutInflater = inflater;
        }

        public Android.Views.View GetInfoWindow(Marker marker)
        {
            return null;
        }

        public Android.Views.View GetInfoContents(Marker marker)
        {
            if (marker.Snippet == "outbound" || marker.Snippet == "inbound" || marker.Snippet == "bus")
            {
                int resource = marker.Snippet == "bus" ? Resource.Layout.InfoBoxBusMarker : Resource.Layout.InfoBoxMarker;
                Android.Views.View view = _layoutInflater.Inflate(resource, null);
                // The inflater's context must be a MainActivity, or the cast throws
                // InvalidCastException.
                var context = (MainActivity)_layoutInflater.Context;

                string title = null;
                if (marker.Snippet == "bus" && context.selectedItem != null)
                {
                    int index;
                    // The parsed index is not used. Any numeric Title shows selectedItem, and a
                    // non-numeric one leaves title null.
                    if (int.TryParse(marker.Title, out index))
                    {
                        title = context.selectedItem.PublishedLineName;
                        TextView towardsVw = view.FindViewById<TextView>(Resource.Id.towards);
                        if (towardsVw != null && !string.IsNullOrEmpty(context.selectedItem.DestinationStopFullName))
                            towardsVw.Text = string.Format("Towards {0}", context.selectedItem.DestinationStopFullName);
                        else
                            towardsVw.Visibility = ViewStates.Gone;
                    }
                }
                if (marker.Snippet == "outbound" || marker.Snippet == "inbound")
                {
                    var stops = marker.Snippet == "outbound" ? context.outboundStops : context.inboundStops;
                    // The marker Title is matched against AtcoCode, so the direction list must
                    // contain the marker's stop.
                    busStop = stops.FirstOrDefault(x => x.AtcoCode == marker.Title);
                    title = busStop.DisplayName;
                    TextView towardsVw = view.FindViewById<TextView>(Resource.Id.towards);
                    // Without a service the Towards line is hidden; otherwise the direction
                    // snippet picks the destination text.
                    if (towardsVw != null && context.service != null)
                        towardsVw.Text = string.Format("Towards {0}",
                            Dralenix.App.Evnovan.AndroidApp.Utils.JourneyUtil.Destination(context.service,
                                marker.Snippet));
                    else
                        towardsVw.Visibility = ViewStates.Gone;
                }

                var infoBox = view.FindViewById<TextView>(Resource.Id.title);
                if (infoBox != null && title != null)
                {
                    infoBox.Text = title;
                }

                return view;
            }
            return null;
        }
        void Infobox_Click(object sender, EventArgs e)
        {
        }
    }
}
