/*
 * Occupancy levels Low to High; NotAvailable is zero, the default.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public enum VehicleOccupancy
    {
        NotAvailable,
        Low,
        Medium,
        High,
    }
}
