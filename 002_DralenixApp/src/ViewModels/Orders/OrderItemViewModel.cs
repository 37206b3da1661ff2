namespace Dralenix.App.ViewModels.Orders
{
    /// <summary>
    /// One order in a list; Pending is null when the server does not say.
    /// </summary>
    public class OrderItemViewModel
    {
        public bool? Pending { get; set; }
    }
}
