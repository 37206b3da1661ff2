using System;
using Dralenix.App.Services.Models.ApiV2.Response;

namespace Dralenix.App.ViewModels.Notifications
{
    /// <summary>
    /// One notification in the list. Type and Event pick its layout, and Details holds what that
    /// layout shows.
    /// </summary>
    public class NotificationItemViewModelV2
    {
        public NotificationItemViewModelV2(NotificationItem x)
        {
            Type = x.Type;
            Event = x.Event;
            Date = x.Date;
            Subject = x.Subject;
            Content = x.Content;
            Details = x.Details;
        }

        public NotificationType Type { get; set; }
        public NotificationEvent Event { get; set; }
        public DateTime Date { get; set; }
        public string Subject { get; set; }
        public string Content { get; set; }
        public NotificationDetailsModel Details { get; set; }
    }
}
