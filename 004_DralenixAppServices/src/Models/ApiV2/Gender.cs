namespace Dralenix.App.Services.Models.ApiV2
{
    /// <summary>
    /// Gender choices; NotSpecified is zero, so it is the default value.
    /// </summary>
    public enum Gender
    {
        NotSpecified,
        Male,
        Female,
        Other
    }
}
