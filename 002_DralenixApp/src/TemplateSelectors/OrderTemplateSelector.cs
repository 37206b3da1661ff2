/*
 * Chooses between two order-row layouts: the pending layout only when the order's nullable Pending
 * flag is true, and the normal layout otherwise.
 */
using Dralenix.App.ViewModels.Orders;
using Xamarin.Forms;

namespace Dralenix.App.TemplateSelectors
{
    public class OrderTemplateSelector : DataTemplateSelector
    {
        public DataTemplate OrderTemplate { get; set; }
        public DataTemplate PendingOrderTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object i, BindableObject container)
        {
            var item = (OrderItemViewModel)i;

            // Pending is nullable, so null and false both give OrderTemplate.
            if (item.Pending.HasValue && item.Pending.Value == true)
            {
                return PendingOrderTemplate;
            }

            return OrderTemplate;
        }
    }
}
