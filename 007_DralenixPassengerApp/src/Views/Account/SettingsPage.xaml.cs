/*
 * Builds the account settings menu for a Xamarin.Forms page and reacts when an entry is tapped.
 * The constructor reads the login state, the region and the company's configured menu pages from
 * app-wide services, builds an ordered list of menu items, and gives it to the view model before
 * the XAML is loaded. When an item is chosen, its Logout flag decides whether stored session data
 * is wiped first. The page then either runs the refer-a-friend flow or creates the item's target
 * page by reflection and pushes it. The refer flow collects a friend through a form, sends it to
 * the API and reports the result in a modal.
 */
using System;
using Dralenix.App.Models;
using Dralenix.App.Resources;
using Dralenix.App.Services.Models.Api.Response.NextStop;
using Dralenix.App.ViewModels.Account;
using Dralenix.Companies;
using Dralenix.Companies.Models;
using Dralenix.PassengerApp.Views.Components;
using Dralenix.PassengerApp.Views.Notifications;
using Dralenix.PassengerApp.Views.Payments;
using Dralenix.PassengerApp.Views.Templates;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {

        /// <summary>
        /// Casts whatever BindingContext holds, so it is only meaningful after the constructor has
        /// set the SettingsViewModel.
        /// </summary>
        SettingsViewModel ViewModel => (SettingsViewModel)BindingContext;

        public SettingsPage()
        {
            // A non-null stored user is the only test for being signed in, and it decides which
            // entries appear below.
            bool isLoggedIn = App.Current.SettingsService.User != null;
            RegionModel region = App.Current.SettingsService.Region;
            // Falls back to a generic label when there is no region or its display name is null or
            // empty.
            var buttonText = string.IsNullOrEmpty(region?.DisplayName) ? "Your region" : region.DisplayName;
            AppMenu menu = App.Current.CompanyConfiguration.AppConfiguration.DralenixPassenger.Menu;

            // Order matters: the two inserts at positions 0 and 1 push this entry to third place.
            // Signed in with friends and rewards enabled gives Your details, Notifications,
            // Settings and info, Friends and family, Rewards, Manage payment cards, region, Change
            // password, Help, account deletion, Sign out. Signed out gives Settings and info,
            // region, Help, Sign in.
            var items = new List<MasterDetailPageMenuItem>()
            {
               new MasterDetailPageMenuItem { Id = 1, Title =  AppResources.SettingsAndInfo, Icon = "fas cogs", TargetType = typeof(SettingsAndInfoPage), MenuScreen = false, RequiresLogin = false },
            };

            if (isLoggedIn)
            {
                items.Insert(0, new MasterDetailPageMenuItem { Id = 0, Title = "Your details", Icon = "fas user-circle", TargetType = typeof(YourDetailsPage), MenuScreen = false, RequiresLogin = true });
                items.Insert(1, new MasterDetailPageMenuItem { Id = 1, Title = "Notifications", Icon = "fas bell", TargetType = typeof(NotificationsPage), MenuScreen = false, RequiresLogin = true });

                if (menu.Pages.Any(page => page == AppPage.FriendsFamily))
                {
                    items.Add(new MasterDetailPageMenuItem { Id = 0, Title = "Friends and family", Icon = "fas user-friends", TargetType = typeof(FriendsPage), MenuScreen = false, RequiresLogin = true });
                }

                if (menu.Pages.Any(page => page == AppPage.Rewards))
                {
                    items.Add(new MasterDetailPageMenuItem { Id = 0, Title = "Rewards", Icon = "fas star", TargetType = typeof(RewardsPage), MenuScreen = false, RequiresLogin = true });
                }

                if (menu.Pages.Any(page => page == AppPage.Refer))
                {
                    items.Add(new MasterDetailPageMenuItem { Id = 0, Title = "Refer a friend", Icon = "fas user-plus", TargetType = typeof(AddFriendForm), MenuScreen = false, RequiresLogin = true });
                }

                items.Add(new MasterDetailPageMenuItem { Id = 0, Title = "Manage payment cards", Icon = "fas credit-card", TargetType = typeof(ManagePaymentMethodsPage), MenuScreen = false, RequiresLogin = true });
            }

            // The region entry's title is the current region name, so the button shows where the
            // user is set.
            items.Add(new MasterDetailPageMenuItem { Id = 0, Title = buttonText, Icon = "fas map-marked", TargetType = typeof(Company.RegionPage), MenuScreen = false, RequiresLogin = false });

            if (isLoggedIn)
            {
                items.Add(new MasterDetailPageMenuItem { Id = 1, Title = "Change password", Icon = "fas key", TargetType = typeof(ChangePasswordPage), MenuScreen = false, RequiresLogin = true });
            }

            items.Add(new MasterDetailPageMenuItem { Id = 2, Title = "Help", Icon = "fas life-ring", TargetType = typeof(HelpPage), MenuScreen = false });

            if (isLoggedIn)
            {
                items.Add(new MasterDetailPageMenuItem { Id = 3, Title = AppResources.MenuRequestAccountDeletion, Icon = "fas user-slash", TargetType = typeof(DeleteAccount), Logout = false, MenuScreen = false, RequiresLogin = true });
                items.Add(new MasterDetailPageMenuItem { Id = 3, Title = "Sign out", Icon = "fas sign-out-alt", TargetType = typeof(MainPage), Logout = true, MenuScreen = false });
            }
            else
            {
                // Sign in also sets Logout, so choosing it clears any leftover session state and
                // runs Authorize before pushing MainPage.
                items.Add(new MasterDetailPageMenuItem { Id = 7, Title = "Sign in", TargetType = typeof(MainPage), Logout = true, MenuScreen = false, Icon = "fas sign-in-alt" });
            }

            // Set before InitializeComponent so XAML bindings find the item list when the page
            // loads.
            this.BindingContext = new SettingsViewModel(items);

            InitializeComponent();
        }

        async void Item_Selected(object sender, SelectedItemChangedEventArgs e)
        {
            // Skips selections that are not menu items, including the null selection raised when
            // SelectedItem is reset at the end of this handler.
            if (!(e.SelectedItem is MasterDetailPageMenuItem item))
            {
                return;
            }

            if (item.Logout)
            {
                // Clears every stored session value, then the cache and cookies, and awaits token
                // deletion before Authorize runs.
                App.Current.SettingsService.User = null;
                App.Current.SettingsService.Company = null;
                App.Current.SettingsService.Region = null;
                App.Current.SettingsService.TicketTag = null;
                App.Current.SettingsService.SavedFriends = null;

                App.Current.DataManagementService.ClearCache();
                App.Current.NativeServices.ClearAllCookies();
                await App.Current.DeleteToken();
                App.Current.Authorize();
            }

            // The refer entry opens a form instead of a page; ReferFriend is not awaited, so the
            // selection is cleared straight away.
            if (item.TargetType == typeof(AddFriendForm))
            {
                ReferFriend();
            }
            else
            {
                // The target type must derive from Page and have a public parameterless
                // constructor, or this throws.
                var page = (Page)Activator.CreateInstance(item.TargetType);

                await Navigation.PushAsync(page);
            }

            ((ListView)sender).SelectedItem = null;
        }

        async void ReferFriend()
        {
            try
            {
                // Starts from an empty friend so nothing from an earlier referral is sent again.
                ViewModel.NewFriend = new ObservableFriend() { FirstName = "", LastName = "", EmailAddress = "" };

                await AddFriendForm.CustomForm("Refer a friend", "You can use our refer a friend feature to invite your contacts to the platform.", "ic_user_add_64_colour", null);

                // IsLoading stops a second request from starting while one is already in flight.
                if (!ViewModel.IsLoading)
                {
                    ViewModel.IsLoading = true;

                    // Needs a signed-in user, which holds because the refer entry is only added
                    // when one exists.
                    string id = App.Current.SettingsService.User.Id;
                    var response = await App.Current.ApiService.CreateFriend(id, ViewModel.NewFriend.EmailAddress, ViewModel.NewFriend.FirstName, ViewModel.NewFriend.LastName);

                    ViewModel.IsLoading = false;

                    if (response?.Success == true)
                    {
                        await Modal.Success("Friend invited!", "You have successfully invited a friend.");
                    }
                    else
                    {
                        // A null response still shows this modal, with a null message.
                        await Modal.MessageWithClose("Unable to add", response?.Messages?.FirstOrDefault(), "OK", null, "fas exclamation-triangle");
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
