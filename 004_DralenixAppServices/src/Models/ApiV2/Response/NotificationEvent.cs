/*
 * Notification events; Unknown is zero. App through Booking reuse the names from HelpIssue but sit
 * at 10 to 24 rather than 0 to 14, so a numeric cast between the two enums is off by ten.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public enum NotificationEvent
    {
        Unknown,
        ScanOnBus,
        ScanOffBus,
        BookingUpdated,
        JourneyStarted,
        General,
        Service,
        Region,
        TicketExpiring,
        TicketPurchase,
        App,
        Vehicle,
        Passenger,
        LostProperty,
        Registering,
        RequestNewService,
        DeleteAccount,
        Other,
        Complaint,
        Commendation,
        Suggestion,
        DriverContact,
        Crash,
        BookACoach,
        Booking,
    }
}
