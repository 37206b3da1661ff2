/*
 * Holds two lists of subscriptions, all that are on offer and the user's own, and shows each one
 * grouped by kind. The grouped views are computed on every read, so each list setter also raises a
 * notice for its grouped twin. The commands call virtual hooks that do nothing here. Subclasses
 * override them to load data and to subscribe or unsubscribe.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Dralenix.App.Models;
using Xamarin.Forms;

namespace Dralenix.App.ViewModels.Notifications
{
    /// <summary>
    /// The alert choices: every subscription on offer (Items) and the user's own (MyItems), each
    /// also grouped by kind for the lists. Subclasses do the loading and the (un)subscribing.
    /// </summary>
    public class BaseNotificationSettingsViewModel : BaseViewModelExtendable
    {
        private ObservableCollection<SubscriptionItem> items;
        public ObservableCollection<SubscriptionItem> Items
        {
            get => items;
            set
            {
                items = value;
                RaisePropertyChanged(() => Items);
                // GroupedItems is rebuilt on each read, so this notice makes the view fetch new
                // groups. Items added inside the same collection raise no notice for GroupedItems.
                RaisePropertyChanged(() => GroupedItems);
            }
        }

        private ObservableCollection<SubscriptionItem> myItems;
        public ObservableCollection<SubscriptionItem> MyItems
        {
            get => myItems;
            set
            {
                myItems = value;
                RaisePropertyChanged(() => MyItems);
                RaisePropertyChanged(() => GroupedMyItems);
            }
        }

        public ObservableCollection<GroupedItemsList> GroupedItems => Group(Items);

        public ObservableCollection<GroupedItemsList> GroupedMyItems => Group(MyItems);

        /// <summary>
        /// One group per kind of subscription, in the order the kinds first appear.
        /// </summary>
        private static ObservableCollection<GroupedItemsList> Group(ObservableCollection<SubscriptionItem> list)
        {
            // A null list gives no groups. GroupBy keeps the order in which keys first appear, so
            // items of kinds X, Y, X give group "X" with two items and then group "Y" with one.
            var groups = (list ?? new ObservableCollection<SubscriptionItem>())
                .GroupBy(x => x.Type)
                .Select(g => new GroupedItemsList(g.Key.ToString(), g.Cast<object>()));
            return new ObservableCollection<GroupedItemsList>(groups);
        }

        /// <summary>
        /// The commands pass force as true, and other callers get false by default.
        /// </summary>
        public ICommand GetSubsCommand => new Command(() => GetSubsAsync(true));

        public ICommand GetMySubsCommand => new Command(() => GetMySubsAsync(true));

        public ICommand OpenAppSettingsCommand => new Command(OpenAppSettingsCommandAsync);

        /// <summary>
        /// Of the subscribe hooks only Unsubscribe and Toggle have commands, while
        /// SubscribeCommandAsync is left for subclasses to call.
        /// </summary>
        public ICommand UnsubscribeCommand => new Command<SubscriptionItem>(UnsubscribeCommandAsync);

        public ICommand ToggleSubscribeCommand => new Command<SubscriptionItem>(ToggleSubscribeCommandAsync);

        public virtual void OpenAppSettingsCommandAsync()
        {
        }

        public virtual void SubscribeCommandAsync(SubscriptionItem item)
        {
        }

        public virtual void UnsubscribeCommandAsync(SubscriptionItem item)
        {
        }

        public virtual void ToggleSubscribeCommandAsync(SubscriptionItem item)
        {
        }

        public virtual void GetSubsAsync(bool force = false)
        {
        }

        public virtual void GetMySubsAsync(bool force = false)
        {
        }
    }
}
