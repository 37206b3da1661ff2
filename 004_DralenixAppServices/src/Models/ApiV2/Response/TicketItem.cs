using System;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.Services.Models.ApiV2.Response
{
    /// <summary>
    /// A bought ticket as shown to be scanned. The app keeps it until the earlier of RefreshDate
    /// and ExpiryDate.
    /// </summary>
    public class TicketItem
    {
        public string UniqueCode { get; set; }
        public OrderDetailStatus Status { get; set; }
        public DateTime ExpiryDate { get; set; }
        public DateTime RefreshDate { get; set; }
        public TicketBarcodeModel Barcode { get; set; }
    }

    public class TicketBarcodeModel
    {
        public Base64Model Base64 { get; set; }
    }

    public class ActivateTicketResponseModel
    {
        public TicketItem Ticket { get; set; }
    }
}
