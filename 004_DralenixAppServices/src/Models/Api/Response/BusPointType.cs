/*
 * Kinds of bus points activity, numbered 0 to 23 in declaration order; Unknown is 15, not zero, so
 * a default value reads as Account.
 */
namespace Dralenix.App.Services.Models.Api.Response
{
    public enum BusPointType
    {
        Account,
        SocialPost,
        SocialComment,
        RatingReview,
        RatingReviewComment,
        Itinerary,
        ItineraryComment,
        BusFactComment,
        SignUp,
        Poll,
        Connection,
        Place,
        SpecialOfferCheckin,
        BusStopCheckin,
        BusServiceCheckin,
        Unknown,
        UserPlaceComment,
        CheckInComment,
        SavedRouteComment,
        PaymentOrderDetail,
        FriendInvite,
        SocialShare,
        SocialShareComment,
        ProfileCompleted,
    }
}
