namespace Dralenix.App.Services.Models.ApiV2.Response
{
    /// <summary>
    /// A stop a booked journey picks up or sets down at.
    /// </summary>
    public class BookingLocation
    {
        public string Atcocode { get; set; }
        public string Name { get; set; }
        public string Locality { get; set; }
        public string Indicator { get; set; }
    }
}
