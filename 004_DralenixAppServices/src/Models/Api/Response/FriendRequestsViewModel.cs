/*
 * Describes one pending or existing connection request: the other user's id, name and image, its
 * creation date and its status.
 */
using System;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class FriendRequestsViewModel
    {
        public int connectionId { get;  set; }
        public string UserId { get;  set; }
        public string Name { get;  set; }
        public string Image { get;  set; }
        public DateTime DbCreated { get;  set; }
        public ConnectionStatus ConnectionStatus { get;  set; }
    }
}
