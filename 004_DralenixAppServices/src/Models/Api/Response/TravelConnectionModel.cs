/*
 * Response body linking a connection value to a stop ATCO code, a line name and a company id.
 */
namespace Dralenix.App.Services.Models.Api.Response
{
    public class TravelConnectionModel
    {
        public int Id { get; set; }

        public string Connection { get; set; }

        public string Atcocode { get; set; }

        public string LineName { get; set; }

        public int CompanyId { get; set; }
    }
}
