/*
 * Holds the friends list, the friend being typed into the add form and an optional ticket to gift.
 * Its commands change no data themselves. Each one posts a MessagingCenter message with
 * "FriendsViewModel" as sender, and whoever subscribes does the refresh, add, delete or gift.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Dralenix.App.ViewModels.Tickets;
using Xamarin.Forms;

namespace Dralenix.App.ViewModels.Account
{
    /// <summary>
    /// The friends list. Its commands tell the page through MessagingCenter ("FriendsViewModel":
    /// FriendsRefresh, FriendAdded, FriendDeleted, TicketGifted); the page makes the calls.
    /// </summary>
    public class FriendsViewModel : BaseViewModelExtendable
    {
        private ObservableCollection<Friend> items;
        public ObservableCollection<Friend> Items
        {
            get => items;
            set
            {
                items = value;
                RaisePropertyChanged(() => Items);
            }
        }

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

        /// <summary>
        /// The ticket being gifted; when set, choosing a friend gifts it to them.
        /// </summary>
        private TicketPurchasedViewModel ticket;
        public TicketPurchasedViewModel Ticket
        {
            get => ticket;
            set
            {
                ticket = value;
                RaisePropertyChanged(() => Ticket);
            }
        }

        /// <summary>
        /// The getter builds a new Command on each read, and the refresh message carries no
        /// argument.
        /// </summary>
        public ICommand GetFriends_Command => new Command(() =>
            MessagingCenter.Send(nameof(FriendsViewModel), "FriendsRefresh"));

        /// <summary>
        /// Sends FriendId, the id of the connection, and not the friend's user Id.
        /// </summary>
        public ICommand Delete_Command => new Command<Friend>(friend =>
            MessagingCenter.Send(nameof(FriendsViewModel), "FriendDeleted", friend.FriendId));

        /// <summary>
        /// Pairs Ticket.TicketCode with the chosen friend in one Tuple, so Ticket must be set
        /// before a friend is picked.
        /// </summary>
        public ICommand Select_Command => new Command<Friend>(friend =>
            MessagingCenter.Send(nameof(FriendsViewModel), "TicketGifted", Tuple.Create(Ticket.TicketCode, friend)));

        /// <summary>
        /// Posts the message at once and returns an already completed task, so awaiting it does not
        /// wait for the friend to be added.
        /// </summary>
        public Task AddCommanddAsync(Friend friend)
        {
            MessagingCenter.Send(nameof(FriendsViewModel), "FriendAdded", friend);
            return Task.CompletedTask;
        }
    }
}
