/*
 * Represents an image by its id, URL and alt text.
 */
namespace Dralenix.App.Services.Models.Api.Response
{
    public class Image
    {
        public string Alt { get; set; }
        public string URL { get; set; }
        public int Id { get; set; }
    }
}
