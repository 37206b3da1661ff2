/*
 * Holds a user's purchased tickets. Each ticket carries its type, colours, price, activation state
 * and dates, remaining and total activations, and the trips it has been used for. The list wrapper
 * records when it was cached and which user owns it. A ticket's multi-trip flag and terms text are
 * derived from other fields on every read.
 */
using System;
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class MyTicketModel
    {
        public List<DetailModel> Tickets { get; set; }
        /// <summary>
        /// Nullable: no value means no cache time was recorded.
        /// </summary>
        public DateTime? Cached { get; set; }
        public bool HasImage { get; set; }
        /// <summary>
        /// The user a locally saved list belongs to.
        /// </summary>
        public string UserId { get; set; }
    }

    public class DetailModel
    {
        public int Id { get; set; }
        public int TicketId { get; set; }
        public string TicketTypeName { get; set; }
        public string TicketName { get; set; }
        public string TicketTerms { get; set; }
        public string TicketDescription { get; set; }
        public string TicketColour { get; set; }
        public string TicketColour2 { get; set; }
        public string TicketImage { get; set; }
        public int BusPoints { get; set; }
        public decimal Price { get; set; }
        public bool Activated { get; set; }
        public DateTime? ActivatedDate { get; set; }
        public string TicketCode { get; set; }
        public DateTime PurchasedDate { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public int ActivationsRemaining { get; set; }
        public int TotalActivations { get; set; }
        /// <summary>
        /// Nullable, so a ticket can be paid, unpaid, or of unknown payment state.
        /// </summary>
        public bool? Paid { get; set; }
        public DateTime? ActivationAfterDate { get; set; }
        public TicketFareType FareType { get; set; }
        /// <summary>
        /// True only when more than one activation is allowed. For example, TotalActivations 1
        /// gives false and 10 gives true.
        /// </summary>
        public bool IsMultiTrip { get { return TotalActivations > 1; } }
        public TicketStatus Status { get; set; }
        public string Name { get; set; }
        public bool HasGifted { get; set; }

        public string Terms
        {
            get
            {
                // Always starts with the fixed activation warning. If TicketDescription is null,
                // concatenation yields just that sentence.
                return "Only activate this ticket when you are ready to use it. " + TicketDescription;
            }
        }

        /// <summary>
        /// Not initialised, so it stays null unless assigned.
        /// </summary>
        public List<PaymentOrderDetailTripModel> Trips { get; set; }
    }

    /// <summary>
    /// Records one use of a ticket. Its three dates are non-nullable, so each trip always carries a
    /// value for every date.
    /// </summary>
    public class PaymentOrderDetailTripModel
    {
        public int Id { get; set; }
        public DateTime ActivationDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public DateTime DateActivated { get; set; }
    }
}
