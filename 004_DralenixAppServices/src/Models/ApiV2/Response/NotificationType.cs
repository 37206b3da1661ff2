/*
 * Notification sources; Unknown is zero, which is the default value.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public enum NotificationType
    {
        Unknown,
        BusScan,
        Booking,
        Manual,
        Ticket,
        Contact,
        Alert,
    }
}
