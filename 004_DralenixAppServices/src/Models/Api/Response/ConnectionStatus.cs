namespace Dralenix.App.Services.Models.Api.Response
{
    /// <summary>
    /// Values 0 to 4 match the NorvaLix ConnectionStatus member for member. False is a member here,
    /// 1.
    /// </summary>
    public enum ConnectionStatus
    {
        Approved,
        False,
        Waiting,
        NotConfirmed,
        Rejected,
    }
}
