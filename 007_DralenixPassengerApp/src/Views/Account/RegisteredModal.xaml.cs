/*
 * Content page whose Cancel and Activate buttons both only close the topmost modal page; it keeps
 * the settings user read at construction.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Dralenix.App.Services;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.PassengerApp.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisteredModal : ContentPage
    {
        /// <summary>
        /// Casts BindingContext on each read, so a context of another type throws
        /// InvalidCastException.
        /// </summary>
        private DetailModel ViewModel
        {
            get { return (DetailModel)BindingContext; }
        }
        APIUser user;

        public RegisteredModal()
        {
            InitializeComponent();

            user = App.Current.SettingsService.User;
        }

        private async void Cancel_Clicked(object sender, EventArgs e)
        {
            // Popping only when a modal is open avoids an error if the page was pushed
            // non-modally.
            if (Navigation.ModalStack.Count > 0)
            {
                await Navigation.PopModalAsync();
            }
        }

        private async void Activate_Clicked(object sender, EventArgs e)
        {
            // Same guard and pop as Cancel.
            if (Navigation.ModalStack.Count > 0)
            {
                await Navigation.PopModalAsync();
            }
        }
    }
}
