/*
 * Shows a ticket-groups page backed by GroupTicketsViewModel. The constructor installs the view
 * model in a loading state. Each appearance starts loading groups and sets whether bus-pass
 * purchase is offered, and a command opens the bus-pass web page in the external browser.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using Dralenix.PassengerApp.ViewModels;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Tickets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupTicketsPage : Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Casts BindingContext on every access, so it relies on the GroupTicketsViewModel set in
        /// the constructor still being in place.
        /// </summary>
        private GroupTicketsViewModel ViewModel => (GroupTicketsViewModel)BindingContext;


        public GroupTicketsPage()
        {
            // Set before InitializeComponent so the XAML bindings resolve against this view model,
            // which starts with IsLoading true.
            BindingContext = new GroupTicketsViewModel { IsLoading = true };
            InitializeComponent();
        }


        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Not awaited, so HasBuspass below is set while the groups are still loading.
            LoadFirstGroups();

            // True only when the configured menu pages include BuyBusPass.
            ViewModel.HasBuspass = App.Current.CompanyConfiguration.AppConfiguration.DralenixPassenger.Menu.Pages.Any(page => page == Companies.AppPage.BuyBusPass);
        }
        private async Task LoadFirstGroups()
        {
            await ViewModel.GetGroups(false);
			// Loading is cleared only after GetGroups completes.
			ViewModel.IsLoading = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// A new Command is built each time the property is read.
        /// </summary>
        public ICommand GoToBusPassCommand => new Command(async () => await GoToBusPassCommandAsync());

        public async Task GoToBusPassCommandAsync()
        {
            await Browser.OpenAsync(App.Current.CompanyConfiguration.Urls.DralenixBase + "/buspass", new BrowserLaunchOptions()
            {
                LaunchMode = BrowserLaunchMode.External,
                TitleMode = BrowserTitleMode.Show
            });
        }
    }
}
