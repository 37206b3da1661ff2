/*
 * Runs the account-deletion page: it builds its view model as binding context, then loads the
 * XAML, and shows modal error or success dialogs for messages that view model sends through
 * MessagingCenter. Subscriptions are added when the page appears and removed when it disappears,
 * so messages sent while it is hidden show nothing.
 */
using Dralenix.PassengerApp.ViewModels;
using Dralenix.PassengerApp.Views.Templates;
using System;
using Dralenix.App.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeleteAccount : ContentPage
    {
        /// <summary>
        /// A hard cast, so replacing BindingContext with another type makes reading this throw
        /// InvalidCastException.
        /// </summary>
        private DeleteAccountViewModel ViewModel => (DeleteAccountViewModel) BindingContext;

        public DeleteAccount()
        {
            // Set before InitializeComponent so XAML bindings resolve against this view model when
            // they load.
            BindingContext = new DeleteAccountViewModel();
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            MessagingCenter.Subscribe<string, Tuple<string, string>>("DeleteAccountViewModel","Error", async (sender, msg) =>
            {
                await Modal.MessageWithClose(msg.Item1, msg.Item2, "OK");
            });
            
            MessagingCenter.Subscribe<string, Tuple<string, string, Action>>("DeleteAccountViewModel","Success", async (sender, msg) =>
            {
                await Modal.SuccessWithClose(msg.Item1, msg.Item2, "OK");
                // Runs only after the success modal is closed, so the sender's follow-up waits for
                // the user.
                msg.Item3();
            });

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Sender type, argument type and message name must match the Subscribe call exactly,
            // or the handler stays registered.
            MessagingCenter.Unsubscribe<string, Tuple<string, string>>("DeleteAccountViewModel","Error");
            MessagingCenter.Unsubscribe<string, Tuple<string, string, Action>>("DeleteAccountViewModel","Success");
            
            base.OnDisappearing();
        }

        private void textBlock_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Sizes the animation only while it has no height yet, e.g. page 800 and text 100 give
            // 600.
            if (e.PropertyName == "Height" && animation.Height <= 0)
            {
                animation.HeightRequest = currentPage.Height - textBlock.Height * 2;
            }
        }
    }
}
