namespace Dralenix.App.Services.Models.Api.Response
{
    // Order is very important, please do not change
    public enum PlaceType
    {
        /// <summary>
        /// Hotel is 0, Airport is 1 and BusStop is 2. New members belong after BusStop.
        /// </summary>
        Hotel,
        Airport,
        BusStop
    }
}
