using System.Collections.Generic;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.Services.Models.ApiV2.Response
{
    /// <summary>
    /// A friend link of the user: Id names the link (used to delete it or gift to it), Friend the
    /// other user.
    /// </summary>
    public class FriendEntity
    {
        public int Id { get; set; }
        public FriendUser Friend { get; set; }
    }

    public class FriendsResponseModel
    {
        public List<FriendEntity> Objects { get; set; }
    }
}
