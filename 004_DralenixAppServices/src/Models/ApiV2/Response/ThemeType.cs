/*
 * Theme choices; None is zero, the default, followed by three theme variants.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public enum ThemeType
    {
        None,
        NBusRegional,
        NBusArea,
        NBusMetro
    }
}
