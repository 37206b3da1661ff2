/*
 * Picks the list layout for each notification by checking its type first, then its event, and in
 * most branches whether the detail payload that type needs is present. The templates are
 * properties that must be assigned before the selector is used. Notifications that lack their
 * needed details fall back to GeneralTemplate, and types with no branch of their own use
 * UnknownTemplate.
 */
using System;
using Dralenix.App.ViewModels.Notifications;
using Xamarin.Forms;

namespace Dralenix.App.TemplateSelectors
{
    public class NotificationTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Every template starts unset, and none has a default, so any template a branch can return
        /// should be assigned by whatever uses this selector.
        /// </summary>
        public DataTemplate BookingTemplate { get; set; }
        public DataTemplate JourneyStartedTemplate { get; set; }
        public DataTemplate BusScanOnTemplate { get; set; }
        public DataTemplate BusScanOffTemplate { get; set; }
        public DataTemplate GenericContactTemplate { get; set; }
        public DataTemplate BookACoachContactTemplate { get; set; }
        public DataTemplate TicketTemplate { get; set; }
        public DataTemplate RegionTemplate { get; set; }
        public DataTemplate ServiceUpdateTemplate { get; set; }
        public DataTemplate UnknownTemplate { get; set; }
        public DataTemplate GeneralTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object i, BindableObject container)
        {
            // The direct cast throws InvalidCastException for any item that is not a
            // NotificationItemViewModelV2, so this selector only fits lists of that view model.
            var item = (NotificationItemViewModelV2)i;

            switch (item.Type)
            {
                case Services.Models.ApiV2.Response.NotificationType.BusScan:
                    // A scan notification needs both the user and the stop; if either is null, the
                    // general layout is used before the event is even looked at.
                    if (item.Details.User == null || item.Details.Stop == null)
                    {
                        return GeneralTemplate;
                    }

                    // Any event other than ScanOnBus, not only ScanOffBus, gets the scan-off layout.
                    if (item.Event == Services.Models.ApiV2.Response.NotificationEvent.ScanOnBus)
                    {
                        return BusScanOnTemplate;
                    }
                    else
                    {
                        return BusScanOffTemplate;
                    }

                case Services.Models.ApiV2.Response.NotificationType.Contact:
                    // Contact notifications are chosen by event alone, with no check on the
                    // details payload.
                    if (item.Event == Services.Models.ApiV2.Response.NotificationEvent.BookACoach)
                    {
                        return BookACoachContactTemplate;
                    }
                    else
                    {
                        return GenericContactTemplate;
                    }
                case Services.Models.ApiV2.Response.NotificationType.Booking:
                    // The booking check comes before the event check, so a JourneyStarted event
                    // that has no booking still gets the general layout.
                    if (item.Details.Booking == null)
                    {
                        return GeneralTemplate;
                    }

                    if (item.Event == Services.Models.ApiV2.Response.NotificationEvent.JourneyStarted)
                    {
                        return JourneyStartedTemplate;
                    }
                    else
                    {
                        return BookingTemplate;
                    }

                case Services.Models.ApiV2.Response.NotificationType.Ticket:
                    // A ticket notification uses the ticket layout only when ticket details are
                    // present.
                    if (item.Details.Ticket == null)
                    {
                        return GeneralTemplate;
                    }
                    return TicketTemplate;

                case Services.Models.ApiV2.Response.NotificationType.Alert:
                    // This null check also covers region events, so a region alert with no service
                    // update gets the general layout and not the region layout.
                    if (item.Details.ServiceUpdate == null)
                    {
                        return GeneralTemplate;
                    }

                    // An alert event that is neither issued nor localised still gets the service
                    // update layout, so only Region selects the region layout.
                    if (item.Event == Services.Models.ApiV2.Response.NotificationEvent.Service)
                    {
                        return ServiceUpdateTemplate;
                    }
                    else if (item.Event == Services.Models.ApiV2.Response.NotificationEvent.Region)
                    {
                        return RegionTemplate;
                    }
                    else
                    {
                        return ServiceUpdateTemplate;
                    }
                // Unknown shares the fallback with any type not listed above.
                case Services.Models.ApiV2.Response.NotificationType.Unknown:
                default:
                    return UnknownTemplate;
            }
        }
    }
}
