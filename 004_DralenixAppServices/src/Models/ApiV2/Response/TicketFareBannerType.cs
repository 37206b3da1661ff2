/*
 * Fare banner kinds; None is zero, the default, followed by four banner kinds.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public enum TicketFareBannerType
    {
        None,
        StudentID,
        Photocard16_18,
        YoungPerson,
        Group
    }
}
