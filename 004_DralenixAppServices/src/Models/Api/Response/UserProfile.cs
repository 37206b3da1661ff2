namespace Dralenix.App.Services.Models.Api.Response
{
    public class UserProfile
    {
    }

    public class FriendUser
    {
    }
}
