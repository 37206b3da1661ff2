/*
 * Runs the passenger app end to end on AndroidDevice against the backend that PortalServerFixture
 * serves, working its start, account, region, notification, favourite and rewards screens as a
 * rider would. Each test then checks the pages it reached and also the server and settings state
 * behind them. Each test gets a fresh data folder from NewDevice, then Launch starts the main
 * activity and points both API base URLs at the fixture, and Dispose resets the device afterwards.
 * The static helpers SignIn, Top, Find, Open, Model and Tap are shared with the other test classes
 * through a static import. Reads and writes of pages and view models are wrapped in
 * AndroidDevice.Run.
 */
using System;
using System.IO;
using System.Linq;
using Dralenix.App.Services.Models.Api.Request;
using APIUser = Dralenix.App.Services.Models.Api.Response.APIUser;
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.ViewModels;
using Dralenix.App.ViewModels.Account;
using Dralenix.App.ViewModels.Notifications;
using Dralenix.App.ViewModels.Travel;
using Dralenix.PassengerApp;
using Dralenix.PassengerApp.ViewModels;
using Dralenix.PassengerApp.Views;
using Dralenix.PassengerApp.Views.Account;
using Dralenix.PassengerApp.Views.Company;
using Dralenix.PassengerApp.Views.Notifications;
using Dralenix.PassengerApp.Views.Travel;
using Xamarin.Forms;
using Xunit;
using AndroidDevice = Android.App.AndroidDevice;
using Passenger = Dralenix.PassengerApp.App;
using GenericTextViewModel = Dralenix.App.ViewModels.GenericTextViewModel;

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
        /// <summary>
        /// The existing account and region the backend is expected to hold. SignIn picks the region
        /// with Single, so exactly one region must carry this name.
        /// </summary>
        internal const string SeedEmail = "alice@example.com", SeedPassword = "Passw0rd!", SeedRegion = "Northtown";

        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts with an empty settings
        /// folder and a freshly launched app. NewDevice comes first so that the launch sees the new
        /// folder.
        /// </summary>
        public PassengerAppTests(PortalServerFixture portal)
        {
            NewDevice();
            Launch(portal);
        }

        /// <summary>
        /// Resets the device shared by the "Android device" collection, so the next test's
        /// constructor launches onto a clean device.
        /// </summary>
        public void Dispose() => AndroidDevice.Reset();

        /// <summary>A device of its own for each test: settings start empty.</summary>
        internal static void NewDevice() =>
            Environment.SetEnvironmentVariable("DRALENIX_DATA_DIR", Path.Combine(Path.GetTempPath(), "dralenix-passenger-" + Guid.NewGuid().ToString("N")));

        /// <summary>Starts the app from its launcher, its servers pointed at the test's Backend.</summary>
        internal static void Launch(PortalServerFixture portal)
        {
            // The activity must be started before Passenger.Current is read below, because the URL
            // overrides are written onto the configuration of the app it started.
            AndroidDevice.Launch(typeof(global::PassengerApp.Droid.MainActivity));
            AndroidDevice.Run(() =>
            {
                // Both bases go to the fixture so that account, ticket and region or stop calls
                // all reach the test backend. Leaving one unset would send that part of the
                // traffic to whatever the configuration holds.
                Passenger.Current.CompanyConfiguration.Urls.DralenixBase = portal.BaseUrl;
                Passenger.Current.CompanyConfiguration.Urls.NextStopBase = portal.BaseUrl;
            });
        }

        /// <summary>Signed in and in the region, as the log-in and region pages leave the app.</summary>
        internal static APIUser SignIn(string email = SeedEmail, string password = SeedPassword)
        {
            var app = Passenger.Current;
            // The outer .Result blocks on the task, and the inner Result is the user inside the
            // response wrapper.
            var user = app.ApiService.Login(email, password).Result.Result;
            // Writing the user and region straight into settings reproduces what the log-in and
            // region pages would store, without driving those screens.
            app.SettingsService.User = user;
            app.SettingsService.Region = app.NextStopApiService.GetRegionsAsync().Result.Items.Single(r => r.Name == SeedRegion);
            return user;
        }

        /// <summary>A new rider, registered (with a photo, if given) and signed in.</summary>
        internal static APIUser SignInNewRider(byte[] photo = null)
        {
            // A unique address on each call, so registering never collides with a rider created
            // earlier against the same backend.
            var email = $"rider-{Guid.NewGuid():N}@example.com";
            var api = Passenger.Current.ApiService;
            // Registration is asserted here, so a refused sign-up fails at this point rather than
            // at the later login.
            Assert.True(api.Register("Rider", "Test", "07700 900123", email, "secret-pass", "", "", true, null).Result.Success);
            if (photo != null)
                Assert.True(api.UpdatePhoto(api.Login(email, "secret-pass").Result.Result.Id, new MemoryStream(photo)).Result.Success);
            return SignIn(email, "secret-pass");
        }

        /// <summary>
        /// Returns the page the rider sees. A page on the modal stack wins over the navigation
        /// stack, and when the modal stack is empty, LastOrDefault yields null and the last
        /// navigation page is used.
        /// </summary>
        internal static Page Top() => AndroidDevice.Run(() =>
        {
            var navigation = Passenger.Current.MainPage.Navigation;
            var top = navigation.ModalStack.LastOrDefault() ?? navigation.NavigationStack.LastOrDefault();
            // A modal that is itself a NavigationPage is unwrapped to its current page, so callers
            // can test for the content page type directly.
            return top is NavigationPage modal ? modal.CurrentPage : top;
        });

        /// <summary>
        /// Depth-first search of the logical tree. It returns root when root is a T that matches,
        /// otherwise the first match among the children in order, and null when nothing matches.
        /// The predicate only ever sees elements of type T.
        /// </summary>
        internal static T Find<T>(Element root, Func<T, bool> match) where T : Element
        {
            if (root is T found && match(found))
                return found;
            // Select is lazy and FirstOrDefault stops at the first non-null result, so the
            // subtrees after a match are never searched.
            return ((IElementController)root).LogicalChildren.Select(child => Find(child, match)).FirstOrDefault(x => x != null);
        }

        /// <summary>The page built and pushed, as the menu opens it.</summary>
        internal static T Open<T>(Func<T> page) where T : Page => AndroidDevice.Run(() =>
        {
            var opened = page();
            // PushAsync is not awaited and the page is returned at once, so callers wait on its
            // view model or on Top before relying on it being shown.
            Passenger.Current.MainPage.Navigation.PushAsync(opened);
            return opened;
        });

        /// <summary>
        /// The as-cast gives null when the binding context is of another type, which lets callers
        /// such as Told in the change-password test use ?. on the result.
        /// </summary>
        internal static T Model<T>(Page page) where T : class => AndroidDevice.Run(() => page.BindingContext as T);

        /// <summary>The route page of the region's first service, opened from the Bus services list.</summary>
        internal static BusStopsPage OpenRoute()
        {
            // Waits for the service list to load, then selects its first row by setting
            // SelectedItem on the ListView bound to FilteredItems. That selection is what pushes
            // the tabbed route page.
            var services = Model<BusServicesViewModel>(Open(() => new BusServicesPage()));
            Assert.True(AndroidDevice.WaitFor(() => services.FilteredItems?.Any() == true));
            AndroidDevice.Run(() => Find<ListView>(Top(), l => l.ItemsSource == services.FilteredItems).SelectedItem = services.FilteredItems.First());
            Assert.True(AndroidDevice.WaitFor(() => Top() is BusStopTabbedPage));
            // The tab that is current when the tabbed page opens is the one returned as the route.
            return AndroidDevice.Run(() => (BusStopsPage)((TabbedPage)Top()).CurrentPage);
        }

        /// <summary>
        /// IMenuItemController.Activate fires the toolbar item the way a tap does, running its
        /// command or Clicked handler.
        /// </summary>
        static void Activate(ToolbarItem item) => AndroidDevice.Run(() => ((IMenuItemController)item).Activate());

        /// <summary>
        /// Matches the button text exactly, so "LOG IN" and "Log in" are different buttons. If no
        /// button matches, Find gives null and the click fails the test inside Run.
        /// </summary>
        internal static void Tap(string text) => AndroidDevice.Run(() => ((IButtonController)Find<Button>(Top(), b => b.Text == text)).SendClicked());

        /// <summary>
        /// Fields are located by their placeholder text, so a changed placeholder breaks the
        /// lookup.
        /// </summary>
        static void Enter(string placeholder, string text) => AndroidDevice.Run(() => Find<Entry>(Top(), e => e.Placeholder == placeholder).Text = text);

        /// <summary>
        /// Opens the login page from the start screen and submits the form. It only asserts that
        /// the login page appeared and leaves checking the outcome to the caller.
        /// </summary>
        void LogIn(string email, string password)
        {
            Tap("LOG IN");
            // The wait is needed because Enter searches Top(), and until the push completes Top()
            // is still the start page.
            Assert.True(AndroidDevice.WaitFor(() => Top() is LoginPage));
            Enter("Email address", email);
            Enter("Password", password);
            Tap("Log in");
        }

        [Fact]
        public void LogInOpensTheRegionChoiceOfTheCompany()
        {
            // The regions are fetched from the API first, so the expected list is what the backend
            // returns, in the backend's order.
            var regions = Passenger.Current.NextStopApiService.GetRegionsAsync().Result.Items;

            LogIn(SeedEmail, SeedPassword);

            Assert.True(AndroidDevice.WaitFor(() => Top() is RegionPage));
            Assert.Equal(SeedEmail, Passenger.Current.SettingsService.User.EmailAddress);
            // The page must show every region name, in the same order as the API.
            var shown = AndroidDevice.Run(() => ((RegionsViewModel)Top().BindingContext).Items.Select(x => x.Region).ToList());
            Assert.Equal(regions.Select(x => x.Name), shown);
        }

        [Fact]
        public void LogInWithTheWrongPasswordSaysSoAndStaysSignedOut()
        {
            LogIn(SeedEmail, "not-" + SeedPassword);

            // A failed login is reported by a generic text modal titled "Login Failed", and no
            // user is stored.
            Assert.True(AndroidDevice.WaitFor(() => Top() is GenericTextModal));
            Assert.Null(Passenger.Current.SettingsService.User);
            Assert.Equal("Login Failed", Model<GenericTextViewModel>(Top()).Title);
        }

        [Fact]
        public void LogInWithEmptyFieldsSendsNothing()
        {
            LogIn("", "");

            // WaitFor returns false when the condition never holds within the limit of 1000, so
            // this asserts that the page stayed on LoginPage for that whole time with no user
            // saved.
            Assert.False(AndroidDevice.WaitFor(() => !(Top() is LoginPage), 1000));
            Assert.Null(Passenger.Current.SettingsService.User);
        }

        [Fact]
        public void SignUpCreatesTheAccountSignsInAndWelcomesOnTheRegionChoice()
        {
            // A unique address, so the sign-up never hits an account already registered.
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
            // Under the welcome modal, the navigation stack must end with RegionPage, so the
            // welcome is shown over the region choice rather than replacing it.
            Assert.IsType<RegionPage>(AndroidDevice.Run(() => Passenger.Current.MainPage.Navigation.NavigationStack.Last()));
            var user = Passenger.Current.SettingsService.User;
            // The tuple comparison checks all three stored fields in one assertion.
            Assert.Equal(("Rhys", "Evans", email), (user.FirstName, user.LastName, user.EmailAddress));
        }

        [Fact]
        public void ForgottenPasswordSendsAReminderAndGoesBack()
        {
            Tap("LOG IN");
            Assert.True(AndroidDevice.WaitFor(() => Top() is LoginPage));
            // The reminder form is reached only from the login page, and its confirmation comes
            // back as a generic text modal.
            Tap("Forgot password");
            Assert.True(AndroidDevice.WaitFor(() => Top() is ForgotPasswordPage));
            Enter("Email address", SeedEmail);
            Tap("Submit");

            Assert.True(AndroidDevice.WaitFor(() => Top() is GenericTextModal));
            Assert.Equal("Password reminder has been sent", Model<GenericTextViewModel>(Top()).Title);
        }

        [Fact]
        public void HelpOpenedForAnIssueIsSentOnceTheRiderSaysWhoTheyAre()
        {
            // A visitor who skipped signing in and chose a region, on the home page.
            Tap("SKIP");
            // SKIP opens the region choice with no user. The wait also requires Items to be loaded
            // so that First has a region to pick, and executing its command selects that region
            // and goes home.
            Assert.True(AndroidDevice.WaitFor(() => Top() is RegionPage && Model<RegionsViewModel>(Top()).Items != null));
            var region = Model<RegionsViewModel>(Top()).Items.First();
            AndroidDevice.Run(() => region.SelectedCommand.Execute(region));
            Assert.True(AndroidDevice.WaitFor(() => Top() is HomePage));
            // The help page is built with an issue and a prefilled message. The assertion reads
            // the picker's selected Tuple to confirm it shows the issue that was passed in.
            var help = Open(() => new HelpPage(HelpIssue.LostProperty, "I left a blue umbrella on the 7."));
            var form = Model<HelpViewModel>(help);
            Assert.Equal(HelpIssue.LostProperty, AndroidDevice.Run(() => ((Tuple<HelpIssue, string>)help.FindByName<Picker>("picker").SelectedItem).Item1));

            // With no signed-in user, the form has no email or name, so the first send must report
            // "Form incomplete".
            Tap("SEND MESSAGE");
            Assert.True(AndroidDevice.WaitFor(() => Top() is GenericTextModal));
            Assert.Equal("Form incomplete", Model<GenericTextViewModel>(Top()).Title);
            // Popping the modal must return to the same help page instance, so the issue and
            // message survive for the second send.
            AndroidDevice.Run(() => Passenger.Current.MainPage.Navigation.PopModalAsync());
            Assert.True(AndroidDevice.WaitFor(() => Top() == help));

            AndroidDevice.Run(() =>
            {
                // Setting the view model's fields directly, as the bindings would, supplies the
                // identity the first send lacked.
                form.Username = "visitor@example.com";
                form.FirstName = "Sam";
                form.LastName = "Lee";
            });
            Tap("SEND MESSAGE");

            // A successful send shows MessageModal, and its OK must return to HomePage.
            Assert.True(AndroidDevice.WaitFor(() => Top() is MessageModal));
            Tap("OK");
            Assert.True(AndroidDevice.WaitFor(() => Top() is HomePage));
        }

        [Fact]
        public void StopAndServiceStarredOnTheirPagesAreListedInFavourites()
        {
            SignIn();
            var route = OpenRoute();
            var line = Model<BusStopListViewModel>(route);
            // The last toolbar item on the route page stars the service.
            Activate(AndroidDevice.Run(() => route.ToolbarItems.Last()));
            // Index 1 picks the second stop, so the route must list at least two stops.
            var stop = line.Items[1];
            AndroidDevice.Run(() => Find<ListView>(route, l => l.ItemsSource == line.Items).SelectedItem = stop);
            Assert.True(AndroidDevice.WaitFor(() => Top() is BusStopDeparturesPage));
            // The last toolbar item on the departures page stars the stop.
            Activate(AndroidDevice.Run(() => Top().ToolbarItems.Last()));

            var favourites = Model<FavouriteViewModel>(Open(() => new FavouritesPage()));
            Assert.True(AndroidDevice.WaitFor(() => !favourites.IsLoading));
            // Favourites must hold exactly the starred stop and the starred service, each compared
            // by its code.
            Assert.Equal(new[] { stop.Atcocode }, favourites.BusStops.Select(s => s.Atcocode));
            Assert.Equal(new[] { line.Service.Service }, favourites.Services.Select(s => s.Service));
        }

        [Fact]
        public void SubscriptionsPageListsTheRidersSubscriptionsWithOneAddedOnARoutePage()
        {
            var user = SignIn();
            var route = OpenRoute();
            // The confirmation is observed as a "[shown] Saved!: " line written to Console, so
            // Console output is captured while the subscribe item runs.
            var printed = new StringWriter();
            var console = Console.Out;
            Console.SetOut(printed);
            try
            {
                Activate(AndroidDevice.Run(() => route.ToolbarItems.Single(t => t.StyleId == "subscribe")));
                Assert.True(AndroidDevice.WaitFor(() => printed.ToString().Contains("[shown] Saved!: ")));
            }
            finally
            {
                // The finally restores the original writer even when the wait fails, so later
                // output is not swallowed by the StringWriter.
                Console.SetOut(console);
            }
            var ticketerCode = Model<BusStopListViewModel>(route).Service.TicketerCode;
            // The device keeps the subscription keyed on the service's TicketerCode.
            Assert.True(AndroidDevice.WaitFor(() => Passenger.Current.SettingsService.SavedSubscriptions.Any(x => x.Key == ticketerCode)));

            var notifications = Open(() => new NotificationsPage());
            Activate(AndroidDevice.Run(() => notifications.ToolbarItems.Single(t => t.Text == "Timetable")));
            Assert.True(AndroidDevice.WaitFor(() => Top() is NotificationSettingsPage));
            var settings = Model<NotificationSettingsViewModel>(Top());
            // Expected list: the server's subscriptions other than Region ones, taken as group
            // names and sorted, so differences in order between server and page do not matter.
            var onServer = Passenger.Current.ApiService.NotificationSubscriptionsAsync(user.Id).Result.Objects
                .Where(s => s.Action != AppNotificationActionEnum.Region).Select(s => s.GroupName).OrderBy(k => k).ToList();
            Assert.Contains(ticketerCode, onServer);
            // MyItems may still be loading, hence the ?. and the == true inside the repeated wait.
            Assert.True(AndroidDevice.WaitFor(() => AndroidDevice.Run(() => settings.MyItems?.Select(x => x.Key).OrderBy(k => k).SequenceEqual(onServer) == true)));
        }

        [Fact]
        public void AServiceAlertOpensItsUpdateAndAnotherAlertItsDetails()
        {
            SignIn();
            var page = Open(() => new NotificationsPage());
            var notifications = Model<NotificationsViewModel>(page);
            Assert.True(AndroidDevice.WaitFor(() => !notifications.IsLoading && notifications.Items?.Any() == true));
            var list = AndroidDevice.Run(() => Find<ListView>(page, l => true));
            // Single requires the backend to hold exactly one service alert that carries a
            // ServiceUpdate.
            var update = notifications.Items.Single(x => x.Event == NotificationEvent.Service && x.Details.ServiceUpdate != null);
            // It also requires exactly one other alert whose event is neither Service nor Region.
            var other = notifications.Items.Single(x => x.Type == NotificationType.Alert && x.Event != NotificationEvent.Service && x.Event != NotificationEvent.Region);

            // Setting SelectedItem acts as the row tap. A service alert must open
            // ServiceUpdatePage showing its update's title.
            AndroidDevice.Run(() => list.SelectedItem = update);
            Assert.True(AndroidDevice.WaitFor(() => Top() is ServiceUpdatePage shown && Model<ServiceUpdateViewModel>(shown).Title == update.Details.ServiceUpdate.Title));
            // Popping back to the list before the second selection makes Top() reflect only the
            // new push.
            AndroidDevice.Run(() => Passenger.Current.MainPage.Navigation.PopAsync());
            AndroidDevice.Run(() => list.SelectedItem = other);
            Assert.True(AndroidDevice.WaitFor(() => Top() is NotificationDetailPage detail && Model<NotificationDetailViewModel>(detail).Content.Subject == other.Subject));
        }

        [Fact]
        public void ChangePasswordPageKeepsTheOldPasswordUntilItIsGivenRightly()
        {
            var rider = SignInNewRider();
            var page = Open(() => new ChangePasswordPage());
            // Reads the message of whatever modal is on top, or null when the top page's model is
            // not a generic text view model.
            string Told() => Model<GenericTextViewModel>(Top())?.Message;

            // Three tries in order: a mismatched confirmation, then a wrong old password, then a
            // correct change. Each try expects its own message, and only the last should change
            // the password.
            foreach (var (old, confirm, told) in new[] { ("secret-pass", "second-pasz", "Your new passwords need to match"),
                ("wrong-pass", "second-pass", "Your password has not been changed. Please check it is secure enough"), ("secret-pass", "second-pass", "Your password has successfully changed") })
            {
                AndroidDevice.Run(() =>
                {
                    var form = (ChangePasswordViewModel)page.BindingContext;
                    form.OldPassword = old;
                    form.NewPassword = "second-pass";
                    // The confirmation is held by the page's named Entry, not the view model, so
                    // it is set on the control.
                    page.FindByName<Entry>("PasswordConfirm").Text = confirm;
                });
                Tap("Change password");
                Assert.True(AndroidDevice.WaitFor(() => Told() == told));
                // Each message modal is popped before the next try, so Tap finds the button on the
                // change page again.
                AndroidDevice.Run(() => Passenger.Current.MainPage.Navigation.PopModalAsync());
            }

            // Afterwards the old password must fail and the new one must work, which shows that
            // only the third try changed anything.
            Assert.False(Passenger.Current.ApiService.Login(rider.EmailAddress, "secret-pass").Result.Success);
            Assert.True(Passenger.Current.ApiService.Login(rider.EmailAddress, "second-pass").Result.Success);
        }

        [Fact]
        public void RewardsShowWhatThePointsCanClaimAndAClaimedRewardMovesToMyRewards()
        {
            var user = SignIn();
            var api = Passenger.Current.ApiService;
            // A missing balance counts as 0.
            var balance = api.Points(user.Id).Result.Result.CurrentBalance ?? 0;
            var heldBefore = api.MyRewards(user.Id).Result.Result.Objects.Count;

            var page = Open(() => new RewardsPage());
            var rewards = Model<RewardsViewModel>(page);
            Assert.True(AndroidDevice.WaitFor(() => !rewards.IsBusy && rewards.Items != null && rewards.MyItems != null));

            Assert.Equal(balance, rewards.PointsBalance);
            Assert.All(rewards.Rewards, r => Assert.Equal(RewardType.Reward, r.Type));
            // Each reward must be claimable exactly when its cost is within the balance.
            Assert.All(rewards.Rewards, r => Assert.Equal(r.Reward.Points <= balance, r.Reward.CanClaim));
            var claimable = rewards.Rewards.First(r => r.Reward.CanClaim).Reward;
            var tooDear = rewards.Rewards.First(r => !r.Reward.CanClaim).Reward;
            // The backend must offer at least one reward within the balance and one above it. For
            // the dearer one the shortfall is Points minus balance, for example 500 points against
            // a balance of 320 gives 180.
            Assert.Equal(tooDear.Points - balance, tooDear.RewardPointsNeeded);

            // Passing the reward as the command parameter is what the reward's button would do.
            AndroidDevice.Run(() => rewards.ClaimReward_Command.Execute(claimable));

            // The page reloads and turns to my rewards, the newest first.
            Assert.True(AndroidDevice.WaitFor(() => rewards.IsMyRewards && rewards.MyRewardsCount == heldBefore + 1));
            // The first entry is the newest claim. It must be unused, must be the reward just
            // claimed, and must allow its code to be used.
            var mine = rewards.Rewards.First();
            Assert.Equal((RewardType.MyReward, MyRewardStatus.Unused, claimable.Id), (mine.Type, mine.Status, mine.Reward.Id));
            Assert.True(mine.Reward.CanUseCode);
        }

        [Fact]
        public void ChosenRegionIsKeptAndSubscribedToAndHomeOpens()
        {
            LogIn(SeedEmail, SeedPassword);
            Assert.True(AndroidDevice.WaitFor(() => Top() is RegionPage));
            // Last picks the final region in the list, whatever its name.
            var region = AndroidDevice.Run(() => ((RegionsViewModel)Top().BindingContext).Items.Last());

            // The stand-in answers the "Service Updates" question with Yes.
            AndroidDevice.Run(() => region.SelectedCommand.Execute(region));

            Assert.True(AndroidDevice.WaitFor(() => Top() is HomePage));
            // The region is saved by name, and the server must hold a Service subscription grouped
            // under that name.
            Assert.Equal(region.Region, Passenger.Current.SettingsService.Region.Name);
            var subscriptions = Passenger.Current.ApiService.NotificationSubscriptionsAsync(Passenger.Current.SettingsService.User.Id).Result.Objects;
            Assert.Contains(subscriptions, s => s.GroupName == region.Region && s.Action == AppNotificationActionEnum.Service);
        }

        [Fact]
        public void NotificationsListTheRidersNotificationsNewestFirstEachInTheCellOfItsKind()
        {
            var user = SignIn();
            var api = Passenger.Current.ApiService;
            // Expected order: the API's notifications sorted by Date, newest first, compared by
            // Subject.
            var expected = api.NotificationsAsync(user.Id).Result.Objects.OrderByDescending(x => x.Date).Select(x => x.Subject);

            var page = Open(() => new NotificationsPage());
            var notifications = Model<NotificationsViewModel>(page);
            Assert.True(AndroidDevice.WaitFor(() => !notifications.IsLoading && notifications.Items?.Any() == true));
            Assert.Equal(expected, notifications.Items.Select(x => x.Subject));

            var list = AndroidDevice.Run(() => Find<ListView>(page, l => true));
            // The backend must hold exactly one ticket notification, and exactly one alert without
            // a ServiceUpdate.
            var sale = notifications.Items.Single(x => x.Type == NotificationType.Ticket);
            var bare = notifications.Items.Single(x => x.Type == NotificationType.Alert && x.Details?.ServiceUpdate == null);
            AndroidDevice.Run(() =>
            {
                // The list's template is a selector, and each kind must map to the named template
                // in the page's resources, compared by reference.
                var selector = (DataTemplateSelector)list.ItemTemplate;
                Assert.Same(page.Resources["TicketTemplate"], selector.SelectTemplate(sale, list));
                Assert.Same(page.Resources["GeneralTemplate"], selector.SelectTemplate(bare, list));
            });

            // Tapping the ticket notification puts its fare in the basket and opens it.
            AndroidDevice.Run(() => list.SelectedItem = sale);
            Assert.True(AndroidDevice.WaitFor(() => Top() is Dralenix.PassengerApp.Views.Payments.CartPage));
            // After the tap, the server basket must contain a line with the notification's ticket
            // fare.
            Assert.Contains(api.Cart(user.Id).Result.Result.Details, line => line.TicketPriceId == sale.Details.Ticket.TicketId);
        }

        [Fact]
        public void SubscriptionToggledInTheSettingsIsKeptOnTheServerAndTheDevice()
        {
            LogIn(SeedEmail, SeedPassword);
            // LogIn does not wait, so the user appearing in settings is the sign that the login
            // has finished.
            Assert.True(AndroidDevice.WaitFor(() => Passenger.Current.SettingsService.User != null));
            // The view model is used without its page, and GetSubsAsync loads the lists the page
            // would load.
            var settings = new NotificationSettingsViewModel();
            AndroidDevice.Run(() => settings.GetSubsAsync());
            Assert.True(AndroidDevice.WaitFor(() => settings.Items?.Count > 1));
            // The first Service line not yet subscribed, so toggling it must subscribe.
            var line = AndroidDevice.Run(() => settings.Items.First(x => x.Type == AppNotificationActionEnum.Service && !x.IsSubscribed));

            AndroidDevice.Run(() => settings.ToggleSubscribeCommand.Execute(line));
            Assert.True(AndroidDevice.WaitFor(() => settings.MyItems?.Contains(line) == true));
            var onServer = Passenger.Current.ApiService.NotificationSubscriptionsAsync(Passenger.Current.SettingsService.User.Id).Result.Objects;

            // The subscription must now show in three places: on the server by group and action,
            // in the device's SavedSubscriptions, and as IsSubscribed on the page's item.
            Assert.Contains(onServer, s => s.GroupName == line.Key && s.Action == line.Type);
            Assert.Contains(line, Passenger.Current.SettingsService.SavedSubscriptions);
            Assert.True(AndroidDevice.Run(() => settings.Items.Single(x => x.Equals(line)).IsSubscribed));
        }
    }
}
