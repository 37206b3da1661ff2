/*
 * Holds the notifications the user received. Its two commands await virtual hooks that do nothing
 * here, and subclasses override them to load the list and open the settings.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dralenix.App.ViewModels.Notifications
{
    /// <summary>
    /// The notifications the user received. Subclasses load them, open the settings and buy from
    /// a notification.
    /// </summary>
    public class BaseNotificationsViewModel : BaseViewModelExtendable
    {
        private ObservableCollection<NotificationItemViewModelV2> items;
        public ObservableCollection<NotificationItemViewModelV2> Items
        {
            get => items;
            set
            {
                items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        /// <summary>
        /// Command takes a plain action, so the async lambda runs fire-and-forget, and an exception
        /// from the hook is not returned to the caller.
        /// </summary>
        public ICommand GetItemsCommand => new Command(async () => await GetItemsCommandAsync());

        public ICommand NotificationSettingsCommand => new Command(async () => await NotificationSettingsCommandAsync());

        public virtual Task GetItemsCommandAsync() => Task.CompletedTask;

        public virtual Task NotificationSettingsCommandAsync() => Task.CompletedTask;

        /// <summary>
        /// No command is bound to AddToCart here. Subclasses call or override it with a fare id.
        /// </summary>
        public virtual Task AddToCart(int fareId) => Task.CompletedTask;
    }
}
