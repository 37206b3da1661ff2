/*
 * Shows the user's points balance, the rewards on offer and the rewards already claimed. The three
 * lists are fetched in parallel from the API service into the RewardsViewModel that serves as
 * binding context. While the page is visible it listens through MessagingCenter for "Claim" and
 * "DataRefresh" messages sent under the "RewardsViewModel" key, and for clipboard changes.
 * OnDisappearing removes these handlers, so each OnAppearing adds them once more. A successful
 * claim reloads everything and then executes the view model's tab command with true.
 */
using Dralenix.App.ViewModels.Account;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppResources = Dralenix.App.Resources.AppResources;
using Dralenix.App.Extensions;
using Dralenix.PassengerApp.Views.Components;

namespace Dralenix.PassengerApp.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RewardsPage : ContentPage
    {
        RewardsViewModel ViewModel => (RewardsViewModel)BindingContext;

        public RewardsPage()
        {
            Title = "Rewards";
            // The binding context must exist before LoadAllData runs, because ViewModel casts
            // BindingContext.
            BindingContext = new RewardsViewModel()
            {
                IsMyRewards = false
            };

            // This call is not awaited, so it runs up to its first await before
            // InitializeComponent, and only this call sets IsLoading.
            LoadAllData(true);

            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            SubscribeToModelEvents();

            Clipboard.ClipboardContentChanged += OnClipboardContentChanged;
        }

        /// <summary>
        /// Any clipboard change, including one made by CopyToClipboardCommand, shows the clipboard
        /// text in a success modal.
        /// </summary>
        private async void OnClipboardContentChanged(object sender, EventArgs e)
        {
            var clipboard = await Clipboard.GetTextAsync();
            await Modal.Success(clipboard);
        }

        private void SubscribeToModelEvents()
        {
            // Only messages sent with a string sender and these exact type arguments reach the
            // handler, and Unsubscribe must use the same types.
            MessagingCenter.Subscribe<string, RewardViewModel>("RewardsViewModel", "Claim", async (sender, reward) =>
            {
                await ClaimReward(reward);
            });
            MessagingCenter.Subscribe<string>("RewardsViewModel", "DataRefresh", async (sender) =>
            {
                await LoadAllData();
            });
        }

        private async Task ClaimReward(RewardViewModel reward)
        {
            try
            {
                var claimed = await App.Current.ApiService.ClaimRewards(App.Current.SettingsService.User.Id, reward.Id);

                if (claimed.Success)
                {
                    await LoadAllData();

                    // The tab command runs only after the reload finishes, so the tab it switches
                    // to shows refreshed lists.
                    ViewModel.SetTab_Command.Execute(true);
                }
                else
                    throw new Exception(claimed.Messages.FirstOrDefault());
            }
            catch (Exception ex)
            {
                // Both API failures and exceptions thrown by the call itself end in the same
                // dialog.
                App.Current.DisplayErrorMessage("Error claiming reward", ex.Message, "OK");
            }
        }

        private async Task LoadAllData(bool loading = false)
        {
            try
            {
                if (loading)
                    ViewModel.IsLoading = true;

                // IsBusy is set on every reload, while IsLoading is set only for the initial load.
                ViewModel.IsBusy = true;

                // Each fetch catches its own exceptions and shows its own dialog, so one failure
                // leaves the other results in place.
                await Task.WhenAll(new Task[]
                {
                    GetPointsBalance(),
                    GetRewards(),
                    GetMyRewards()
                });

                // Rewards is not assigned in this method, so its change is raised explicitly after
                // Items and MyItems are replaced.
                ViewModel.RaisePropertyChanged(() => ViewModel.Rewards);
            }
            catch (Exception ex)
            {
                App.Current.DisplayErrorMessage("Error", ex.Message, "OK");
            }
            finally
            {
                // Because these resets sit in finally, the busy flags clear even when loading
                // fails.
                if (loading)
                    ViewModel.IsLoading = false;

                ViewModel.IsBusy = false;
            }
        }

        private async Task GetPointsBalance()
        {
            try
            {
                var points = await App.Current.ApiService.Points(App.Current.SettingsService.User.Id);

                if (points.Success)
                    ViewModel.PointsBalance = points.Result?.CurrentBalance ?? 0;
                else
                    throw new Exception(points.Messages.FirstOrDefault());
            }
            catch (Exception ex)
            {
                App.Current.DisplayErrorMessage("Error getting points", ex.Message, "OK");
            }
        }

        private async Task GetRewards()
        {
            try
            {
                var rewards = await App.Current.ApiService.Rewards(App.Current.SettingsService.User.Id);

                if (rewards.Success)
                    ViewModel.Items = rewards.Result.Objects.Select(x => RewardItemModel.Convert(x)).ToObservableCollection();
                else
                    throw new Exception(rewards.Messages.FirstOrDefault());
            }
            catch(Exception ex)
            {
                App.Current.DisplayErrorMessage("Error getting Rewards", ex.Message, "OK");
            }
        }

        private async Task GetMyRewards()
        {
            try
            {
                var rewards = await App.Current.ApiService.MyRewards(App.Current.SettingsService.User.Id);

                if (rewards.Success)
                    ViewModel.MyItems = rewards.Result.Objects.Select(x => RewardItemModel.Convert(x)).ToObservableCollection();
                else
                    throw new Exception(rewards.Messages.FirstOrDefault());
            }
            catch (Exception ex)
            {
                App.Current.DisplayErrorMessage("Error getting My Rewards", ex.Message, "OK");
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Removing the subscriptions here stops a reappearing page from receiving each message
            // twice.
            MessagingCenter.Unsubscribe<string>("RewardsViewModel", "DataRefresh");
            MessagingCenter.Unsubscribe<string, RewardViewModel>("RewardsViewModel", "Claim");

            Clipboard.ClipboardContentChanged -= OnClipboardContentChanged;
        }

        /// <summary>
        /// This expression-bodied property builds a new Command on every read.
        /// </summary>
        public ICommand ShowTermsCommand => new Command<string>(async (terms) =>
        {
            await Modal.MessageWithClose(AppResources.TermsAndConditions, terms, "OK");
        });

        public ICommand CopyToClipboardCommand => new Command<string>(async (code) =>
        {
            await Clipboard.SetTextAsync(code);
        });
    }
}
