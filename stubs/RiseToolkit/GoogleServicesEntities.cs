// Stand-in of RiseToolkit.GoogleServices.Entities (RiseToolkit, not served): the Google places and
// directions answers as the apps read them, with Google's own field names.
namespace RiseToolkit.GoogleServices.Entities
{
    /// <summary>One place suggested while the user types an address.</summary>
    public class Prediction
    {
        public string description { get; set; }
        public string place_id { get; set; }
    }

    /// <summary>One step of a route's leg; travel_mode is "TRANSIT", "WALKING", ...</summary>
    public class Step
    {
        public string travel_mode { get; set; }
    }
}
