/*
 * Shows a payment web page in a WebView and reacts to where it redirects. The constructor that
 * takes payment options builds the view model with the payment URL plus success and cancel return
 * addresses. The navigating handler watches for those addresses. On success it clears the cached
 * tickets and switches to the tickets tabs, then closes the modal. On cancel it only closes the
 * modal.
 */
using System;
using Dralenix.App.Events;
using Dralenix.App.ViewModels.Payment;
using Dralenix.PassengerApp.Helpers;
using Dralenix.PassengerApp.Views.Tickets;
using Dralenix.App.Services.Models.Api.Response;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Payments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayPage : ContentPage
    {
        private PaymentsViewModel ViewModel => (PaymentsViewModel)BindingContext;
        public PaymentOptionModel PaymentOptions { get; private set; }
        public PayPage()
        {

            InitializeComponent();
        }

        public PayPage(PaymentOptionModel paymentOptions)
        {
            PaymentOptions = paymentOptions;
            // IsLoading starts true so the loading state shows until the navigated handler clears
            // it.
            BindingContext = new PaymentsViewModel { IsLoading = true, URL = PaymentOptions.PaymentUrl + "?success_url=https://success.payments.example&cancel_url=https://cancel.payments.example" };
            InitializeComponent();
        }

        private async void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // This is a prefix match, so a path or query string after the success address still
            // counts as success.
            if (e.Url.StartsWith("https://success.payments.example"))
            {
                // Clearing the cache keeps the tickets page from showing the ticket list cached
                // before this purchase.
                App.Current.DataManagementService.ClearMyTicketsCache();
                await NavigationHelper.ChangePage(App.Current.MainPage.Navigation, new PageChangeEvent { NavigateAfterGoingToRoot = true, TabbedPage = new MyTicketsTabbedPage() });
                // The check avoids popping when this page is not shown modally and the modal stack
                // is empty.
                if (this.Navigation.ModalStack.Count > 0)
                {
                    await this.Navigation.PopModalAsync();
                }
            }

            if (e.Url.StartsWith("https://cancel.payments.example"))
            {
                if (this.Navigation.ModalStack.Count > 0)
                {
                    await this.Navigation.PopModalAsync();
                }
            }
        }

        protected override void OnAppearing()
        {

            NavigationHelper.ChangePage(App.Current.MainPage.Navigation, new PageChangeEvent { NavigateAfterGoingToRoot = true, Page = new CartPage() });

            base.OnAppearing();
        }


        private async void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // This runs after every completed navigation, so loading also ends on redirects and
            // error pages.
            ViewModel.IsLoading = false;
        }
    }
}
