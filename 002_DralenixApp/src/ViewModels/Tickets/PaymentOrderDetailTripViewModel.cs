/*
 * Holds one activated trip of a paid order with its ticket detail. The activation window, whether
 * it is current and whether its length should be displayed are all derived from ActivationDate and
 * ExpiryDate.
 */
using Dralenix.App.Services.Models.Api.Response;
using System;

namespace Dralenix.App.ViewModels.Tickets
{
	public class DateGroup
    {
		public int year { get; set; }
		public int month { get; set; }
		public string label { get; set; }
	}

    public class PaymentOrderDetailTripViewModel
    {
        public int TripId { get; set; }

        public DateTime ActivationDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public DateTime DateActivated { get; set; }

        public TimeSpan ActivationDuration
        {
            get => ExpiryDate - ActivationDate;
        }

        public bool ShouldShowDuration
        {
            // The window is at most 7 days. A 7-day window gives true; a 30-day window gives
            // false.
            get => ActivationDuration <= TimeSpan.FromDays(7);
        }

        public bool IsActive
        {
            get
            {
                var n = DateTime.Now;
                // Both bounds are exclusive and use local time, so exactly at ActivationDate or
                // ExpiryDate the trip is not active.
                return n > ActivationDate && n < ExpiryDate;
            }
        }

        public DetailModel Ticket { get; set; }

        /// <summary>
        /// Copies the trip fields from the model and attaches the given ticket detail.
        /// </summary>
        internal static PaymentOrderDetailTripViewModel Convert(PaymentOrderDetailTripModel x, DetailModel t)
        {
            return new PaymentOrderDetailTripViewModel
            {
                TripId = x.Id,
                ActivationDate = x.ActivationDate,
                ExpiryDate = x.ExpiryDate,
                DateActivated = x.DateActivated,
                Ticket = t
            };
        }
    }
}
