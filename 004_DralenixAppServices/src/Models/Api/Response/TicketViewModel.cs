/*
 * Carries everything needed to show one owned ticket: the holder, the ticket and fare, its images
 * as both URLs and Base64 models, colours, its activation, purchase and expiry dates, codes, and
 * company details. It sits next to the barcode data and scanner flag that are shown with it.
 */
using System;
using Dralenix.App.Services.Helpers;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class MyTicketViewModel
    {
        public MyTicketDetailsModel TicketDetail { get; set; }
        public string BarcodeData { get; set; }
        public bool HasScanner { get; set; }
    }

    public class MyTicketDetailsModel
    {
        public int OrderId { get; set; }
        public DateTime OrderDate { get; set; }
        public int PaymentOrderId { get; set; }
        public string UserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Joins FirstName and LastName with one space. A null part becomes empty, so FirstName
        /// "Ana" with no LastName gives "Ana " with a trailing space.
        /// </summary>
        public string FullName { get { return string.Format("{0} {1}", FirstName, LastName); } }
        public string UserImage { get; set; }
        public Base64Model UserImage64 { get; set; }
        public int TicketId { get; set; }

        /// <summary>
        /// Combines ticket name and fare name. For example, "Day Saver" and "Adult" give "Day Saver
        /// Adult".
        /// </summary>
        public string Name { get { return string.Format("{0} {1}", TicketName, TicketPriceName); } }
        public string TicketName { get; set; }
        public string TicketImage { get; set; }

        public string TicketImageMobile { get; set; }
        public Base64Model TicketImage64 { get; set; }
        public Base64Model TicketImageMobile64 { get; set; }
        public string TicketTerms { get; set; }
        public string TicketColour { get; set; }
        public string TicketColour2 { get; set; }
        public int TicketPriceId { get; set; }
        public string TicketPriceName { get; set; }
        public bool Activated { get; set; }
        /// <summary>
        /// Non-nullable, unlike the nullable activation date on DetailModel, so an unset value
        /// reads as DateTime's default.
        /// </summary>
        public DateTime ActivatedDate { get; set; }
        public DateTime PurchasedDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public string UniqueTicketId { get; set; }
        public string SecurityCode { get; set; }
        /// <summary>
        /// Stored as given rather than compared with ExpiryDate when read.
        /// </summary>
        public bool Expired { get; set; }
        public decimal Price { get; set; }
        public string TicketShortCode { get; set; }
        public string TicketWatermark { get; set; }
        public string CompanyLogo { get; set; }
        public string CompanyName { get; set; }
        public int CompanyTicketerId { get; set; }
    }
}
