/*
 * Provides a bottom tab-bar menu whose flyout slides up to list the items of one group, "travel",
 * "tickets" or "info". The constructor builds the item lists once from the company configuration
 * and the login state, then starts the flyout hidden. ChangeMenuCommandAsync opens a group or
 * closes the flyout when the same group is chosen again, and the ShowMenu and HideMenu animations
 * keep IsOpen up to date. Choosing an item opens a link, signs out, shows the main page, asks for
 * login, or pushes a page. It then calls the same toggle, which closes the flyout and restores the
 * tab set by HighlightMenu.
 */
using Dralenix.App.Extensions;
using Dralenix.App.Models;
using Dralenix.App.ViewModels.Account;
using Dralenix.PassengerApp.Constants;
using Dralenix.PassengerApp.Views;
using Dralenix.PassengerApp.Views.Account;
using Dralenix.PassengerApp.Views.Payments;
using Dralenix.PassengerApp.Views.Tickets;
using Dralenix.PassengerApp.Views.Travel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Components
{


    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuComponent : ContentView
    {
        /// <summary>
        /// Captured once in the constructor; HideMenu slides the flyout down by this display height
        /// to move it out of view.
        /// </summary>
        public DisplayInfo mainDisplayInfo { get; set; }
        public bool IsProduction { get; set; }
        /// <summary>
        /// Height of the tab bar and of each flyout row. ShowMenu sizes the list as rows times this
        /// value, and OnParentSet offsets the component by it.
        /// </summary>
        public const double TabBarHeight = 65;

        #region bind collections

        /// <summary>
        /// Filled once by DefineMenus in the constructor and not rebuilt afterwards, so a later
        /// sign-in or configuration change is not reflected until a new component is created.
        /// </summary>
        public List<MasterDetailPageMenuItem> companyMenu;
        public List<MasterDetailPageMenuItem> travelMenu;
        public List<MasterDetailPageMenuItem> ticketMenu;
        public List<MasterDetailPageMenuItem> accountMenu;

        /// <summary>
        /// True when the list has at least one item; the lists are assigned in the constructor, so
        /// these never see null there.
        /// </summary>
        public bool HasCompany => companyMenu.Any();
        public bool HasTravel => travelMenu.Any();
        public bool HasTickets => ticketMenu.Any();

        /// <summary>
        /// The group key whose items are shown, or the highlighted tab while the flyout is closed;
        /// the setter raises PropertyChanged so bindings follow it.
        /// </summary>
        string _CurrentMenu { get; set; }
        public string CurrentMenu
        {
            get => _CurrentMenu;
            set { _CurrentMenu = value; OnPropertyChanged(nameof(CurrentMenu)); }
        }

        /// <summary>
        /// Tab recorded by HighlightMenu; closing the flyout puts CurrentMenu back to this value.
        /// </summary>
        string OriginalMenu { get; set; }

        private System.Collections.ObjectModel.ObservableCollection<MasterDetailPageMenuItem> _Items;
        /// <summary>
        /// Replaced wholesale when a group opens and cleared in place when it closes; both changes
        /// reach the bound list.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<MasterDetailPageMenuItem> Items
        {
            get => _Items;
            set { _Items = value; OnPropertyChanged(nameof(Items)); }
        }

        /// <summary>
        /// Set only after a show or hide animation finishes, so a toggle during an animation sees
        /// the previous state.
        /// </summary>
        bool IsOpen { get; set; }
        /// <summary>
        /// When false, ShowMenu leaves the dimming overlay hidden; see NoOverlay.
        /// </summary>
        bool ShowOverlay { get; set; }
        #endregion

        public MenuComponent()
        {
            // The menus are defined before InitializeComponent, so the XAML bindings already see
            // populated lists and an empty Items collection.
            mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            IsProduction = AppSettings.IsProduction;
            DefineMenus(out companyMenu, out travelMenu, out ticketMenu, out accountMenu);
            Items = new System.Collections.ObjectModel.ObservableCollection<MasterDetailPageMenuItem>();
            ShowOverlay = true;

            BindingContext = this;
            InitializeComponent();
            // Not awaited: the constructor returns while the one-second slide-out runs, and IsOpen
            // turns false when it ends.
            HideMenu(1000);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // The parent must be a Layout, or this cast throws.
            var layout = (Layout)Parent;

            var (left, top, right, bottom) = layout.Padding;
            // Extra bottom padding keeps the parent's content from sitting under the bar, and the
            // translation pushes the component down by the bar height.
            layout.Padding = new Thickness(left, top, right, bottom + 65);

            TranslationY = TabBarHeight;
        }

        /// <summary>
        /// Reads the current user and the company's configured page list; each optional item is
        /// added only when its page is listed or its URL or flag is set.
        /// </summary>
        static void DefineMenus(out List<MasterDetailPageMenuItem> company, out List<MasterDetailPageMenuItem> travel, out List<MasterDetailPageMenuItem> tickets, out List<MasterDetailPageMenuItem> account)
        {
            // Login state at construction decides which account items exist.
            var isLoggedIn = App.Current.SettingsService.User != null;
            var menu = App.Current.CompanyConfiguration.AppConfiguration.DralenixPassenger.Menu;

            company = new List<MasterDetailPageMenuItem>();
            // always show
            company.Add(new MasterDetailPageMenuItem()
            {
                Id = 0,
                Title = "Home",
                Icon = "fas home",
                TargetType = typeof(HomePage),
                MenuScreen = true
            });

            // Help is added after these optional items, so the info order is Home, Service
            // updates, Social, Help, with the middle two only when configured.
            if (menu.Pages.Any(page => page == Companies.AppPage.ServiceUpdates))
            {
                company.Add(new MasterDetailPageMenuItem()
                {
                    Id = 2,
                    Title = "Service updates",
                    Icon = "fas bullhorn",
                    TargetType = typeof(ServiceUpdatesPage),
                    MenuScreen = false
                });
            }
            if (menu.Pages.Any(page => page == Companies.AppPage.Social))
            {
                company.Add(new MasterDetailPageMenuItem()
                {
                    Id = 3,
                    Title = "Social",
                    Icon = "fab twitter",
                    TargetType = typeof(SocialUpdatesPage),
                    MenuScreen = false
                });
            }
            company.Add(new MasterDetailPageMenuItem()
            {
                Id = 1,
                Title = "Help",
                Icon = "fas life-ring",
                TargetType = typeof(HelpPage),
                MenuScreen = false
            });

            travel = new List<MasterDetailPageMenuItem>();

            if (menu.Pages.Any(page => page == Companies.AppPage.BusTracker))
            {
                travel.Add(new MasterDetailPageMenuItem()
                {
                    Id = 4,
                    Title = "Bus tracker",
                    TargetType = typeof(BusTrackerOverviewPage),
                    MenuScreen = false,
                    Icon = "fas bus",
                    Group = GroupName.Travel
                });
            }

            // Journey planning needs both the configured page and a non-empty Google API key;
            // missing either leaves the item out.
            if ((menu.Pages.Any(page => page == Companies.AppPage.JourneyPlanner)) && !String.IsNullOrEmpty(App.Current.CompanyConfiguration.Company.GoogleAPIKey))
            {
                travel.Add(new MasterDetailPageMenuItem()
                {
                    Id = 5,
                    Title = "Plan your journey",
                    TargetType = typeof(JourneyPlanner),
                    MenuScreen = false,
                    Icon = "fas route",
                    Group = GroupName.Travel
                });
            }

            if (menu.Pages.Any(page => page == Companies.AppPage.BusServices))
            {
                travel.Add(new MasterDetailPageMenuItem()
                {
                    Id = 7,
                    Title = "Bus services",
                    TargetType = typeof(BusServicesPage),
                    MenuScreen = false,
                    Icon = "fas list-ul",
                    Group = GroupName.Travel
                });
            }

            travel.Add(new MasterDetailPageMenuItem()
            {
                Id = 8,
                Title = "Favourites",
                TargetType = typeof(FavouritesPage),
                MenuScreen = false,
                Icon = "fas star",
                Group = GroupName.Travel
            });

            tickets = new List<MasterDetailPageMenuItem>();

            if (menu.Pages.Any(page => page == Companies.AppPage.MyTickets))
            {
                tickets.Add(new MasterDetailPageMenuItem()
                {
                    Id = 9,
                    Title = "My tickets",
                    MenuScreen = false,
                    TargetType = typeof(MyTicketsTabbedPage),
                    Icon = "fas id-card",
                    Group = GroupName.Tickets,
                    RequiresLogin = true
                });
            }
            if (menu.Pages.Any(page => page == Companies.AppPage.BuyTickets))
            {
                tickets.Add(new MasterDetailPageMenuItem()
                {
                    Id = 10,
                    Title = "Buy tickets",
                    TargetType = typeof(TicketsPage),
                    MenuScreen = false,
                    Icon = "fas ticket-alt",
                    Group = GroupName.Tickets
                });
            }
            if (menu.Pages.Any(page => page == Companies.AppPage.BuyBusPass))
            {
                // Items carrying a Link open the browser on selection; the Link check runs first
                // in the handler, so their TargetType is never used for navigation.
                tickets.Add(new MasterDetailPageMenuItem()
                {
                    Id = 12,
                    Title = "Buy bus pass",
                    TargetType = typeof(MainPage),
                    Link = App.Current.CompanyConfiguration.Urls.DralenixBase + "/buspass",
                    MenuScreen = false,
                    Icon = "fas id-card-alt",
                    Group = GroupName.Tickets
                });
            }
            if (menu.Pages.Any(page => page == Companies.AppPage.GroupTickets))
            {
                tickets.Add(new MasterDetailPageMenuItem()
                {
                    Id = 9,
                    Title = "Ticket Schemes",
                    MenuScreen = false,
                    TargetType = typeof(GroupTicketsPage),
                    Icon = "fas suitcase",
                    Group = GroupName.Tickets,
                    RequiresLogin = true
                });
            }
            if (!String.IsNullOrEmpty(App.Current.CompanyConfiguration.Urls.TicketsUrl))
            {
                tickets.Add(new MasterDetailPageMenuItem()
                {
                    Id = 12,
                    Title = "All Tickets",
                    TargetType = typeof(MainPage),
                    Link = App.Current.CompanyConfiguration.Urls.TicketsUrl,
                    MenuScreen = false,
                    Icon = "fas ticket-alt",
                    Group = GroupName.Tickets
                });
            }
            if (!String.IsNullOrEmpty(App.Current.CompanyConfiguration.Urls.UsingMTicketsUrl))
            {
                tickets.Add(new MasterDetailPageMenuItem()
                {
                    Id = 18,
                    Title = "Using M-tickets",
                    TargetType = typeof(MainPage),
                    Link = App.Current.CompanyConfiguration.Urls.UsingMTicketsUrl,
                    MenuScreen = false,
                    Icon = "fas info-circle",
                    Group = GroupName.Tickets
                });
            }
            if (App.Current.CompanyConfiguration.AppConfiguration.DralenixPassenger.HasFares)
            {
                tickets.Add(new MasterDetailPageMenuItem()
                {
                    Id = 17,
                    Title = "Fares",
                    TargetType = typeof(FareCalculatorPage),
                    MenuScreen = false,
                    Icon = "fas pound-sign",
                    Group = GroupName.Tickets
                });
            }
            // Basket appears when either buying tickets or group tickets is configured, and it
            // requires a signed-in user like My tickets and Ticket Schemes.
            if (menu.Pages.Any(page => page == Companies.AppPage.BuyTickets || page == Companies.AppPage.GroupTickets))
            {
                tickets.Add(new MasterDetailPageMenuItem()
                {
                    Id = 11,
                    Title = "Basket",
                    TargetType = typeof(CartPage),
                    MenuScreen = false,
                    Icon = "fas shopping-basket",
                    Group = GroupName.Tickets,
                    RequiresLogin = true
                });
            }

            account = new List<MasterDetailPageMenuItem>();
            // Signed-in users get Settings and Sign out; others get Help and Sign in.
            if (isLoggedIn)
            {
                account.Add(new MasterDetailPageMenuItem()
                {
                    Id = 13,
                    Title = "Settings",
                    MenuScreen = false,
                    TargetType = typeof(SettingsPage),
                    Icon = "fas cogs",
                    Group = GroupName.Account
                });

                account.Add(new MasterDetailPageMenuItem()
                {
                    Id = 14,
                    Title = "Sign out",
                    TargetType = typeof(MainPage),
                    Logout = true,
                    MenuScreen = false,
                    Icon = "fas sign-out-alt",
                    Group = GroupName.Account
                });
            }
            else
            {
                account.Add(new MasterDetailPageMenuItem()
                {
                    Id = 15,
                    Title = "Help",
                    Icon = "fas life-ring",
                    TargetType = typeof(HelpPage),
                    MenuScreen = false
                });

                // Sign in is marked Logout, so it takes the same path as Sign out: stored user
                // data is cleared and App.Current.Authorize is called.
                account.Add(new MasterDetailPageMenuItem()
                {
                    Id = 16,
                    Title = "Sign in",
                    TargetType = typeof(MainPage),
                    Logout = true,
                    MenuScreen = false,
                    Icon = "fas sign-in-alt",
                    Group = GroupName.Account
                });
            }
        }

        /// <summary>
        /// Branches are checked in order Link, Logout, MenuScreen, missing login, then navigation,
        /// so an item matching several takes the first one.
        /// </summary>
        async void MenuItemsList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                var item = e.SelectedItem as MasterDetailPageMenuItem;
                // Ignores events whose selection is null, such as the one that can follow clearing
                // SelectedItem below.
                if (item == null)
                    return;
                if (!String.IsNullOrEmpty(item.Link))
                {
                    await Browser.OpenAsync(new Uri(item.Link), new BrowserLaunchOptions
                    {
                        LaunchMode = BrowserLaunchMode.SystemPreferred,
                        TitleMode = BrowserTitleMode.Show,
                    });
                }
                else if (item.Logout)
                {
                    // Clears the stored user, company, region, ticket tag and saved friends before
                    // handing control to Authorize.
                    App.Current.SettingsService.User = null;
                    App.Current.SettingsService.Company = null;
                    App.Current.SettingsService.Region = null;
                    App.Current.SettingsService.TicketTag = null;
                    App.Current.SettingsService.SavedFriends = null;

                    App.Current.Authorize();
                }
                else if (item.MenuScreen)
                {
                    Helpers.NavigationHelper.ShowMainPage(false);
                }
                else if (item.RequiresLogin && App.Current.SettingsService.User == null)
                {
                    // Reached only for RequiresLogin items when no user is stored; for example,
                    // Basket while signed out goes here instead of to CartPage.
                    await App.Current.Unauthorized("");
                }
                else
                {
                    // The Fares item (FareCalculatorPage) is handled by pushing BusServicesPage
                    // with true instead of creating its TargetType.
                    if (item.TargetType == typeof(FareCalculatorPage))
                    {
                        await Navigation.PushAsync(new BusServicesPage(true));
                    }
                    else
                    {
                        // Other items are built through their parameterless constructor; a
                        // TargetType without one makes CreateInstance throw.
                        var page = (Page)Activator.CreateInstance(item.TargetType);
                        await Navigation.PushAsync(page);
                    }
                }
                ((ListView)sender).SelectedItem = null;
                // Passing the group that is already open makes the toggle close the flyout. For
                // example, choosing Bus tracker from an open "travel" flyout pushes the page, then
                // this call sees IsOpen and "travel", clears Items, restores OriginalMenu and
                // slides the flyout out.
                ChangeMenuCommandAsync(CurrentMenu, true);
            });
        }

        /// <summary>
        /// Each read builds a new Command that opens the given group with animation.
        /// </summary>
        public ICommand ChangeMenu => new Xamarin.Forms.Command<string>(async m => { await ChangeMenuCommandAsync(m, true); });

        /// <summary>
        /// Runs on the main thread. When the requested group is already open, the call closes the
        /// flyout instead of reopening it.
        /// </summary>
        public Task ChangeMenuCommandAsync(string menu, bool animated = true)
        {
            return Device.InvokeOnMainThreadAsync(async () =>
            {
                if (IsOpen && CurrentMenu == menu)
                {
                    Items.Clear();
                    CurrentMenu = OriginalMenu;
                    await HideMenu();
                    return;
                }
                // An unknown key leaves Items as they were, but it still becomes CurrentMenu and
                // the flyout still opens. The account list is not among these cases.
                switch (menu)
                {
                    case "travel":
                        Items = travelMenu.ToObservableCollection();
                        break;
                    case "tickets":
                        Items = ticketMenu.ToObservableCollection();
                        break;
                    case "info":
                        Items = companyMenu.ToObservableCollection();
                        break;
                }
                CurrentMenu = menu;
                // A non-animated open passes 0 ms, so fades and the slide finish at once.
                if (animated)
                    await ShowMenu();
                else
                    await ShowMenu(0);
            });
        }

        /// <summary>
        /// Sets both the restore target and the shown tab without opening or closing the flyout.
        /// </summary>
        public async Task HighlightMenu(string menu)
        {
            OriginalMenu = menu;
            CurrentMenu = menu;
        }

        /// <summary>
        /// NoOverlay() or NoOverlay(true) suppresses the overlay and NoOverlay(false) restores it.
        /// It affects only later ShowMenu calls, since HideMenu fades the overlay out regardless.
        /// </summary>
        public async Task NoOverlay(bool b = true)
        {
            ShowOverlay = !b;
        }

        async Task ShowMenu(int timing = 750)
        {
            var eTiming = Easing.CubicInOut;
            var uTiming = (uint)timing;
            #region
            Device.BeginInvokeOnMainThread(() =>
            {
                // One row per item at TabBarHeight, so four items give 4 × 65 = 260; with Items
                // null the height is 0.
                MenuItemsList.HeightRequest = Items != null ? Items.Count() * TabBarHeight : 0;
            });
            if (ShowOverlay)
            {
                Overlay.IsVisible = true;
                // The fades are not awaited; they run alongside the slide, which alone sets when
                // IsOpen becomes true.
                Overlay.FadeTo(1, uTiming);
            }
            MenuFlyout.FadeTo(1, uTiming);
            // Moves the flyout to 57 units above its layout position (65 minus 8), so it rises
            // into view just over the bar.
            await MenuFlyout.TranslateTo(0, -(TabBarHeight - 8), uTiming, eTiming);

            #endregion
            IsOpen = true;
        }
        async Task HideMenu(int timing = 1000)
        {
            var eTiming = Easing.CubicInOut;
            var uTiming = (uint)timing;
            #region
            Overlay.FadeTo(0, uTiming);
            // The flyout fades only to 0.2 while it slides down by the display height.
            MenuFlyout.FadeTo(0.2, uTiming);
            await MenuFlyout.TranslateTo(0, mainDisplayInfo.Height, uTiming, eTiming);
            // The overlay is hidden once the slide ends, about when its fade to 0 completes, since
            // both use the same duration.
            Overlay.IsVisible = false;
            #endregion
            IsOpen = false;
        }
    }
}
