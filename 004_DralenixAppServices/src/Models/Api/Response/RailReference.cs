/*
 * Pairs a station name with its rail code under a numeric id.
 */
namespace Dralenix.App.Services.Models.Api.Response
{
    public class RailReference
    {
        public int Id { get; set; }
        public string StationName { get; set; }
        public string RailCode { get; set; }

    }
}
