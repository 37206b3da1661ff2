/*
 * Shapes a Bing Maps route resource for deserializing: a route holds legs, each leg holds
 * itinerary items, and each item has its instruction text, distance, details and maneuver point.
 */
namespace Dralenix.App.Services.Models.Api.Response.BingModels.Directions
{
    /// <summary>
    /// A Bing Maps route resource: the fields the walking directions screen reads.
    /// </summary>
    public class Resource
    {
        /// <summary>
        /// travelDistance and travelDuration are measured in the units named by distanceUnit and
        /// durationUnit.
        /// </summary>
        public float travelDistance { get; set; }
        public int travelDuration { get; set; }
        public string distanceUnit { get; set; }
        public string durationUnit { get; set; }
        public Routeleg[] routeLegs { get; set; }
    }

    public class Routeleg
    {
        public Itineraryitem[] itineraryItems { get; set; }
    }

    public class Itineraryitem
    {
        /// <summary>
        /// An item's distance is a double, while the route total above is a float.
        /// </summary>
        public double travelDistance { get; set; }
        public Instruction instruction { get; set; }
        public Detail[] details { get; set; }
        public Maneuverpoint maneuverPoint { get; set; }
    }

    public class Instruction
    {
        public string text { get; set; }
    }

    public class Detail
    {
        public string mode { get; set; }
        public string maneuverType { get; set; }
    }

    public class Maneuverpoint
    {
        /// <summary>
        /// The maneuver point's position, given as an array of numbers.
        /// </summary>
        public double[] coordinates { get; set; }
    }
}
