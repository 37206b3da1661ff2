/*
 * A notification subscriptions response: each item pairs a group name with an
 * AppNotificationActionEnum action.
 */
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public class NotificationSubscriptionResponseModel
    {
        public List<NotificationSubscriptionItem> Objects { get; set; }
    }

    public class NotificationSubscriptionItem
    {
        public string GroupName { get; set; }
        public AppNotificationActionEnum Action { get; set; }
    }
}
