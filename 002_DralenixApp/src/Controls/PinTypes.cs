namespace Dralenix.App.Controls
{
    /// <summary>
    /// The end of a journey a JourneyPin marks; the renderer shows "tooltip_start" or
    /// "tooltip_end".
    /// </summary>
    public enum JourneyPinType
    {
        Start,
        End
    }

    /// <summary>
    /// Default gets the large stop marker, every other type the small one.
    /// </summary>
    public enum BusStopPinType
    {
        Default,
        BusStop,
        Main,
        Other
    }

    /// <summary>
    /// Kind of a DralenixPin; no kind is named anywhere yet.
    /// </summary>
    public enum DralenixPinType
    {
    }
}
