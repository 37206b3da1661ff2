/*
 * Nested classes shaped like a Google Maps Directions API JSON reply. Rootobject holds the status,
 * the geocoded waypoints and the routes; each Route holds Legs, and each Leg holds Steps with
 * their own coordinates, polyline, distance and duration. GoogleMapDirection has no members of its
 * own and only groups these types. The lower-case, underscored property names follow the JSON
 * keys.
 */
namespace Dralenix.App.Services.Models
{
    public class GoogleMapDirection
    {
        public class Rootobject
        {
            public string status { get; set; }
            public Geocoded_Waypoints[] geocoded_waypoints { get; set; }
            public Route[] routes { get; set; }
        }

        public class Geocoded_Waypoints
        {
            public string geocoder_status { get; set; }
            public string place_id { get; set; }
            public string[] types { get; set; }
        }

        public class Route
        {
            public string summary { get; set; }
            public Leg[] legs { get; set; }
            public string copyrights { get; set; }
            /// <summary>
            /// points holds the whole route as one encoded polyline string, which must be decoded
            /// to get coordinates.
            /// </summary>
            public Overview_Polyline overview_polyline { get; set; }
            /// <summary>
            /// Typed as object[], so warning entries are not mapped to any model type.
            /// </summary>
            public object[] warnings { get; set; }
            /// <summary>
            /// Lists the waypoint indices in the order the route visits them.
            /// </summary>
            public int[] waypoint_order { get; set; }
            public Bounds bounds { get; set; }
        }

        public class Overview_Polyline
        {
            public string points { get; set; }
        }

        public class Bounds
        {
            public Southwest southwest { get; set; }
            public Northeast northeast { get; set; }
        }

        public class Southwest
        {
            public float lat { get; set; }
            public float lng { get; set; }
        }

        public class Northeast
        {
            public float lat { get; set; }
            public float lng { get; set; }
        }

        public class Leg
        {
            public Step[] steps { get; set; }
            public Distance distance { get; set; }
            public Duration duration { get; set; }
            public Start_Location start_location { get; set; }
            public End_Location end_location { get; set; }
            public string start_address { get; set; }
            public string end_address { get; set; }
        }

        /// <summary>
        /// Start_Location and End_Location have the same lat/lng shape but are separate types, and
        /// both Leg and Step reuse them.
        /// </summary>
        public class Start_Location
        {
            public float lat { get; set; }
            public float lng { get; set; }
        }

        public class End_Location
        {
            public float lat { get; set; }
            public float lng { get; set; }
        }

        public class Step
        {
            public string travel_mode { get; set; }
            public Start_Location start_location { get; set; }
            public End_Location end_location { get; set; }
            public Polyline polyline { get; set; }
            public Duration duration { get; set; }
            public string html_instructions { get; set; }
            public Distance distance { get; set; }
        }

        public class Polyline
        {
            public string points { get; set; }
        }

        /// <summary>
        /// Text is the display form and Value the integer amount, which this API gives in metres
        /// for distance and seconds for duration; Leg and Step share these types.
        /// </summary>
        public class Distance
        {
            public string Text { get; set; }
            public int Value { get; set; }
        }

        public class Duration
        {
            public string Text { get; set; }
            public int Value { get; set; }
        }
    }
}
