/*
 * Drives the app's landing page: its buttons open the login or registration pages, skip ahead
 * through NavigationHelper, or clear the stored company choice and rerun authorization. The
 * constructor fills the page's view model from App.Current configuration before the XAML is
 * loaded.
 */
using System;
using Dralenix.App.ViewModels;
using Dralenix.PassengerApp.Helpers;
using Dralenix.PassengerApp.Views.Account;
using Xamarin.Forms;

namespace Dralenix.PassengerApp
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Cosntructor
        /// </summary>
        public MainPage()
        {
            // HasMultipleCompanies is true only for two or more configured companies, so one gives
            // false; a null CompanyConfiguration passes null on to CompanyViewModel.
            BindingContext = new MainPageViewModel
            {
                HasMultipleCompanies = App.Current.AppConfiguration.Companys.Count > 1,
                Company = new CompanyViewModel(App.Current.CompanyConfiguration?.Company),
            };

            InitializeComponent();
        }

        private async void Login_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new LoginPage());
        }

        private async void SignUp_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new RegisterPage());
        }

        /// <summary>
        /// Skips login and moves to main page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Skip_Clicked(object sender, EventArgs e)
        {
            try
            {
                // IsBusy is reset in finally, so it clears whether navigation completes or throws;
                // the catch keeps exceptions from leaving this async void handler.
                IsBusy = true;
                await NavigationHelper.RegionsOrHome(false);
            }
            catch (Exception)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Changes the Company selection within the app
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeCompany_Clicked(object sender, EventArgs e)
        {
            // All three settings are cleared before Authorize runs, so it sees no earlier company,
            // region or ticket tag.
            App.Current.SettingsService.Company = null;
            App.Current.SettingsService.Region = null;
            App.Current.SettingsService.TicketTag = null;

            App.Current.Authorize();
        }
    }
}
