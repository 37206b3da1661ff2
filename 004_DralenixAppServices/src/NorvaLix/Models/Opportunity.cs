/*
 * Opportunity model on Contact, built empty, from a contact or from a lead, adding a qualification
 * flag and an estimated amount labelled through Display and Currency.
 */
using System;
using Dralenix.App.Services;

namespace NorvaLix.Models
{
	public class Opportunity : Contact
	{
		public Opportunity()
		{
		}

        public Opportunity(IContact contact) : base(contact)
        {
        }

        public Opportunity(ILead lead) : base(lead)
        {
        }

        [Display("Qualified?")]
        public bool IsQualified { get; set; }

        [Currency]
        [Display("Est. Amount")]
        public decimal EstimatedAmount { get; set; }

        public override string ToString()
        {
            // A zero amount adds no suffix; above 1000 the amount is divided and tagged K, so
            // 25000 prints " - $25K" under US culture, while exactly 1000 prints " - $1,000".
            return string.Format("{0}{1}", Company, EstimatedAmount == decimal.Zero ? String.Empty : string.Format(" - {0:C0}{1}", EstimatedAmount > 1000 ? EstimatedAmount / 1000 : EstimatedAmount, EstimatedAmount > 1000 ? "K" : String.Empty));
        }
    }
}
