/*
 * Home page that builds its view model from the company configuration and settings, then on each
 * appearance refreshes the avatar, the menu state and the active tickets. The first appearance
 * also registers the push token and may ask about region service updates. These async tasks are
 * started without being awaited, so each one updates state whenever it finishes. When the page is
 * sized, the real navigation bar is hidden and a placeholder of the same measured height takes its
 * place. Tapping a ticket opens it through NavigationHelper, with IsBusy guarding against
 * overlapping taps.
 */
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.ViewModels;
using Dralenix.App.ViewModels.Notifications;
using Dralenix.PassengerApp.Helpers;
using Dralenix.PassengerApp.Services;
using Dralenix.PassengerApp.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Stays true until the first OnAppearing, so token association and the subscription prompt
        /// run once per page instance.
        /// </summary>
        private bool initialLoad = true;
        public bool Registered { get; internal set; }
        private HomeViewModel ViewModel { get => (HomeViewModel)BindingContext; }

        public HomePage() : this(false)
        {
        }

        /// <summary>
        /// A bare new HomePage() resolves to the parameterless constructor, which chains to
        /// this one with false.
        /// </summary>
        public HomePage(bool justRegistered = false)
        {
            // The view model is assigned before InitializeComponent so the XAML bindings resolve
            // against it. ShowRegionName is true only with two or more regions; a single region
            // gives false.
            BindingContext = new HomeViewModel()
            {
                Company = new CompanyViewModel(App.Current.CompanyConfiguration?.Company),
                Region = App.Current.SettingsService.Region,
                ShowRegionImages = App.Current.CompanyConfiguration.AppConfiguration.DralenixPassenger.ShowRegionImages,
                ShowRegionName = App.Current.SettingsService.Regions.Count > 1,
            };

            InitializeComponent();
            Registered = justRegistered;
        }
        protected async override void OnAppearing()
        {
            if (Registered)
            {
                // Registered is cleared before the modal is pushed, so when the modal closes and
                // OnAppearing runs again, the modal is not shown a second time.
                Registered = false;
                await Navigation.PushModalAsync(new RegisteredModal());
            }

            var userImage = Dralenix.App.Services.Helpers.ImagePathHelper.WebImage(App.Current.SettingsService.User?.Image);

            ((HomeViewModel)BindingContext).UserImage = (!string.IsNullOrEmpty(userImage))? userImage : "avatar";
            Menu.ChangeMenuCommandAsync("travel", true);
            Menu.NoOverlay(true);
            Menu.HighlightMenu(null);

            // Not awaited, so the ticket list fills in later without delaying the rest of this
            // method.
            CheckForActiveTickets();

            if (initialLoad)
            {
                initialLoad = false;
                AccociateFirebaseToken();
                SubscribeToRegion();
            }

            base.OnAppearing();
        }

        private async Task SubscribeToRegion()
        {
            if (App.Current.SettingsService.User == null)
                return;

            try
            {
                // An existing service-update or general subscription counts as already
                // answered, so no prompt.
                if (App.Current.SettingsService.SavedSubscriptions.Any((x) => x.Type == AppNotificationActionEnum.Service || x.Type == AppNotificationActionEnum.Generic))
                    return;

                // DisplayAlert returns true for "Yes". Either answer saves a Service-type item for
                // the current region, so the prompt is not shown again later. Any exception is
                // swallowed by the empty catch.
                if (await App.Current.MainPage.DisplayAlert("Service Updates", $"Would you like to subscribe to service updates for {ViewModel.Region.DisplayName}. This will allow us to send you information about the bus service, including changes to timetables and any disruptions to scheduled departures.", "Yes", "No"))
                {
                    await NotificationSettingsViewModel.Subscribe(App.Current.SettingsService.User.Id, new SubscriptionItem(ViewModel.Region.DisplayName, ViewModel.Region.Name, AppNotificationActionEnum.Service));
                }
                else
                {
                    await NotificationSettingsViewModel.UnSubscribe(App.Current.SettingsService.User.Id, new SubscriptionItem(ViewModel.Region.DisplayName, ViewModel.Region.Name, AppNotificationActionEnum.Service));
                }
            }
            catch (Exception) { }
        }

        private async Task CheckForActiveTickets()
        {
            if (App.Current.SettingsService.User == null)
                return;

            // If the request fails, ViewModel.Tickets keeps its previous value.
            var tickets = await App.Current.DataManagementService.GetMyTickets();
            if (tickets.Success)
            {
                var allMyTickets = new Dralenix.App.ViewModels.Tickets.TicketsPurchasedViewModel(tickets.Result, false);
                // Only tickets and trips that are active right now are shown on the home page.
                ViewModel.Tickets = allMyTickets.ItemsActiveTicketsAndTripsRightNow;
            }
        }

        private static async Task AccociateFirebaseToken()
        {
            if (await App.IsOnline())
            {
                try
                {
                    // If no dependency is registered or the call fails, control ends in the empty
                    // catch and the stored token is left unchanged.
                    var token = await DependencyService.Get<IFirebaseMessagingBackgroundDependency>()?.GetTokenCommand();
                    if (!string.IsNullOrEmpty(token))
                    {
                        App.Current.UpdateToken(token);
                    }
                }
                catch (Exception)
                {

                }
            }
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            SetNavHeight();
        }

        private void SetNavHeight()
        {
            // A zero height, with no NavigationPage or no current page, leaves the layout
            // untouched.
            if (NavbarHeight > 0)
            {
                FakeNavbar.HeightRequest = NavbarHeight;
                ticketContainer.TranslationY = NavbarHeight;
                NavigationPage.SetHasNavigationBar(this, false);
            }
        }

        private double NavbarHeight
        {
            get
            {
                var navigationPage = Application.Current.MainPage as NavigationPage;
                if (navigationPage == null || navigationPage.CurrentPage == null)
                    return 0;

                // For example, a navigation page 800 high holding a page 744 high gives 56. The
                // fake navbar is then set to 56, the ticket container moves down by 56, and the
                // real bar is hidden.
                return navigationPage.Height - navigationPage.CurrentPage.Height;
            }
        }

        async void AccountClicked(System.Object sender, System.EventArgs e)
        {
            await this.Navigation.PushAsync(new SettingsPage());
        }

        public System.Windows.Input.ICommand TicketTapped_Command
        {
            get
            {
                // A new Command is created on every read of this property.
                return new Command<Dralenix.App.ViewModels.Tickets.TicketPurchasedViewModel>(async (t) => await TicketTapped_CommandAsync(t));
            }
        }

        private async Task TicketTapped_CommandAsync(Dralenix.App.ViewModels.Tickets.TicketPurchasedViewModel ticket)
        {
            // A tap made while a ticket is still opening is ignored.
            if (!IsBusy)
            {
                IsBusy = true;
                ViewModel.IsLoading = true;

                // A TripId of zero or less is passed as null, so the ticket opens without a trip.
                int? tripId = ticket.TripId > 0 ? ticket.TripId : (int?)null;

                await NavigationHelper.OpenTicket(ticket.TicketCode, tripId);

                IsBusy = false;
                ViewModel.IsLoading = false;
            }
        }
    }
}
