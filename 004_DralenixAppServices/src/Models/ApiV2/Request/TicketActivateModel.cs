/*
 * Ticket request bodies: activating a ticket by UniqueCode, gifting one to a FriendId, and a
 * payment provider record. The full constructor maps its arguments onto the properties, and the
 * parameterless one leaves every property at its default.
 */
using System;
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.ApiV2.Request
{
    public class TicketActivateModel
    {
        public string UniqueCode { get; set; }
    }
    public class TicketGiftInputModel
    {
        public string UniqueCode { get; set; }
        public int FriendId { get; set; }
    }

    public class TicketPaymentProviderModel
    {
        public TicketPaymentProviderModel()
        {
        }

        /// <summary>
        /// paymentRef is stored as PaymentReference and additionalInfo as Metadata. The optional
        /// date, errorMessage and ticketId default to null.
        /// </summary>
        public TicketPaymentProviderModel(string userId, string currency, string paymentRef, Dictionary<string, string> additionalInfo, DateTime? date = null, string errorMessage = null, int? ticketId = null)
        {
            Currency = currency;
            UserId = userId;
            PaymentReference = paymentRef;
            // This stores the caller's dictionary reference, so later changes the caller makes to
            // that dictionary show up here.
            Metadata = additionalInfo;
            Date = date;
            ErrorMessage = errorMessage;
            TicketId = ticketId;
        }

        public string UserId { get; set; }
        public string Currency { get; set; }
        public string PaymentReference { get; set; }
        public Dictionary<string, string> Metadata { get; set; }
        public DateTime? Date { get; set; }
        public string ErrorMessage { get; set; }
        public int? TicketId { get; set; }
    }
}
