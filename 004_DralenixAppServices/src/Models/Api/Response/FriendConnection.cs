/*
 * Combines a connected user with that user's check-in, status and count of unread messages.
 */
using Dralenix.App.Services.Helpers;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class FriendConnection
    {
        public APIUser Connection { get;  set; }

        public AppCheckIn Checkin { get; set; }

        public AppStatus Status { get; set; }

        public int MessagesUnread { get; set; }
    }
}
