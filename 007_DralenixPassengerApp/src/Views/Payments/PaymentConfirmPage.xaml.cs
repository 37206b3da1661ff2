/*
 * Confirms a payment and then moves the user to their tickets. The constructor taking
 * PaymentOptionModel keeps the options and starts the view model in a loading state. When the page
 * appears and the device is online, OnAppearing sends the options' token to the API and stores the
 * returned order on the view model. It then clears the loading flag and navigates away.
 */
using Dralenix.App.Events;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.ViewModels.Payment;
using Dralenix.PassengerApp.Helpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Payments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Obsolete("Now go straight to my m-tickets")]
    public partial class PaymentConfirmPage : ContentPage
    {
        private APIUser user;

        public PaymentOptionModel PaymentOptions { get; private set; }
        /// <summary>
        /// Resolves to null if BindingContext is replaced with an object of another type.
        /// </summary>
        PaymentConfirmationViewModel ViewModel => BindingContext as PaymentConfirmationViewModel;
        public PaymentConfirmPage()
        {
            BindingContext = new PaymentConfirmationViewModel()
            {
                IsLoading = true,
            };
            InitializeComponent();
        }

        public PaymentConfirmPage(PaymentOptionModel paymentOptions)
        {
            PaymentOptions = paymentOptions;
            user = App.Current.SettingsService.User;
            BindingContext = new PaymentConfirmationViewModel()
            {
                IsLoading = true,
            };

            InitializeComponent();
        }


        protected override async void OnAppearing()
        {
            if (await App.IsOnline())
            {
                ViewModel.IsLoading = true;
                // The payment is processed by token alone; only the token is read from
                // PaymentOptions here.
                var result = await App.Current.ApiService.PayProcess(PaymentOptions.Token);

                if (result.Success)
                {
                    ViewModel.Order = result.Result;
                }
            }
            // Reached whether the device was offline, the call failed or it succeeded, so
            // navigation to the tickets page happens in every case.
            ViewModel.IsLoading = false;
            await NavigationHelper.ChangePage(App.Current.MainPage.Navigation, new PageChangeEvent
            {
                NavigateAfterGoingToRoot = true,
                TabbedPage = new Views.Tickets.MyTicketsTabbedPage()
            });
        }

        private async void MyTickets_Clicked(object sender, EventArgs e)
        {
            // Pops only when a modal page is open, so the tap does nothing otherwise.
            if (Navigation.ModalStack.Count > 0)
            {
                await Navigation.PopModalAsync();
            }
        }
    }
}
