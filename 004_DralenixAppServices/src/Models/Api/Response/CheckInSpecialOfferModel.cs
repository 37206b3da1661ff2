/*
 * Check-in responses: CheckIn holds the user, message, creation time, deleted flag and string
 * coordinates, and CheckInSpecialOffer extends it with an offer id and the offer itself.
 */
using System;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class CheckInSpecialOffer : CheckIn
    {
        public int OfferId { get; set; }
        public SpecialOffer Offer { get; set; }
    }

    public class CheckIn
    {
        public int Id { get; set; }

        public string UserId { get; set; }
        public UserProfile User { get; set; }
        public string Message { get; set; }

        public DateTime DbCreated { get; set; }

        public bool Deleted { get; set; }

        public string Latitude { get; set; }
        public string Longitude { get; set; }
    }
}
