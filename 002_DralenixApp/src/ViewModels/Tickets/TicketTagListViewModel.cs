using System.Collections.ObjectModel;

namespace Dralenix.App.ViewModels.Tickets
{
    /// <summary>
    /// The ticket tags a user can filter the ticket list by.
    /// </summary>
    public class TicketTagListViewModel : BaseViewModelExtendable
    {
        private ObservableCollection<TicketTagViewModel> _Items;

        public ObservableCollection<TicketTagViewModel> Items
        {
            get => _Items;
            set
            {
                _Items = value;
                RaisePropertyChanged(() => Items);
            }
        }
    }
}
