/*
 * Carries the pair of user ids that a connection request refers to.
 */
namespace Dralenix.App.Services.Models.Api.Response
{
    public class FriendConnectionRequest
    {
        public string userId { get; set; }
        public string friendId { get; set; }
    }
}
