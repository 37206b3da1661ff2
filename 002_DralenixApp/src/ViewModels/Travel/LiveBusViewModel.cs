namespace Dralenix.App.ViewModels.Travel
{
    /// <summary>
    /// The address of the live bus map a web view shows.
    /// </summary>
    public class LiveBusViewModel : BaseViewModelExtendable
    {
        public string Url { get; set; }
    }
}
