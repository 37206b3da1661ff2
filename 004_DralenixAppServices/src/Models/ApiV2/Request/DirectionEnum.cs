/*
 * Route directions; Unknown is zero, so unset values read as Unknown.
 */
namespace Dralenix.App.Services.Models.ApiV2.Request
{
    public enum DirectionEnum
    {
        Unknown,
        Inbound,
        Outbound,
        Clockwise,
        Anticlockwise
    }
}
