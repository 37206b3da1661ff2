/*
 * Bus punctuality states; NotAvailable is zero, the default when unset.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public enum BusTimingStatus
    {
        NotAvailable,
        OnTime,
        Late,
        Early,
        Cancelled,
    }
}
