/*
 * Geofence crossing direction; Entering is zero and so the default.
 */
namespace Dralenix.App.Services.Models.Api.Response.NextStop.V2
{
    public enum GeofenceEnum
    {
        Entering,
        Exiting
    }
}
