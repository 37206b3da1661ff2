/*
 * Holds a user account as the API returns it: identity, login name and password, contact details,
 * profile image and a flag for having one.
 */
namespace Dralenix.App.Services.Models.Api.Response
{
    public class APIUser
    {
        public string Id { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string EmailAddress { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Image { get; set; }
        public string PhoneNumber { get; set; }
        public bool HasImage { get; set; }
    }
}
