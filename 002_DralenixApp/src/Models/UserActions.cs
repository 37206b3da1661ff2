/*
 * Two action models built on ActionViewModel; only the timeline one adds a user id and date.
 */
using System;

namespace Dralenix.App.Models
{
    public class SubscriptionsNotificationAction : ActionViewModel
    {
        public SubscriptionsNotificationAction() : base() { }
    }

    public class TimelineNotificationAction : ActionViewModel
    {
        public string UserId { get; set; }
        /// <summary>
        /// Nullable, so it stays null when no date is set.
        /// </summary>
        public DateTime? Date { get; set; }

        public TimelineNotificationAction() : base() { }
    }
}
