// Stand-in of RiseToolkit.GoogleServices.Entities (RiseToolkit, not served): the Google places and
// directions answers as the apps read them, with Google's own field names.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RiseToolkit.GoogleServices.Entities
{
    /// <summary>Answer of the place autocomplete request.</summary>
    public class AutocompleteRequestRespModel
    {
        public List<Prediction> predictions { get; set; }
    }

    /// <summary>One place suggested while the user types an address.</summary>
    public class Prediction
    {
        public string description { get; set; }
        public string place_id { get; set; }
    }

    /// <summary>Answer of the directions request; IsUnfiltered is set by GoogleService when no route
    /// keeps to the asked operators and all routes are shown.</summary>
    public class DirectionsRequestRespModel
    {
        public string status { get; set; }
        public List<Route> routes { get; set; }
        public bool IsUnfiltered { get; set; }
    }

    public class Route
    {
        public List<Leg> legs { get; set; }
    }

    /// <summary>A text shown to the user with the value it stands for (metres, seconds, or seconds
    /// since 1970 for a time).</summary>
    public class TextValue
    {
        public string text { get; set; }
        public long value { get; set; }
    }

    public class Leg
    {
        public TextValue departure_time { get; set; }
        public TextValue arrival_time { get; set; }
        public TextValue distance { get; set; }
        public TextValue duration { get; set; }
        public string start_address { get; set; }
        public string end_address { get; set; }
        public List<Step> steps { get; set; }

        /// <summary>The local date the leg departs.</summary>
        public DateTime departure_date => departure_time == null ? DateTime.Today : DateTimeOffset.FromUnixTimeSeconds(departure_time.value).LocalDateTime.Date;

        /// <summary>True when the leg departs on another day than today.</summary>
        public bool departure_date_is_different => departure_date != DateTime.Today;
    }

    /// <summary>One step of a route's leg; travel_mode is "TRANSIT", "WALKING", ...</summary>
    public class Step
    {
        public string travel_mode { get; set; }
        public string html_instructions { get; set; }
        public TextValue distance { get; set; }
        public TextValue duration { get; set; }
        public TransitDetails transit_details { get; set; }

        /// <summary>True for the leg's last step (set by GoogleService).</summary>
        public bool IsLast { get; set; }
    }

    public class TransitDetails
    {
        public TextValue departure_time { get; set; }
        public TextValue arrival_time { get; set; }
        public TransitStop arrival_stop { get; set; }
        public int num_stops { get; set; }
        public TransitLine line { get; set; }
    }

    public class TransitStop
    {
        public string name { get; set; }
    }

    public class TransitLine
    {
        public string name { get; set; }
        public string short_name { get; set; }
        public string color { get; set; }
        public string text_color { get; set; }
        public TransitVehicle vehicle { get; set; }
        public List<TransitAgency> agencies { get; set; }

        /// <summary>The line's operator: Google lists one or more, the first runs it.</summary>
        public TransitAgency agency => agencies?.FirstOrDefault();
    }

    public class TransitVehicle
    {
        public string icon { get; set; }
        public string local_icon { get; set; }
    }

    public class TransitAgency
    {
        public string name { get; set; }
        public string url { get; set; }
    }
}
