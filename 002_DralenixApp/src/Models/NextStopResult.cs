/*
 * Carries the current bus stop, the stop being spoken and announcement flags.
 */
using Dralenix.NextStop.Models;

namespace Dralenix.App.Models
{
    public class NextStopResult
    {
        public BusStopModel CurrentBusStop { get; set; }

        public string CurrentlySpokenStop { get; set; }

        public bool AudioAnnouncement { get; set; }

        public bool AnounceMe { get; set; }
    }
}
