/*
 * Builds a bindable list of purchased-ticket groups, one per label from each item's GetDateGroup,
 * where each group is itself the item collection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace Dralenix.App.ViewModels.Tickets
{
    public class TicketPurchasedGroupedViewModel : ObservableCollection<TicketPurchasedViewModel>
    {
        public string Heading { get; set; }

        public static ObservableCollection<TicketPurchasedGroupedViewModel> GroupByDate(List<TicketPurchasedViewModel> items)
        {
            // A null list returns null rather than an empty collection, so callers must check for
            // it.
            if (items == null)
            {
                return null;
            }

            // GroupBy orders groups by the first appearance of each label, and keeps input order
            // within each group.
            var grouped = items.GroupBy(x => x.GetDateGroup().label, x => x);

            var list = new List<TicketPurchasedGroupedViewModel>();

            foreach (var g in grouped)
            {
                var newGroup = new TicketPurchasedGroupedViewModel()
                {
                    Heading = g.Key
                };
                foreach(var c in g.ToList())
                {
                    newGroup.Add(c);
                }
                

                list.Add(newGroup);
            }

            return new ObservableCollection<TicketPurchasedGroupedViewModel>(list);
        }
    }
}
