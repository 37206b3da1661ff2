/*
 * Declares two response enums, each with None first as the zero default.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public enum NBusType
    {
        None,
        Regional,
        Area,
        Metro
    }

    public enum FareBannerType
    {
        None,
        StudentID,
        Photocard16_18,
        YoungPerson
    }
}
