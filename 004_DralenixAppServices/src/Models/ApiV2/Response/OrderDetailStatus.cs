/*
 * Order line states; NotActivated is zero, so unset values read NotActivated.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public enum OrderDetailStatus
    {
        NotActivated,
        Activated,
        Expired,
        Cancelled,
        Pending,
        Paused
    }
}
