/*
 * Request body for checking in to an offer, carrying the offer id, the user's current coordinates,
 * the user id and a message.
 */
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.Services.Models.Api.Request
{
    public class CheckInOffer
    {
        public int OfferId { get; set; }

        public LatitudeLongitude CurrentLocation { get; set; }

        public string UserId { get; set; }

        public string Message { get; set; }
    }
}
