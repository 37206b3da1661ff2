/*
 * Payment and ticket order shapes. PaymentOrderModel is an order with totals, buyer contact and
 * address, and its detail lines. PaymentApiModel wraps a payment URL, a success URL and a token.
 * PaymentOrderDetailModel is one bought ticket with activation and expiry state, and
 * OrderDetailsPartialModel is a cart line with quantity and bus-point options.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class PaymentOrderModel
    {
        public int Id { get; set; }
        /// <summary>
        /// Amount and AmountVatPaid are separate decimals; this class does not derive one from the
        /// other.
        /// </summary>
        public decimal Amount { get; set; }
        public decimal AmountVatPaid { get; set; }
        public bool Complete { get; set; }
        public string Message { get; set; }
        public bool HasProfileImage { get; set; }
        public string MobileNumber { get; set; }
        public string EmailAddress { get; set; }
        public DateTime Date { get; set; }
        public IEnumerable<DetailModel> PaymentOrderDetails { get; set; }
        public string PaymentType { get; set; }
        public DateTime? PaymentDate { get; set; }
        public string Name { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string Town { get; set; }
        public string Postcode { get; set; }
        /// <summary>
        /// Quantity of Order items in a PaymentOrder
        /// </summary>
        public int OrderItemCount
        {
            // Counts PaymentOrderDetails on each read and returns 0 when it is null. Count() on a
            // plain IEnumerable walks the whole sequence, and a lazily built sequence is re-run
            // every time.
            get
            {
                if (PaymentOrderDetails == null)
                    return 0;

                return PaymentOrderDetails.Count();
            }
        }
    }

    public class PaymentApiModel
    {
        public PaymentOptionModel PaymentOptions { get; set; }
    }

    public class PaymentOptionModel
    {
        public string PaymentUrl { get; set; }
        public string SuccessUrl { get; set; }
        public string Token { get; set; }
    }

    /// <summary>
    /// Also the item type of the ticket expiry notifications in TicketExpiryNotificationViewModel.
    /// </summary>
    public class PaymentOrderDetailModel
    {
        public int Id { get; set; }
        public int TicketId { get; set; }
        public int TicketPriceId { get; set; }
        public string TicketTypeName { get; set; }
        public int TicketTypeId { get; set; }
        public string TicketName { get; set; }
        public string TicketTerms { get; set; }
        public string TicketDescription { get; set; }
        public string TicketColour { get; set; }
        public string TicketColour2 { get; set; }
        public string TicketImage { get; set; }
        public int BusPoints { get; set; }
        public decimal Price { get; set; }
        public bool Activated { get; set; }

        /// <summary>
        /// ActivatedDate and ExpiryDate are nullable, unlike PurchasedDate, so either may be
        /// missing.
        /// </summary>
        public DateTime? ActivatedDate { get; set; }
        public string TicketCode { get; set; }
        public DateTime PurchasedDate { get; set; }
        public DateTime? ExpiryDate { get; set; }
        /// <summary>
        /// ActivationsRemaining and TotalActivations are set independently; nothing here checks
        /// that the remaining count stays at or below the total.
        /// </summary>
        public int ActivationsRemaining { get; set; }
        public int TotalActivations { get; set; }
        public bool Cancelled { get; set; }
        public string CancelledReason { get; set; }
        public TicketStatus Status { get; set; }
    }

    /// <summary>
    /// Item type of the cart notifications in CartNotificationViewModel.
    /// </summary>
    public class OrderDetailsPartialModel
    {
        public int Id { get; set; }
        public int TicketPriceId { get; set; }
        public int TicketTypeId { get; set; }
        public string TicketColour { get; set; }
        public string TicketColour2 { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Image { get; set; }
        public decimal Price { get; set; }
        public int Quantity { get; set; }
        public string Terms { get; set; }
        public string Description { get; set; }
        public int BusPoints { get; set; }
        /// <summary>
        /// RedeemBusPoints is a flag beside the BusPoints count; ValidTimes is nullable, so it may
        /// be absent.
        /// </summary>
        public bool RedeemBusPoints { get; set; }
        public int? ValidTimes { get; set; }
    }
}
