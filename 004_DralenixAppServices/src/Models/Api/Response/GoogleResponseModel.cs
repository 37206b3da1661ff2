/*
 * Groups the shapes of a distance lookup result: a DistanceModel pairing a Distance with a
 * Duration, each holding display text and a numeric value.
 */
namespace Dralenix.App.Services.Models.Api.Response
{
    public class GoogleResponseModel
    {
        public class DistanceModel
        {
            public Distance Distance { get; set; }
            public Duration Duration { get; set; }
        }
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
