namespace Dralenix.App.ViewModels.Booking
{
    /// <summary>
    /// A booking of the user's own, as a journey holds it; no member of it is read yet.
    /// </summary>
    public class MyBookingViewModel : BaseViewModelExtendable
    {
    }
}
