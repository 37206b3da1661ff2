/*
 * Request bodies for cart operations keyed by user id: adding one ticket or several with
 * quantities, changing a quantity, removing, emptying, and reporting kiosk payments and printer
 * status. CartUpdate and CartRemove inherit UserId and TicketId from Cart.
 */
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.Api.Request
{
    public class Cart
    {
        public string UserId { get; set; }

        public int TicketId { get; set; }
    }

    public class CartMultiple
    {
        public string UserId { get; set; }

        /// <summary>
        /// Each item pairs a ticket id with a quantity. The list has no initializer, so it stays
        /// null when the request leaves it out.
        /// </summary>
        public List<CartItem> CartItems { get; set; }
    }

    public class CartItem
    {
        public int TicketId { get; set; }

        public int Quantity { get; set; }
    }

    public class CartUpdate : Cart
    {
        /// <summary>
        /// The replacement value for the ticket named by the inherited TicketId.
        /// </summary>
        public int NewValue { get; set; }
    }

    public class CartRemove : Cart
    {
        public bool RemoveAll { get; set; }
    }

    public class CartEmpty
    {
        public string UserId { get; set; }
    }
    
    ///<summary>
    /// Move this to RisePayment API wrapper
    ///</summary>
    [System.Obsolete("Move to Rise Payments")]
    public class CheckoutCard
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public string StripeToken { get; set; }

        public string CardId { get; set; }
    }

    public class KioskPayment
    {
        public string UserId { get; set; }
        
        /// <summary>
        /// Links a kiosk payment to the user given by UserId.
        /// </summary>
        public string PaymentReference { get; set; }
    }

    public class KioskPrinterStatus
    {
        public string KioskId { get; set; }

        public string PrinterStatus { get; set; }
    }
}
