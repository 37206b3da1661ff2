/*
 * Groups notification counts for tickets expiring, tickets expired today and cart items, each as a
 * generic NotificationModel.
 */
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class NotificationsViewModel
    {
        public TicketExpiryNotificationViewModel Tickets { get; set; }
        public CartNotificationViewModel Cart { get; set; }
    }

    public class TicketExpiryNotificationViewModel
    {
        public NotificationModel<PaymentOrderDetailModel> TicketExpiring { get; set; }
        public NotificationModel<PaymentOrderDetailModel> TicketExpiredToday { get; set; }
    }

    public class CartNotificationViewModel
    {
        public NotificationModel<OrderDetailsPartialModel> Item { get; set; }
    }

    /// <summary>
    /// Count is a settable value, not computed from Items, so the two can differ when they are
    /// filled separately.
    /// </summary>
    public class NotificationModel<T>
    {
        public int Count { get; set; }
        public List<T> Items { get; set; }
    }
}
