/*
 * Media kinds Audio, Video and Image, numbered 0 to 2 in order.
 */
namespace Dralenix.App.Services.Models.Api.Response.NextStop.V2
{
    public enum ActionEnum
    {
        Audio,
        Video,
        Image
    }
}
