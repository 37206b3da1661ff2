/*
 * Modal page that, on construction, reads the user stored in the app's settings service and closes
 * itself when cancel is clicked.
 */
using Dralenix.App;
using Dralenix.App.Services.Models.Api.Response;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NextStopModal : ContentPage
    {
        /// <summary>
        /// The cast runs on every access, so this is null before BindingContext is set and throws
        /// if another type is bound.
        /// </summary>
        private Dralenix.App.ViewModels.Travel.NextStopModalViewModel ViewModel => (Dralenix.App.ViewModels.Travel.NextStopModalViewModel)BindingContext;
        private APIUser user;
        bool fromPaymentConfirmation;

        public NextStopModal()
        {
            InitializeComponent();

            user = App.Current.SettingsService.User;
        }

        public NextStopModal(string stopName)
        {
            InitializeComponent();

            user = App.Current.SettingsService.User;
        }

        private async void Cancel_Clicked(object sender, EventArgs e)
        {
            // Pops only when a modal page is on the stack, since popping an empty stack fails.
            if (Navigation.ModalStack.Count > 0)
            {
                await Navigation.PopModalAsync();
            }
        }
    }
}
