/*
 * Booking kinds: Scheduled is 0, the default, and Request is 1.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public enum BookingType
    {
        Scheduled,
        Request
    }
}
