/*
 * Request body naming a user and a friend to connect, as string IDs.
 */
namespace NorvaLix.Services.Models.Api.Request
{
    public class FriendConnectionRequest
    {
        public string userId { get; set; }
        public string friendId { get; set; }
    }
}
