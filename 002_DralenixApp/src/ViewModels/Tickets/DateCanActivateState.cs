namespace Dralenix.App.ViewModels.Tickets
{
    /// <summary>
    /// Whether a purchased ticket may be activated today, and why not.
    /// </summary>
    public enum DateCanActivateState
    {
        OK,
        NotPaidNotInDate,
        PaidNotInDate,
        PaymentError
    }
}
