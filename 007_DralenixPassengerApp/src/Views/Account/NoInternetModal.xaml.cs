/*
 * Modal page shown for a missing connection, bound to a plain BaseViewModelExtendable for its
 * IsBusy state. Cancel closes the modal only once App reports a connection, while Close closes it
 * whenever a modal is open.
 */
using Dralenix.App.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoInternetModal : ContentPage
    {
        public NoInternetModal()
        {
            BindingContext = new BaseViewModelExtendable();
            InitializeComponent();
        }

        private async void Cancel_Clicked(object sender, EventArgs e)
        {
            BaseViewModelExtendable bindingContext = (BaseViewModelExtendable)BindingContext;
            // IsBusy is set before the connectivity check and cleared afterwards, including when
            // the page stays open.
            bindingContext.IsBusy = true;
            if (App.IsConnected && Navigation.ModalStack.Count > 0)
            {
                await Navigation.PopModalAsync();
            }
            bindingContext.IsBusy = false;
        }

        private async void Close_Clicked(object sender, EventArgs e)
        {
            // This check avoids calling PopModalAsync when the modal stack is empty.
            if (Navigation.ModalStack.Count > 0)
            {
                await Navigation.PopModalAsync();
            }
        }
    }
}
