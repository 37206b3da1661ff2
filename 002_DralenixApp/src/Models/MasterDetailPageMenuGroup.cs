/*
 * Groups menu items under a heading, as an observable collection for display.
 */
using Dralenix.App.Interfaces;

namespace Dralenix.App.Models
{
    public class MasterDetailPageMenuGroup : GroupedList<MasterDetailPageMenuItem>, IGroupped
    {
        public MasterDetailPageMenuGroup() : base()
        {
        }
    }
}
