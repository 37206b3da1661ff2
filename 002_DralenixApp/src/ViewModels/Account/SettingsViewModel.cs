using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dralenix.App.Models;

namespace Dralenix.App.ViewModels.Account
{
    /// <summary>
    /// A settings menu: its entries, and the friend being entered in the refer-a-friend form.
    /// </summary>
    public class SettingsViewModel : BaseViewModelExtendable
    {
        public SettingsViewModel(List<MasterDetailPageMenuItem> items)
        {
            MenuItems = new ObservableCollection<MasterDetailPageMenuItem>(items);
        }

        public ObservableCollection<MasterDetailPageMenuItem> MenuItems { get; }

        private ObservableFriend newFriend;
        public ObservableFriend NewFriend
        {
            get => newFriend;
            set
            {
                newFriend = value;
                RaisePropertyChanged(() => NewFriend);
            }
        }
    }
}
