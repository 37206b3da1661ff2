/*
 * A notifications response that holds a list of items. Each item has its own id, date, subject and
 * text, plus a details object that can point at a related user, stop, booking, ticket or service
 * update.
 */
using System;
using System.Collections.Generic;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public class NotificationsResponseModel
    {
        public List<NotificationItem> Objects { get; set; }
    }

    /// <summary>
    /// Type and Event say which of the Details members is filled.
    /// </summary>
    public class NotificationItem
    {
        public int Id { get; set; }
        public NotificationType Type { get; set; }
        public NotificationEvent Event { get; set; }
        public DateTime Date { get; set; }
        public string Subject { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// The notification cells bind the paths Details.User.FirstName and Details.Stop.Name,
        /// which match the members of this object.
        /// </summary>
        public NotificationDetailsModel Details { get; set; }
    }

    public class NotificationDetailsModel
    {
        public FriendUser User { get; set; }
        public BusStop Stop { get; set; }
        public BookingResponseModel Booking { get; set; }
        public DetailModel Ticket { get; set; }
        public RssModelModel ServiceUpdate { get; set; }
    }
}
