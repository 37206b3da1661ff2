/*
 * Whitelist group kinds: Auth is 0, Ticket 1 and MifareCard 2.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public enum WhiteListGroupType
    {
        Auth,
        Ticket,
        MifareCard
    }
}
