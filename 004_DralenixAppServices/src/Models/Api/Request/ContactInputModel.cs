/*
 * Request body for a contact form: sender name, email address and message text.
 */
namespace Dralenix.App.Services.Models.Api.Request
{
    public class ContactInputModel
    {
        public string Name { get; set; }

        public string Email { get; set; }

        public string Message { get; set; }
    }
}
