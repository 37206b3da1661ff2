/*
 * Mobile platform kinds: Android is 0 and IOS is 1.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public enum AppType
    {
        Android,
        IOS
    }
}
