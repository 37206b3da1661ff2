/*
 * Login screen that checks the entered email and password, signs in on a background thread, stores
 * the returned user in settings and then navigates on. Helpers that rearrange the app's main
 * NavigationPage sit alongside the login flow.
 */
using System;
using System.Threading.Tasks;
using Dralenix.App;
using Dralenix.App.Services.Helpers;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.ViewModels;
using Dralenix.PassengerApp.Constants;
using Dralenix.PassengerApp.Helpers;
using RiseToolkit.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage
    {
        private LoginViewModel ViewModel => (LoginViewModel)BindingContext;

        public LoginPage()
        {
            // The view model is assigned before InitializeComponent so that the XAML bindings
            // resolve against it.
            BindingContext = new LoginViewModel();
            InitializeComponent();

            // Fields are prefilled only when both conditions hold: running on a simulator and not
            // a production build.
            if (App.PlatformSpecific.IsSimulator && !AppSettings.IsProduction)
            {
                ViewModel.Username = "test.user@demo.example";
                ViewModel.Password = "<password>";
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // On leaving the page, NFC is turned off whenever the service reports it can enable
            // itself automatically.
            if (((ISettings)App.Current.NfcService).CanAutoEnable())
            {
                ((ISettings)App.Current.NfcService).Disable();
            }
            base.OnDisappearing();
        }

        private async void Login_Clicked(object sender, EventArgs e)
        {
            // If the username is not a valid email or either field is empty, the click does
            // nothing and shows no message.
            if (!string.IsNullOrEmpty(ViewModel.Username) && StringHelper.IsEmailValid(ViewModel.Username) &&
                !string.IsNullOrEmpty(ViewModel.Password))
            {
                // This returns before IsBusy is set, so there is no busy state to undo.
                if (!await App.IsOnline()) return;

                ViewModel.IsBusy = true;

                try
                {
                    var login = false;

                    // Login runs off the UI thread. Its outcome is copied into the local flag so
                    // that navigation can happen after the await.
                    await Task.Run(async () =>
                    {
                        var task = App.Current.AuthenticationService.Login(ViewModel);

                        login = task.Success;

                        if (task.Success)
                        {
                            task.Result.UserName = this.ViewModel.Username;
                            task.Result.Password = this.ViewModel.Password;
                            App.Current.SettingsService.User = task.Result;
                        }
                        else
                        {
                            // The dialog is marshalled to the main thread because this code runs
                            // inside Task.Run.
                            Device.BeginInvokeOnMainThread(async () => await App.Current.DisplayErrorMessage("Login Failed", "Please check your credentials and try again", "OK"));
                        }
                    });

                    if (login)
                    {
                        await NavigationHelper.RegionsOrHome(false);
                    }

                    ViewModel.IsBusy = false;
                }
                catch (Exception ex)
                {
                    // Any failure, including one from navigation, shows this generic message and
                    // clears the busy state.
                    await App.Current.HandleWebException("We cannot log you in at this time. Please try again later", "Not logged in");

                    ViewModel.IsBusy = false;
                }
            }
        }

        public async Task NavigateToRoot(Page page)
        {
            // The new page is inserted below the current root, so it becomes NavigationStack[0].
            // The pop loop then stops on it, leaving it as the only page.
            var root = _currentNavigationPage.Navigation.NavigationStack[0];
            _currentNavigationPage.Navigation.InsertPageBefore(page, root);
            await PopToRootAsync();
        }

        public async Task PopToRootAsync()
        {
            // Modal pages are closed first, before the navigation stack is unwound.
            while (_currentNavigationPage.Navigation.ModalStack.Count > 0)
            {
                await _currentNavigationPage.Navigation.PopModalAsync(false);
            }

            while (_currentNavigationPage.CurrentPage != _currentNavigationPage.Navigation.NavigationStack[0])
            {
                await _currentNavigationPage.PopAsync(false);
            }
        }

        private NavigationPage _currentNavigationPage
        {
            // This assumes the main page is a NavigationPage. The setter replaces the app's main
            // page outright.
            get { return ((App)Xamarin.Forms.Application.Current).MainPage as NavigationPage; }
            set { ((App)Xamarin.Forms.Application.Current).MainPage = value; }
        }

        private async void ForgotPassword_Clicked(object sender, EventArgs e)
        {
            await this.Navigation.PushAsync(new ForgotPasswordPage());
        }
    }
}
