/*
 * Runs the change-password form: a click checks that all three fields are filled and that the new
 * password matches the confirmation. It then needs a stored user and a network connection before
 * it calls the authentication service off the UI thread. On success it saves the new password into
 * the stored user and returns to the root page, and every message is shown on the main thread.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Dralenix.App.ViewModels.Account;
using System.Threading.Tasks;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.PassengerApp.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : ContentPage
    {

        APIUser user;

        /// <summary>
        /// Casts BindingContext, so the binding context must stay a ChangePasswordViewModel or this
        /// throws.
        /// </summary>
        ChangePasswordViewModel ViewModel
        {
            get { return (ChangePasswordViewModel)BindingContext; }
        }

        public ChangePasswordPage()
        {
            BindingContext = new ChangePasswordViewModel();

            InitializeComponent();

            user = App.Current.SettingsService.User;
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            // Re-read on each click so the latest stored user is the one updated.
            user = App.Current.SettingsService.User;


            // The confirmation is read straight from the PasswordConfirm control, not from the
            // view model.
            if (string.IsNullOrEmpty(ViewModel.OldPassword) || string.IsNullOrEmpty(ViewModel.NewPassword) || string.IsNullOrEmpty(PasswordConfirm.Text))
            {
                ViewModel.IsBusy = false;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await App.Current.DisplayErrorMessage("Your password has not been changed", "Please complete the form", "ok");
                });
            }
            else if (ViewModel.NewPassword != PasswordConfirm.Text)
            {
                ViewModel.IsBusy = false;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await App.Current.DisplayErrorMessage("Your password has not been changed", "Your new passwords need to match", "ok");
                });
            }
            else
            {

                // With no stored user or no connection, the click ends here with no message and
                // IsBusy unchanged.
                var online = user != null;
                if (online) 
                    online = await App.IsOnline();

                if (online)
                {
                    ViewModel.IsBusy = true;

                    try
                    {


                        // ChangePassword returns its result synchronously, so it runs in Task.Run
                        // to keep the UI thread free.
                        await Task.Run(async () =>
                        {
                            if (App.Current.AuthenticationService.ChangePassword(App.Current.SettingsService.User.Id, ViewModel.OldPassword, ViewModel.NewPassword).Success)
                            {
                                ViewModel.IsBusy = false;

                                user.Password = ViewModel.NewPassword;
                                // Assigning User back to the settings service is what stores the
                                // changed password.
                                App.Current.SettingsService.User = user;

                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await App.Current.DisplayErrorMessage("Password", "Your password has successfully changed", "ok");
                                    await Navigation.PopToRootAsync();
                                });
                            }
                            else
                            {
                                ViewModel.IsBusy = false;

                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await App.Current.DisplayErrorMessage("Password", "Your password has not been changed. Please check it is secure enough", "ok");

                                });

                            }
                        });
                    }
                    catch (Exception)
                    {
                        // A failure clears the busy flag without showing any message.
                        ViewModel.IsBusy = false;

                    }
                }
            }
        }
    }
}
