/*
 * Maps a purchased ticket's status to one of six layouts by checking the known statuses in turn,
 * with UnknownTemplate as the fallback. Each check casts the item again, so an item that is not a
 * TicketPurchasedViewModel throws InvalidCastException on the first check.
 */
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.ViewModels.Tickets;
using Xamarin.Forms;

namespace Dralenix.App.TemplateSelectors
{
    public class TicketDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ActiveTemplate { get; set; }
        public DataTemplate InactiveTemplate { get; set; }
        public DataTemplate PendingTemplate { get; set; }
        public DataTemplate PausedTemplate { get; set; }
        public DataTemplate ExpiredTemplate { get; set; }
        public DataTemplate UnknownTemplate { get; set; }


        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The first status that matches wins; the statuses are distinct values, so the order
            // of the checks does not change the result.
            if (((TicketPurchasedViewModel)item).Status == TicketStatus.Active)
            {
                return ActiveTemplate;
            }
            else if (((TicketPurchasedViewModel)item).Status == TicketStatus.Purchased)
            {
                // A ticket that is purchased but not yet active uses the inactive layout.
                return InactiveTemplate;
            }
            else if (((TicketPurchasedViewModel)item).Status == TicketStatus.Expired)
            {
                return ExpiredTemplate;
            }
            else if (((TicketPurchasedViewModel)item).Status == TicketStatus.Pending)
            {
                return PendingTemplate;
            }
            else if (((TicketPurchasedViewModel)item).Status == TicketStatus.Paused)
            {
                return PausedTemplate;
            }
            // Reached for any status other than the five checked above.
            return UnknownTemplate;
        }
    }
}
