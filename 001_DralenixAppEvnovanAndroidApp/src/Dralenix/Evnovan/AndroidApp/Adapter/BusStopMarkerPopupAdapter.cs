/*
 * Builds the contents of Google Maps info windows for markers, reading its data from the activity
 * behind the layout inflater. GetInfoWindow returns null, so the map keeps its default frame and
 * asks GetInfoContents for the inner view. The marker's Snippet picks the case. "bus" uses the
 * Title as an index into the activity's live bus list. "outbound", "inbound" and "stops" use the
 * Title as a stop code in the matching stop list. Any other snippet returns null and leaves the
 * map's default contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Dralenix.App.Evnovan.AndroidApp;
using Dralenix.App.Evnovan.AndroidApp.Utils;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.Evnovan.AndroidApp.Adapter
{
    public class BusStopMarkerPopupAdapter : Java.Lang.Object, GoogleMap.IInfoWindowAdapter
    {
        Android.Views.LayoutInflater _layoutInflater;
        List<LiveBusInfoModel> liveBuses;
        List<BusStopDetails> inboundStops;
        List<BusStopDetails> outboundStops;
        /// <summary>
        /// Holds the stop found by the latest stop lookup in GetInfoContents.
        /// </summary>
        BusStopDetails busStop;

        public BusStopMarkerPopupAdapter(Android.Views.LayoutInflater inflater)
        {
            _layoutInflater = inflater;
        }

        public Android.Views.View GetInfoWindow(Marker marker)
        {
            return null;
        }

        public Android.Views.View GetInfoContents(Marker marker)
        {
            if (marker.Snippet == "outbound" || marker.Snippet == "inbound" || marker.Snippet == "stops" 
                || marker.Snippet == "bus")
            {
                int resource = marker.Snippet == "bus" ? Resource.Layout.InfoBoxBusMarker : Resource.Layout.InfoBoxMarker;
                Android.Views.View view = _layoutInflater.Inflate(resource, null);
                // The inflater's context must be a BaseActivityWithLocation, or the cast throws
                // InvalidCastException.
                var context = (BaseActivityWithLocation)_layoutInflater.Context;

                string title = null;
                if (marker.Snippet == "bus" && context.liveBuses !=null)
                {
                    int index;
                    // For example, Title "2" with three live buses selects the third bus. A
                    // non-numeric Title, or one past the end of the list, leaves title null.
                    if (int.TryParse(marker.Title, out index) && context.liveBuses.Count > index)
                    {
                        var bus = context.liveBuses[index];
                        title = bus.PublishedLineName;
                        TextView towardsVw = view.FindViewById<TextView>(Resource.Id.towards);
                        if (towardsVw != null && !string.IsNullOrEmpty(bus.DestinationStopFullName))
                            towardsVw.Text = string.Format("Towards {0}", bus.DestinationStopFullName);
                        else
                            towardsVw.Visibility = ViewStates.Gone;
                    }
                }
                if (marker.Snippet == "outbound" || marker.Snippet == "inbound" || marker.Snippet == "stops")
                {
                    // "inbound" starts on inboundStops, and the next step replaces that with the
                    // general stops list when the snippet is "stops".
                    var stops = marker.Snippet == "outbound" ? context.outboundStops : context.inboundStops;
                    if (marker.Snippet == "stops")
                    {
                        stops = context.stops;
                    }
                    // With no matching AtcoCode, busStop is null, so the list must hold the
                    // marker's code.
                    busStop = stops.FirstOrDefault(x => x.AtcoCode == marker.Title);
                    title = busStop.DisplayName;
                    TextView towardsVw = view.FindViewById<TextView>(Resource.Id.towards);
                    // The snippet goes to JourneyUtil.Destination along with the service. When
                    // there is no service, the Towards line is hidden.
                    if (towardsVw != null && context.service!=null)
                        towardsVw.Text = $"Towards {JourneyUtil.Destination(context.service,marker.Snippet)}";
                    else
                        towardsVw.Visibility = ViewStates.Gone;
                }

                var infoBox = view.FindViewById<TextView>(Resource.Id.title);
                // title is still null when a bus marker's index did not resolve, and then the
                // layout's own title text stays.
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
