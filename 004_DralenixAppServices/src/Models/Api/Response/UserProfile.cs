/*
 * Declares UserProfile with no members, and FriendUser, the other user in a friend link, with an
 * id, email, name and image.
 */
namespace Dralenix.App.Services.Models.Api.Response
{
    public class UserProfile
    {
    }

    public class FriendUser
    {
        public string Id { get; set; }
        public string EmailAddress { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Image { get; set; }
    }
}
