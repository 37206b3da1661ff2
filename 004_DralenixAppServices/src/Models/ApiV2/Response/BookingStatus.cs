/*
 * Booking states; Confirmed is zero, so an unset status reads Confirmed.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public enum BookingStatus
    {
        Confirmed,
        Requested,
        Declined,
        Cancelled,
        Pending,
    }
}
