/*
 * Membership tiers; Gold is zero, so an unset value reads as Gold.
 */
namespace Dralenix.App.Services.Models.Api.Response
{
    public enum MembershipStatus
    {
        Gold,
        Silver,
        Bronze,
        Orange
    }
}
