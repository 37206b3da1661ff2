namespace Dralenix.App.Services.Models.Api.Response
{
    /// <summary>
    /// Fare kinds; Default is zero, the value when none is set.
    /// </summary>
    public enum TicketFareType
    {
        Default,
        DirectDebit,
        TermPass
    }
}
