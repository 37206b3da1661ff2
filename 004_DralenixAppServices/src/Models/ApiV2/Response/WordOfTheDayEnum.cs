/*
 * Message kinds Success, Info, Warning and Danger, numbered 0 to 3.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public enum WordOfTheDayEnum
    {
        Success,
        Info,
        Warning,
        Danger,
    }
}
