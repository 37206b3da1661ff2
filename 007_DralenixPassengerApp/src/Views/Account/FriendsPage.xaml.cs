/*
 * Shows the signed-in user's friends in a Xamarin.Forms page, and when built with a purchased
 * ticket it serves as the picker for the gift recipient. Both constructors set a title and seed a
 * FriendsViewModel in its loading state. OnAppearing loads the friend list and then subscribes to
 * MessagingCenter messages named under "FriendsViewModel", which OnDisappearing removes again. The
 * add, delete and gift handlers call the API, clear the saved friend data, reload the list and
 * report the outcome in a modal, and the view model's IsBusy flag shields each of them.
 */
using System;
using System.Linq;
using Dralenix.App.Extensions;
using Dralenix.App.ViewModels.Account;
using Dralenix.App.ViewModels.Tickets;
using Dralenix.PassengerApp.Views.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FriendsPage : ContentPage
    {
        /// <summary>
        /// The cast holds because both constructors assign a FriendsViewModel before
        /// InitializeComponent; any other BindingContext would throw InvalidCastException here.
        /// </summary>
        private FriendsViewModel ViewModel => (FriendsViewModel)BindingContext;

        public FriendsPage()
        {
            Title = "Friends And Family";
            // BindingContext is set before InitializeComponent so that XAML bindings resolve
            // against this view model from the start, and IsLoading stays true until OnAppearing
            // finishes.
            BindingContext = new FriendsViewModel { IsLoading = true };
            InitializeComponent();
        }

        public FriendsPage(TicketPurchasedViewModel t)
        {
            Title = "Gift ticket to";
            // Gift mode keeps the purchased ticket on the view model alongside the same loading
            // state.
            BindingContext = new FriendsViewModel { IsLoading = true, Ticket = t };
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                // Any failure here is swallowed, so Items keeps its previous value while the
                // loading flag below is still cleared.
                var allFriends = await App.Current.DataManagementService.Friends(App.Current.SettingsService.User.Id, "");

                ViewModel.Items = allFriends.ToObservableCollection();

            }
            catch
            {

            }

            ViewModel.IsLoading = false;

            // Subscribing on every appearance depends on OnDisappearing unsubscribing the same
            // four messages; otherwise a page shown twice would run each handler twice.
            SubscribeToModelEvents();
        }

        private void SubscribeToModelEvents()
        {
            // The subscriber object is the string literal "FriendsViewModel", not the page, and
            // the Unsubscribe calls in OnDisappearing must pass that same value.
            MessagingCenter.Subscribe<string>("FriendsViewModel", "FriendsRefresh", async sender =>
            {
                var viewModel = (FriendsViewModel) BindingContext;
                viewModel.IsBusy = true;

                // The saved friend list and its date are cleared together before reloading; the
                // delete and add handlers repeat this step after a successful API call.
                App.Current.SettingsService.SavedFriendDate = null;
                App.Current.SettingsService.SavedFriends = null;

                var allFriends = await App.Current.DataManagementService.Friends(App.Current.SettingsService.User.Id, "");

                // Assigning null before the new collection raises two changes, so the bound list
                // empties first and then takes the reloaded items.
                viewModel.Items = null;
                viewModel.Items = allFriends.ToObservableCollection();

                viewModel.IsBusy = false;
             });

            MessagingCenter.Subscribe<string, int>("FriendsViewModel", "FriendDeleted", async (sender, friendId) =>
            {
                // While another operation holds IsBusy, an incoming message is dropped rather than
                // queued.
                if (!ViewModel.IsBusy)
                {
                    ((FriendsViewModel)BindingContext).IsBusy = true;

                    var userId = App.Current.SettingsService.User.Id;
                    var result = await App.Current.ApiService.DeleteFriend(userId, friendId);

                    // A null result counts as failure, and the error modal then shows the first
                    // server message, or null if there is none.
                    if (result?.Success == true)
                    {
                        App.Current.SettingsService.SavedFriendDate = null;
                        App.Current.SettingsService.SavedFriends = null;

                        var allFriends = await App.Current.DataManagementService.Friends(userId, "");

                        ((FriendsViewModel) BindingContext).Items = null;
                        ((FriendsViewModel) BindingContext).Items = allFriends.ToObservableCollection();

                        await Modal.Success("Success", "Friend removed!");
                    }
                    else
                    {
                        await Modal.MessageWithClose("Unable to remove", result?.Messages?.FirstOrDefault(), "OK", null, "fas exclamation-triangle");
                    }

                    ((FriendsViewModel)BindingContext).IsBusy = false;
                }
            });

            MessagingCenter.Subscribe<string, Friend>("FriendsViewModel", "FriendAdded", async (sender, friend) =>
            {
                if (!ViewModel.IsBusy)
                {
                    ((FriendsViewModel)BindingContext).IsBusy = true;

                    var userId = App.Current.SettingsService.User.Id;
                    var result = await App.Current.ApiService.CreateFriend(userId, friend.EmailAddress, friend.FirstName, friend.LastName);

                    if (result?.Success == true)
                    {
                        App.Current.SettingsService.SavedFriendDate = null;
                        App.Current.SettingsService.SavedFriends = null;

                        var allFriends = await App.Current.DataManagementService.Friends(userId, "");

                        ((FriendsViewModel)BindingContext).Items = null;
                        ((FriendsViewModel)BindingContext).Items = allFriends.ToObservableCollection();

                        await Modal.MessageWithClose("Friend added!", "You have successfully added a Friend to your account. \n\n You can now use the ticket gifting option to purchase tickets and gift them to users connected to your account.", "OK", "avatar", null);

                    }
                    else
                    {
                        await Modal.MessageWithClose("Unable to add", result?.Messages?.FirstOrDefault(), "OK", null, "fas exclamation-triangle");
                    }

                    ((FriendsViewModel)BindingContext).IsBusy = false;
                }
            });

            MessagingCenter.Subscribe<string, Tuple<string, Friend>>("FriendsViewModel", "TicketGifted", async (sender, val) =>
            {
                if (!ViewModel.IsBusy)
                {
                    ((FriendsViewModel)BindingContext).IsBusy = true;

                    var userId = App.Current.SettingsService.User.Id;
                    // Item1 is passed through as the ticket argument, and Item2 supplies the
                    // recipient's FriendId and the name used in the success message.
                    var result = await App.Current.ApiService.Gift(userId, val.Item1, val.Item2.FriendId);

                    if (result?.Success == true)
                    {
                        // The gifted ticket leaves the user's tickets, so the cached ticket list
                        // is cleared.
                        App.Current.DataManagementService.ClearMyTicketsCache();

                        await Modal.MessageWithClose("Your ticket has been gifted to " + val.Item2.FirstName + " " + val.Item2.LastName + "!", "Your recipient will be notified via email and will be provided instructions to activate their tickets.", "OK", "ic_gift_64_colour", null);

                        // Popping to root triggers OnDisappearing, which unsubscribes; the IsBusy
                        // reset after this block still runs on the view model.
                        await Navigation.PopToRootAsync();
                    }
                    else
                    {
                        await Modal.MessageWithClose("Unable to gift", result?.Messages?.FirstOrDefault(), "OK", null, "fas exclamation-triangle");
                    }

                    ((FriendsViewModel)BindingContext).IsBusy = false;
                }
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<string>("FriendsViewModel", "FriendsRefresh");
            MessagingCenter.Unsubscribe<string, int>("FriendsViewModel", "FriendDeleted");
            MessagingCenter.Unsubscribe<string, Friend>("FriendsViewModel", "FriendAdded");
            MessagingCenter.Unsubscribe<string, Tuple<string, Friend>>("FriendsViewModel", "TicketGifted");
        }

        /// <summary>
        /// Click handler that resets NewFriend to blank fields, waits for the form to close, then
        /// passes the converted friend to the view model; every exception, including one from the
        /// form, is swallowed.
        /// </summary>
        private async void AddFriend(object sender, EventArgs e)
        {
            try
            {
                ViewModel.NewFriend = new Dralenix.App.ViewModels.Account.ObservableFriend { FirstName = "", LastName ="", EmailAddress = ""};

                await AddFriendForm.CustomForm("Add a friend", "Add a friend or family member to your account to gift them a ticket.", "ic_user_add_64_colour", null);

                // Awaiting the form first ensures NewFriend holds whatever values the form bound
                // into it before they are converted.
                await ViewModel.AddCommanddAsync(ViewModel.NewFriend.ToFriend());

            }
            catch(Exception)
            {
            }
        }
    }
}
