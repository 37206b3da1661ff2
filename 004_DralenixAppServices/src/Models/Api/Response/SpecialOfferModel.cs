/*
 * Special offer shapes. SpecialOfferBasic holds an offer's id, title, text, dates, location and
 * image. SpecialOffer extends it with promotional, contact, category, reward, approval and
 * audience details.
 */
using System;
using System.Collections.Generic;

using Dralenix.App.Services.Helpers;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class SpecialOffer : SpecialOfferBasic
    {
        public string PromoText { get; set; }
        public string PromoText2 { get; set; }
        public string PromoCode { get; set; }

        public string WidgetTitle { get; set; }
        public string WidgetText { get; set; }
        public string WidgetImage { get; set; }

        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string TownCity { get; set; }
        public string County { get; set; }
        public string PostCode { get; set; }

        public string ContactNumber { get; set; }
        public string EmailAddress { get; set; }
        public string WebsiteAddress { get; set; }

        public int CategoryId { get; set; }
        public string CategoryName { get; set; }
        /// <summary>
        /// BusPoints and Rating are plain integers set from the response; nothing here bounds them.
        /// </summary>
        public int BusPoints { get; set; }
        public int Rating { get; set; }
        public bool Approved { get; set; }
        public string VoucherLink { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int PlaceLocationId { get; set; }
        public int PlaceId { get; set; }
        public string Terms { get; set; }
        /// <summary>
        /// Friends is a list of full UserProfile objects, not ids.
        /// </summary>
        public List<UserProfile> Friends { get; set; }

        public string BrandLogo { get; set; }
        public List<MembershipLevel> Exclusive { get; set; }
        public DateTime DbCreated { get; set; }
    }

    public class SpecialOfferBasic
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string MainText { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// Location uses the LatitudeLongitude type, unlike the string coordinates on CheckIn.
        /// </summary>
        public LatitudeLongitude Location { get; set; }
        public string Image { get; set; }

    }
}
