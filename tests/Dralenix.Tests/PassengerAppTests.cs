using System;
using System.IO;
using System.Linq;
using Dralenix.App.Services.Models.Api.Request;
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.ViewModels.Account;
using Dralenix.App.ViewModels.Notifications;
using Dralenix.PassengerApp;
using Dralenix.PassengerApp.ViewModels;
using Dralenix.PassengerApp.Views.Account;
using Dralenix.PassengerApp.Views.Company;
using Dralenix.PassengerApp.Views.Notifications;
using Xamarin.Forms;
using Xunit;
using AndroidDevice = Android.App.AndroidDevice;
using Passenger = Dralenix.PassengerApp.App;

// The app keeps its settings in the stand-in device's data folder, one for the whole process
// (DRALENIX_DATA_DIR); tests that sign in and out there must not run beside each other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dralenix.Tests
{
    /// <summary>
    /// The passenger app (012 MainActivity, NorvaNex) started on the stand-in device against
    /// stubs/Backend, its start, account and notification screens used as a rider does.
    /// </summary>
    [Collection("Android device")]
    public class PassengerAppTests : IClassFixture<PortalServerFixture>, IDisposable
    {
        internal const string SeedEmail = "alice@example.com", SeedPassword = "Passw0rd!";

        public PassengerAppTests(PortalServerFixture portal)
        {
            NewDevice();
            Launch(portal);
        }

        public void Dispose() => AndroidDevice.Reset();

        /// <summary>A device of its own for each test: settings start empty.</summary>
        internal static void NewDevice() =>
            Environment.SetEnvironmentVariable("DRALENIX_DATA_DIR", Path.Combine(Path.GetTempPath(), "dralenix-passenger-" + Guid.NewGuid().ToString("N")));

        /// <summary>Starts the app from its launcher, its servers pointed at the test's Backend.</summary>
        internal static void Launch(PortalServerFixture portal)
        {
            AndroidDevice.Launch(typeof(global::PassengerApp.Droid.MainActivity));
            AndroidDevice.Run(() =>
            {
                Passenger.Current.CompanyConfiguration.Urls.DralenixBase = portal.BaseUrl;
                Passenger.Current.CompanyConfiguration.Urls.NextStopBase = portal.BaseUrl;
            });
        }

        internal static Page Top() => AndroidDevice.Run(() =>
        {
            var navigation = Passenger.Current.MainPage.Navigation;
            var top = navigation.ModalStack.LastOrDefault() ?? navigation.NavigationStack.LastOrDefault();
            return top is NavigationPage modal ? modal.CurrentPage : top;
        });

        internal static T Find<T>(Element root, Func<T, bool> match) where T : Element
        {
            if (root is T found && match(found))
                return found;
            return ((IElementController)root).LogicalChildren.Select(child => Find(child, match)).FirstOrDefault(x => x != null);
        }

        internal static void Tap(string text) => AndroidDevice.Run(() => ((IButtonController)Find<Button>(Top(), b => b.Text == text)).SendClicked());

        static void Enter(string placeholder, string text) => AndroidDevice.Run(() => Find<Entry>(Top(), e => e.Placeholder == placeholder).Text = text);

        void LogIn(string email, string password)
        {
            Tap("LOG IN");
            Assert.True(AndroidDevice.WaitFor(() => Top() is LoginPage));
            Enter("Email address", email);
            Enter("Password", password);
            Tap("Log in");
        }

        [Fact]
        public void LogInOpensTheRegionChoiceOfTheCompany()
        {
            var regions = Passenger.Current.NextStopApiService.GetRegionsAsync().Result.Items;

            LogIn(SeedEmail, SeedPassword);

            Assert.True(AndroidDevice.WaitFor(() => Top() is RegionPage));
            Assert.Equal(SeedEmail, Passenger.Current.SettingsService.User.EmailAddress);
            var shown = AndroidDevice.Run(() => ((RegionsViewModel)Top().BindingContext).Items.Select(x => x.Region).ToList());
            Assert.Equal(regions.Select(x => x.Name), shown);
        }

        [Fact]
        public void LogInWithTheWrongPasswordSaysSoAndStaysSignedOut()
        {
            LogIn(SeedEmail, "not-" + SeedPassword);

            Assert.True(AndroidDevice.WaitFor(() => Top() is GenericTextModal));
            Assert.Null(Passenger.Current.SettingsService.User);
            Assert.Equal("Login Failed", AndroidDevice.Run(() => ((Dralenix.App.ViewModels.GenericTextViewModel)Top().BindingContext).Title));
        }

        [Fact]
        public void LogInWithEmptyFieldsSendsNothing()
        {
            LogIn("", "");

            Assert.False(AndroidDevice.WaitFor(() => !(Top() is LoginPage), 1000));
            Assert.Null(Passenger.Current.SettingsService.User);
        }

        [Fact]
        public void SignUpCreatesTheAccountSignsInAndWelcomesOnTheRegionChoice()
        {
            var email = $"rhys-{Guid.NewGuid():N}@example.com";
            Tap("SIGN UP");
            Assert.True(AndroidDevice.WaitFor(() => Top() is RegisterPage));
            Enter("First name", "Rhys");
            Enter("Last name", "Evans");
            Enter("Mobile number", "07700 900321");
            Enter("Email address", email);
            Enter("Password", "bus-pass-1");
            Tap("Create account");

            // The region choice opens with a welcome for the new account over it.
            Assert.True(AndroidDevice.WaitFor(() => Top() is RegisteredModal));
            Assert.IsType<RegionPage>(AndroidDevice.Run(() => Passenger.Current.MainPage.Navigation.NavigationStack.Last()));
            var user = Passenger.Current.SettingsService.User;
            Assert.Equal(("Rhys", "Evans", email), (user.FirstName, user.LastName, user.EmailAddress));
        }

        [Fact]
        public void ForgottenPasswordSendsAReminderAndGoesBack()
        {
            Tap("LOG IN");
            Assert.True(AndroidDevice.WaitFor(() => Top() is LoginPage));
            Tap("Forgot password");
            Assert.True(AndroidDevice.WaitFor(() => Top() is ForgotPasswordPage));
            Enter("Email address", SeedEmail);
            Tap("Submit");

            Assert.True(AndroidDevice.WaitFor(() => Top() is GenericTextModal));
            Assert.Equal("Password reminder has been sent", AndroidDevice.Run(() => ((Dralenix.App.ViewModels.GenericTextViewModel)Top().BindingContext).Title));
        }

        [Fact]
        public void HelpOpenedForAnIssueIsSentOnceTheRiderSaysWhoTheyAre()
        {
            var help = AndroidDevice.Run(() =>
            {
                var page = new HelpPage(HelpIssue.LostProperty, "I left a blue umbrella on the 7.");
                Passenger.Current.MainPage.Navigation.PushAsync(page);
                return page;
            });
            var form = AndroidDevice.Run(() => (HelpViewModel)help.BindingContext);
            Assert.Equal(HelpIssue.LostProperty, AndroidDevice.Run(() => ((Tuple<HelpIssue, string>)help.FindByName<Picker>("picker").SelectedItem).Item1));

            Tap("SEND MESSAGE");
            Assert.True(AndroidDevice.WaitFor(() => Top() is GenericTextModal));
            Assert.Equal("Form incomplete", AndroidDevice.Run(() => ((Dralenix.App.ViewModels.GenericTextViewModel)Top().BindingContext).Title));
            AndroidDevice.Run(() => Passenger.Current.MainPage.Navigation.PopModalAsync());
            Assert.True(AndroidDevice.WaitFor(() => Top() == help));

            AndroidDevice.Run(() =>
            {
                form.Username = "visitor@example.com";
                form.FirstName = "Sam";
                form.LastName = "Lee";
            });
            Tap("SEND MESSAGE");

            Assert.True(AndroidDevice.WaitFor(() => Top() is MessageModal));
        }

        [Fact]
        public void ChangePasswordPageKeepsTheOldPasswordUntilItIsGivenRightly()
        {
            var rider = PassengerTicketsAndTravelTests.SignInNewRider();
            var page = AndroidDevice.Run(() =>
            {
                var opened = new ChangePasswordPage();
                Passenger.Current.MainPage.Navigation.PushAsync(opened);
                return opened;
            });
            string Told() => AndroidDevice.Run(() => (Top().BindingContext as Dralenix.App.ViewModels.GenericTextViewModel)?.Message);

            foreach (var (old, told) in new[] { ("wrong-pass", "Your password has not been changed. Please check it is secure enough"), ("secret-pass", "Your password has successfully changed") })
            {
                AndroidDevice.Run(() =>
                {
                    var form = (ChangePasswordViewModel)page.BindingContext;
                    form.OldPassword = old;
                    form.NewPassword = "second-pass";
                    page.FindByName<Entry>("PasswordConfirm").Text = "second-pass";
                });
                Tap("Change password");
                Assert.True(AndroidDevice.WaitFor(() => Told() == told));
                AndroidDevice.Run(() => Passenger.Current.MainPage.Navigation.PopModalAsync());
            }

            Assert.False(Passenger.Current.ApiService.Login(rider.EmailAddress, "secret-pass").Result.Success);
            Assert.True(Passenger.Current.ApiService.Login(rider.EmailAddress, "second-pass").Result.Success);
        }

        [Fact]
        public void RewardsShowWhatThePointsCanClaimAndAClaimedRewardMovesToMyRewards()
        {
            var user = PassengerTicketsAndTravelTests.SignIn();
            var api = Passenger.Current.ApiService;
            var balance = api.Points(user.Id).Result.Result.CurrentBalance ?? 0;
            var heldBefore = api.MyRewards(user.Id).Result.Result.Objects.Count;

            var page = AndroidDevice.Run(() =>
            {
                var opened = new RewardsPage();
                Passenger.Current.MainPage.Navigation.PushAsync(opened);
                return opened;
            });
            var rewards = AndroidDevice.Run(() => (RewardsViewModel)page.BindingContext);
            Assert.True(AndroidDevice.WaitFor(() => !rewards.IsBusy && rewards.Items != null && rewards.MyItems != null));

            Assert.Equal(balance, rewards.PointsBalance);
            Assert.All(rewards.Rewards, r => Assert.Equal(RewardType.Reward, r.Type));
            Assert.All(rewards.Rewards, r => Assert.Equal(r.Reward.Points <= balance, r.Reward.CanClaim));
            var claimable = rewards.Rewards.First(r => r.Reward.CanClaim).Reward;
            var tooDear = rewards.Rewards.First(r => !r.Reward.CanClaim).Reward;
            Assert.Equal(tooDear.Points - balance, tooDear.RewardPointsNeeded);

            AndroidDevice.Run(() => rewards.ClaimReward_Command.Execute(claimable));

            // The page reloads and turns to my rewards, the newest first.
            Assert.True(AndroidDevice.WaitFor(() => rewards.IsMyRewards && rewards.MyRewardsCount == heldBefore + 1));
            var mine = rewards.Rewards.First();
            Assert.Equal((RewardType.MyReward, MyRewardStatus.Unused, claimable.Id), (mine.Type, mine.Status, mine.Reward.Id));
            Assert.True(mine.Reward.CanUseCode);
        }

        [Fact]
        public void ChosenRegionIsKeptAndSubscribedToAndHomeOpens()
        {
            LogIn(SeedEmail, SeedPassword);
            Assert.True(AndroidDevice.WaitFor(() => Top() is RegionPage));
            var region = AndroidDevice.Run(() => ((RegionsViewModel)Top().BindingContext).Items.Last());

            // The stand-in answers the "Service Updates" question with Yes.
            AndroidDevice.Run(() => region.SelectedCommand.Execute(region));

            Assert.True(AndroidDevice.WaitFor(() => Top() is HomePage));
            Assert.Equal(region.Region, Passenger.Current.SettingsService.Region.Name);
            var subscriptions = Passenger.Current.ApiService.NotificationSubscriptionsAsync(Passenger.Current.SettingsService.User.Id).Result.Objects;
            Assert.Contains(subscriptions, s => s.GroupName == region.Region && s.Action == AppNotificationActionEnum.Service);
        }

        [Fact]
        public void NotificationsListTheRidersNotificationsNewestFirstEachInTheCellOfItsKind()
        {
            var user = PassengerTicketsAndTravelTests.SignIn();
            var api = Passenger.Current.ApiService;
            var expected = api.NotificationsAsync(user.Id).Result.Objects.OrderByDescending(x => x.Date).Select(x => x.Subject);

            var page = AndroidDevice.Run(() =>
            {
                var opened = new NotificationsPage();
                Passenger.Current.MainPage.Navigation.PushAsync(opened);
                return opened;
            });
            var notifications = AndroidDevice.Run(() => (NotificationsViewModel)page.BindingContext);
            Assert.True(AndroidDevice.WaitFor(() => !notifications.IsLoading && notifications.Items?.Any() == true));
            Assert.Equal(expected, notifications.Items.Select(x => x.Subject));

            var list = AndroidDevice.Run(() => Find<ListView>(page, l => true));
            var sale = notifications.Items.Single(x => x.Type == NotificationType.Ticket);
            var bare = notifications.Items.Single(x => x.Type == NotificationType.Alert && x.Details?.ServiceUpdate == null);
            AndroidDevice.Run(() =>
            {
                var selector = (DataTemplateSelector)list.ItemTemplate;
                Assert.Same(page.Resources["TicketTemplate"], selector.SelectTemplate(sale, list));
                Assert.Same(page.Resources["GeneralTemplate"], selector.SelectTemplate(bare, list));
            });

            // Tapping the ticket notification puts its fare in the basket and opens it.
            AndroidDevice.Run(() => list.SelectedItem = sale);
            Assert.True(AndroidDevice.WaitFor(() => Top() is Dralenix.PassengerApp.Views.Payments.CartPage));
            Assert.Contains(api.Cart(user.Id).Result.Result.Details, line => line.TicketPriceId == sale.Details.Ticket.TicketId);
        }

        [Fact]
        public void SubscriptionToggledInTheSettingsIsKeptOnTheServerAndTheDevice()
        {
            LogIn(SeedEmail, SeedPassword);
            Assert.True(AndroidDevice.WaitFor(() => Passenger.Current.SettingsService.User != null));
            var settings = new NotificationSettingsViewModel();
            AndroidDevice.Run(() => settings.GetSubsAsync());
            Assert.True(AndroidDevice.WaitFor(() => settings.Items?.Count > 1));
            var line = AndroidDevice.Run(() => settings.Items.First(x => x.Type == AppNotificationActionEnum.Service && !x.IsSubscribed));

            AndroidDevice.Run(() => settings.ToggleSubscribeCommand.Execute(line));
            Assert.True(AndroidDevice.WaitFor(() => settings.MyItems?.Contains(line) == true));
            var onServer = Passenger.Current.ApiService.NotificationSubscriptionsAsync(Passenger.Current.SettingsService.User.Id).Result.Objects;

            Assert.Contains(onServer, s => s.GroupName == line.Key && s.Action == line.Type);
            Assert.Contains(line, Passenger.Current.SettingsService.SavedSubscriptions);
            Assert.True(AndroidDevice.Run(() => settings.Items.Single(x => x.Equals(line)).IsSubscribed));
        }
    }
}
