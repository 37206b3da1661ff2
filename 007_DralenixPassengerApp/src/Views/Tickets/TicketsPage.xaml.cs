/*
 * Shows the ticket list bound to a TicketsViewModel and reloads it from the stored region and tag
 * each time the page appears or the filter page sends a "TagChanged" message. Picking a ticket
 * that has fares opens a detail modal, and that modal's own pick is sent back through the same
 * selection handler. A ticket without fares is added to the cart through the API for a signed-in,
 * online user. A toolbar filter button, a slide-in search bar and an external bus pass link
 * complete the page.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Dralenix.PassengerApp.ViewModels;
using System.Threading.Tasks;
using Dralenix.Companies;
using Dralenix.App.Converters;
using System.Windows.Input;
using Xamarin.Essentials;
using Dralenix.App.ViewModels.Tickets;
using Dralenix.PassengerApp.Views.Payments;
using Dralenix.App.Services.Models.Api;
using Dralenix.App.Services.Models.Api.Response;
using TicketsViewModel = Dralenix.PassengerApp.ViewModels.TicketsViewModel;

namespace Dralenix.PassengerApp.Views.Tickets
{
    public partial class TicketsPage : ContentPage
    {
        /// <summary>
        /// Signed-in user, read again from settings before each use.
        /// </summary>
        APIUser user;

        /// <summary>
        /// Both constructors assign a TicketsViewModel first, so this cast holds once either
        /// constructor has run.
        /// </summary>
        TicketsViewModel ViewModel => (TicketsViewModel)BindingContext;

        public TicketsPage()
        {
            // Set before InitializeComponent so the XAML bindings resolve against this view model;
            // IsBusy starts true until tickets load.
            BindingContext = new TicketsViewModel
            {
                IsBusy = true,
            };

            InitializeComponent();
            // TranslationY starts at 0, so this first toggle hides the search bar and clears the
            // search string.
            ToggleSearchBar();
            AddToolBarItems();
        }

        public TicketsPage(int groupId)
        {
            BindingContext = new TicketsViewModel
            {
                IsBusy = true,
            };

            // Must follow the BindingContext assignment, since ViewModel casts BindingContext.
            ViewModel.GroupId = groupId;

            InitializeComponent();
            ToggleSearchBar();
            AddToolBarItems();
        }

        void AddToolBarItems()
        {
            // The icon is a white FontAwesome glyph produced by the converter from the "fas,
            // filter" descriptor.
            ToolbarItems.Add(new ToolbarItem("Filter", null, Filter_Clicked)
            {
                IconImageSource = (ImageSource)new FontAwesomeConverter().Convert("fas, filter", null, Color.White, System.Globalization.CultureInfo.CurrentCulture)
            });
        }

        async void Filter_Clicked()
        {
            await App.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new TicketFilterPage()));
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Pairs with the Subscribe in OnAppearing so that repeated appearances don't stack
            // handlers.
            MessagingCenter.Unsubscribe<string>("TicketFilterPage", "TagChanged");
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            Menu.HighlightMenu("ticket");

            SetRegionAndTagsText();
            MessagingCenter.Subscribe<string>("TicketFilterPage", "TagChanged", (s) => 
            {
                SetRegionAndTagsText();
            });

            // True only when the company's configured menu pages include BuyBusPass.
            ViewModel.HasBuspass = App.Current.CompanyConfiguration.AppConfiguration.DralenixPassenger.Menu.Pages.Any(page => page == AppPage.BuyBusPass);
        }

        /// <summary>
        /// async void, so callers continue without waiting for the ticket reload.
        /// </summary>
        async void SetRegionAndTagsText()
        {
            user = App.Current.SettingsService.User;

            ViewModel.Region = App.Current.SettingsService.Region?.Name;
            ViewModel.Tag = App.Current.SettingsService.TicketTag;
            await ViewModel.GetTickets_CommandAsync(false);
        }

        async void ToCart_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CartPage());
        }

        void Modal_SelectedItem(object sender, EventArgs e)
        {
            // Wraps the detail page's pick so that Ticket_Selected runs for it; the sender here is
            // this page, not a ListView.
            Ticket_Selected(this, new SelectedItemChangedEventArgs(((SelectTicketDetailEventArgs)e).SelectedItem));
        }

        async void Ticket_Selected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return;

            var ticket = ((TicketViewModel)e.SelectedItem);

            // Tickets with fares go to the detail page, where a fare is chosen before anything is
            // added to the cart.
            if (ticket.Fares != null && ticket.Fares.Count > 0)
            {
                try
                {
                    TicketDetailPage ticketDetailPage = new TicketDetailPage(ticket);
                    ticketDetailPage.SelectedItem += (Modal_SelectedItem);

                    await App.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(ticketDetailPage));

                    (sender as ListView).SelectedItem = null;
                }
                catch (Exception)
                {
                }
            }
            else
            {
                if (ticket.SoldOut)
                    return;

                // Blocks a second tap from starting another AddToCart while one is pending.
                if (ViewModel.IsAddingToCart)
                    return;

                user = App.Current.SettingsService.User;

                // A signed-in user who is offline matches neither branch, so only the selection is
                // cleared.
                if (user != null && await App.IsOnline())
                {
                    ViewModel.IsAddingToCart = true;
                    ViewModel.IsLoading = true;

                    var result = await App.Current.ApiService.AddToCart(user.Id, ticket.Id);

                    if (result.Success)
                    {
                        await Navigation.PushAsync(new CartPage());
                    }
                    else
                    {
                        // Shows the first API message, or none if the list is missing.
                        await App.Current.DisplayErrorMessage("Cannot add to cart", result.Messages?.FirstOrDefault(), "OK");
                    }

                    // Both flags are reset after success or failure, which re-enables adding.
                    ViewModel.IsLoading = false;
                    ViewModel.IsAddingToCart = false;
                }
                else if (user == null)
                {
                    await App.Current.Unauthorized("Please sign in to purchase a ticket");
                }

                // Clears the row so the same ticket can be tapped again; the type check skips this
                // when the sender is the page.
                if (sender is ListView listView)
                    listView.SelectedItem = null;
            }
        }

        async void ClearTag_Tapped(object sender, EventArgs e)
        {
            ViewModel.Tag = null;
            // Also clears the stored tag so the next OnAppearing doesn't restore it.
            App.Current.SettingsService.TicketTag = null;

            await ViewModel.GetTickets_CommandAsync(false);
        }

        void ShowHideSearchClicked(object sender, EventArgs e)
        {
            ToggleSearchBar();
        }

        async void ToggleSearchBar()
        {
            // Alternates between 0 (shown) and -100 (hidden); for example, from -100 the target
            // becomes 0, giving opacity 1, height 60 and focus.
            var translation = Searchbar.TranslationY == 0 ? -100 : 0;

            var isShowing = translation == 0;

            // The fade and slide are not awaited, so they run alongside the height change.
            Searchbar.FadeTo(isShowing ? 1 : 0.5, 300);
            Searchbar.TranslateTo(0, translation, 300, Easing.CubicInOut);
            Searchbar.HeightRequest = isShowing ? 60 : 0;

            if (isShowing)
            {
                Searchbar.Focus();
            }
            else
            {
                Searchbar.Unfocus();
                ViewModel.SearchString = "";
            }
        }

        void Filter_Clicked(object sender, EventArgs e)
        {
            Filter_Clicked();
        }
        /// <summary>
        /// A new Command is created each time this property is read.
        /// </summary>
        public ICommand GoToBusPassCommand => new Command(async () => await GoToBusPassCommandAsync());
        public async Task GoToBusPassCommandAsync()
        {
            // Opens the company base URL plus "/buspass" in the external browser.
            await Browser.OpenAsync(App.Current.CompanyConfiguration.Urls.DralenixBase + "/buspass", new BrowserLaunchOptions
            {
                LaunchMode = BrowserLaunchMode.External,
                TitleMode = BrowserTitleMode.Show,
            });
        }
    }
}
