/*
 * Payment profile response: PaymentUserDetails ties an object id, card id and customer id to a
 * list of PaymentCard entries, each holding card, expiry and billing address fields as text.
 */
using System;
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class PaymentUserDetails
    {
        /// <summary>
        /// Starts PaymentCards as an empty list so a new instance can be added to without a null
        /// check.
        /// </summary>
        public PaymentUserDetails()
        {
            PaymentCards = new List<PaymentCard>();
        }
        public int ObjectId { get; set; }
        public string CardId { get; set; }
        public string CustomerId { get; set; }
        public List<PaymentCard> PaymentCards { get; set; }
    }

    public class PaymentCard
    {
        public string CardId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string CardEnding { get; set; }
        public string CardNumber { get; set; }
        public string ExpiryMonth { get; set; }
        public string ExpiryYear { get; set; }
        public string Cvc { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string Postcode { get; set; }
        public string Country { get; set; }
    }
}
