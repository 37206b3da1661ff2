/*
 * Notification action kinds; TicketScan is zero, the default, and TicketScanGift is 6.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public enum AppNotificationActionEnum
    {
        TicketScan,
        Generic,
        Service,
        Region,
        AppType,
        Booking,
        TicketScanGift,
        Contact,
    }
}
