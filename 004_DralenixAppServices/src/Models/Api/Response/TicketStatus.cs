namespace Dralenix.App.Services.Models.Api.Response
{
    /// <summary>
    /// Ticket lifecycle states; Active is zero, so an unset status reads Active.
    /// </summary>
    public enum TicketStatus
    {
        Active,
        Purchased,
        Expired,
        Pending,
        Paused,
        Cancelled
    }
}
