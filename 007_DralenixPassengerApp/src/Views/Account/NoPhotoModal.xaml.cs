/*
 * A modal page with two buttons: cancel just closes it, while activate raises NoPhotoEvent with an
 * empty payload and then closes it. The current user is read from settings once, at construction.
 */
using System;
using Dralenix.App.Events;
using Dralenix.App.Services.Models.Api.Response;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoPhotoModal : ContentPage
    {
        public event EventHandler<NoPhotoEvent> NoPhotoEvent;

        APIUser user;

        /// <summary>
        /// A binding context of another type makes this cast throw; a null context yields null.
        /// </summary>
        private DetailModel ViewModel => (DetailModel)this.BindingContext;

        public NoPhotoModal()
        {
            InitializeComponent();

            user = App.Current.SettingsService.User;
        }

        private async void Cancel_Clicked(object sender, EventArgs e)
        {
            // The check keeps PopModalAsync from running on an empty modal stack.
            if (Navigation.ModalStack.Count > 0)
            {
                await Navigation.PopModalAsync();
            }
        }

        private async void Activate_Clicked(object sender, EventArgs e)
        {
            // Handlers run before the pop, while this page is still on the stack.
            NoPhotoEvent?.Invoke(this, new NoPhotoEvent());

            if (Navigation.ModalStack.Count > 0)
            {
                await Navigation.PopModalAsync();
            }
        }
    }
}
