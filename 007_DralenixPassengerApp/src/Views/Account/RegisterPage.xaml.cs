/*
 * Drives the account sign-up screen: a button handler validates the fields of a RegisterViewModel
 * bound to the page, then, if the device is online, registers and immediately logs in through the
 * app's authentication service on a background thread. On success the login result, with the
 * entered username and password attached, becomes the settings service's User and the page
 * navigates onward. Failures show an error dialog on the main thread. The view model's IsBusy flag
 * keeps handler runs from overlapping and is cleared on every exit path.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Dralenix.App.Behaviors;
using Dralenix.App.Services;
using Dralenix.App.Services.Helpers;
using Dralenix.App.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : ContentPage
    {
        private RegisterViewModel ViewModel => (RegisterViewModel) BindingContext;
        
        public RegisterPage()
        {
            // Set before InitializeComponent so the XAML bindings resolve against this view model
            // as they are created.
            BindingContext = new RegisterViewModel();
            
            InitializeComponent();
        }

        private async void Register_Clicked(object sender, EventArgs e)
        {
            // A second tap while a run is still in progress does nothing, because IsBusy is
            // already true.
            if (!ViewModel.IsBusy)
            {
                ((RegisterViewModel) BindingContext).IsBusy = true;
            
                // Missing or invalid input, and being offline, end silently with only IsBusy reset
                // at the bottom; no message is shown to the user.
                if (!string.IsNullOrEmpty(ViewModel.Username) &&
                    StringHelper.IsEmailValid(ViewModel.Username) &&
                    !string.IsNullOrEmpty(ViewModel.Password) &&
                    !string.IsNullOrEmpty(ViewModel.Firstname) &&
                    !string.IsNullOrEmpty(ViewModel.Lastname))
                {
                    if (await App.IsOnline())
                    {
                        bool register = false;
                        try
                        {
                            // Register and Login are called synchronously, so they run on a worker
                            // thread to keep the UI responsive; any dialog raised inside must
                            // therefore be sent back with BeginInvokeOnMainThread.
                            await Task.Run(async () =>
                            {
                                var result = App.Current.AuthenticationService.Register(ViewModel);

                                // register ends true only when both registration and the follow-up
                                // login succeed, since a failed login sets it back to false below.
                                register = result.Success;
                            
                                if (result.Success)
                                {
                                    var loginResult = App.Current.AuthenticationService.Login(ViewModel);
                                    if (loginResult.Success)
                                    {
                                        ((RegisterViewModel) BindingContext).IsBusy = false;
                                        
                                        // The returned user object is given the entered
                                        // credentials before it is assigned to the settings
                                        // service.
                                        loginResult.Result.UserName = ViewModel.Username;
                                        loginResult.Result.Password = ViewModel.Password;

                                        App.Current.SettingsService.User = loginResult.Result;
                                    }
                                    else
                                    {
                                        register = false;
                                        ((RegisterViewModel) BindingContext).IsBusy = false;
                                        
                                        Device.BeginInvokeOnMainThread(async () =>
                                        {
                                            await App.Current.DisplayErrorMessage("Trying to login after registration",
                                                "We cannot log you in after registering. Please check and try again",
                                                "OK");
                                        });                                        
                                    }
                                }
                                else
                                {
                                    ((RegisterViewModel) BindingContext).IsBusy = false;
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        // Shows the service's first message when there is one,
                                        // otherwise a fixed fallback text.
                                        await App.Current.DisplayErrorMessage("Trying to register",
                                            result.Messages?.FirstOrDefault() ?? "You cannot register with these details. Please try again",
                                            "OK");
                                    });
                                }
                            });

                            // Navigation waits until the background task has finished, so it runs
                            // back on the handler's own context rather than the worker thread.
                            if (register)
                            {
                                ((RegisterViewModel) BindingContext).IsBusy = false;
                                
                                await Helpers.NavigationHelper.RegionsOrHome(true);
                            }
                        }
                        catch (Exception)
                        {
                            ((RegisterViewModel) BindingContext).IsBusy = false;
                        }
                    }
                }
            
                ((RegisterViewModel) BindingContext).IsBusy = false;
            }
        }
    }
}
