/*
 * Nested classes shaped like a Google Distance Matrix JSON reply: the origin and destination
 * addresses, an overall status and a grid of results.
 */
namespace Dralenix.App.Services.Models
{
    public class GoogleMapDistance
    {
        public class Rootobject
        {
            public string[] destination_addresses { get; set; }
            public string[] origin_addresses { get; set; }
            public Row[] rows { get; set; }
            public string status { get; set; }
        }

        /// <summary>
        /// Each Row matches one origin and each of its elements one destination, in the order of
        /// the address arrays; every Element carries its own status.
        /// </summary>
        public class Row
        {
            public Element[] elements { get; set; }
        }

        public class Element
        {
            public Distance distance { get; set; }
            public Duration duration { get; set; }
            public string status { get; set; }
        }

        public class Distance
        {
            public string text { get; set; }
            public int value { get; set; }
        }

        public class Duration
        {
            public string text { get; set; }
            public int value { get; set; }
        }

    }
}
