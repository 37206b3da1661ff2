/*
 * Support topics for a help request; members number from zero in declaration order, except Test,
 * which is fixed at 999.
 */
namespace Dralenix.App.Services.Models.Api.Request
{
    public enum HelpIssue
    {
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
        RequestNewTicket,
        StudentTransfer,
        Payment,

        Test = 999

    }
}
