/*
 * Holds a photo as a stream, an image string and base64 text.
 */
namespace Dralenix.App.Models
{
    public class NewPhotoModel
    {
        public System.IO.Stream Stream { get; set; }

        public string Image { get; set; }

        public string ImageBase64 { get; set; }
    }
}
