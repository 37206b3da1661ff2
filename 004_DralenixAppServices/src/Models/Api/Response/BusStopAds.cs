/*
 * Adds a bus stop's AtcoCode to the ad data inherited from RouteAds.
 */
using System.Net.Http;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class BusStopAds : RouteAds
    {
        public string AtcoCode { get; set; }
    }
}
