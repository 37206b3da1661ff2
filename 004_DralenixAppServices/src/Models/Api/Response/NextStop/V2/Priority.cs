namespace Dralenix.App.Services.Models.Api.Response.NextStop.V2
{
    /// <summary>
    /// Five priority levels, from Lowest at 0 up to Highest at 4.
    /// </summary>
    public enum Priority
    {
        Lowest,
        Low,
        Normal,
        High,
        Highest
    }
}
