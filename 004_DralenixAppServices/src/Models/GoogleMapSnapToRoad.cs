/*
 * Nested classes shaped like a Google Roads snap-to-roads JSON reply, which is a list of points
 * moved onto roads.
 */
namespace Dralenix.App.Services.Models
{
    public class GoogleMapSnapToRoad
    {
        public class Rootobject
        {
            public Snappedpoint[] snappedPoints { get; set; }
        }

        public class Snappedpoint
        {
            public Location location { get; set; }
            /// <summary>
            /// Points back to the index of the input point that this snapped point came from.
            /// </summary>
            public int originalIndex { get; set; }
            public string placeId { get; set; }
        }

        public class Location
        {
            public float latitude { get; set; }
            public float longitude { get; set; }
        }

    }
}
