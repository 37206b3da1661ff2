/*
 * Vehicle body types; Unknown is zero, so unset values read Unknown.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public enum VehicleSize
    {
        Unknown,
        SingleDecker,
        DoubleDecker
    }
}
