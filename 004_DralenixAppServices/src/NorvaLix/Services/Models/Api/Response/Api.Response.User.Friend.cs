/*
 * Response shapes for friend connections. FriendConnection pairs the friend's user record with a
 * check-in, an app status and an unread message count. ConnectionStatusModel holds a status with
 * its request and confirmation times. FriendSearchResultViewModel describes a search hit with its
 * connection details and membership level. ConnectionModel records a user, a friend and the status
 * between them.
 */
using Dralenix.App.Services.Helpers;
using System;

namespace NorvaLix.Services.Models.Api.Response
{
    public class FriendConnection
    {
        public Dralenix.App.Services.Models.Api.Response.FriendUser Connection { get; set; }
        public Dralenix.App.Services.Models.Api.Response.CheckIn Checkin { get; set; }
        public AppStatus Status { get; set; }
        public int MessagesUnread { get; set; }
    }

    public class ConnectionStatusModel
    {
        public ConnectionStatus ConnectionStatus { get; set; }
        public DateTime? RequestDate { get; set; }
        public DateTime? ConfirmedDate { get; set; }
    }

    public class AppStatus
    {
        public string StatusMessage { get; set; }
        public DateTime Created { get; set; }
    }

    public class FriendSearchResultViewModel
    {
        public string UserId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Recomputed on every read from the current FirstName and LastName through
        /// StringHelper.Name, and it has no setter.
        /// </summary>
        public string Name => StringHelper.Name(this.FirstName, this.LastName);

        public string Image { get; set; }

        public string Location { get; set; }

        public string CoverImage { get; set; }

        public ConnectionStatus ConnectionStatus { get; set; }

        /// <summary>
        /// Enum member name of ConnectionStatus as text, or its number when the value is not a
        /// defined member.
        /// </summary>
        public string AlreadyConnected => this.ConnectionStatus.ToString();

        public int? RequestId { get; set; }

        public DateTime? ConnectionRequestDate { get; set; }

        public DateTime? ConnectionConfirmedDate { get; set; }

        public Dralenix.App.Services.Models.Api.Response.MembershipLevel Level { get; set; }
    }


    public class ConnectionModel
    {
        public int ConnectionId { get; set; }
        public bool RequestSent { get; set; }
        public DateTime CreatedDate { get; set; }
        public Dralenix.App.Services.Models.Api.Response.UserProfile User { get; set; }
        public Dralenix.App.Services.Models.Api.Response.UserProfile Friend { get; set; }
        public ConnectionStatus ConnectionStatus { get; set; }
    }

}
