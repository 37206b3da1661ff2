using Dralenix.App.Services.Models.ApiV2.Response;

namespace Dralenix.App.ViewModels.Tickets.v2
{
    /// <summary>
    /// An activated ticket as the ticket page shows it: the ticket, its barcode as a data URI and
    /// the trip it was opened for.
    /// </summary>
    public class MyTicketViewModel : BaseViewModelExtendable
    {
        public TicketItem Ticket { get; set; }
        public string Barcode { get; set; }
        public int? TripTicketID { get; set; }
    }
}
