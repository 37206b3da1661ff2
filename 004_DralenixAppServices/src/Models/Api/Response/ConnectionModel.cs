/*
 * Holds one connection between two user profiles, with its creation date, whether a request was
 * sent and its current status.
 */
using System;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class ConnectionModel
    {
        public int ConnectionId { get; set; }
        public bool RequestSent { get; set; }
        public DateTime CreatedDate { get; set; }
        public UserProfile User { get; set; }
        public UserProfile Friend { get; set; }
        public ConnectionStatus ConnectionStatus { get; set; }
    }
}
