/*
 * Shows the signed-in user's cart for review and sends it to payment. When the page appears, it
 * clears the cached tickets and, if a user exists and the app is online, fetches the cart and
 * replaces the binding context with a view model built from the response. The checkout and wallet
 * buttons share a guard on IsLoading and the user. A zero-total order with items completes through
 * the free-payment call; any other order requests payment options, which checkout opens in a modal
 * page and wallet opens in an external browser. When a payment fails, the page shows the server's
 * first message or a fixed fallback text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Dralenix.App.Services.Models.Api;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.ViewModels.Payment;
using Dralenix.App.Resources;
using System.Net.Sockets;
using Dralenix.PassengerApp.Views.Tickets;
using Dralenix.App;
using Dralenix.PassengerApp.Helpers;
using Dralenix.App.Events;
using Xamarin.Essentials;
using System.Drawing;
using System.Threading.Tasks;

namespace Dralenix.PassengerApp.Views.Payments {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReviewOrderPage : ContentPage {
        APIUser user;
        /// <summary>
        /// Casts BindingContext on every read, so it always refers to the instance assigned most
        /// recently, including the one ConvertCartToBinding swaps in.
        /// </summary>
        CartViewModel ViewModel => (CartViewModel)BindingContext;

        public ReviewOrderPage() {
            // Starting with a CartViewModel keeps the ViewModel cast valid before the first load,
            // and IsLoading true shows the loading state until OnAppearing finishes.
            BindingContext = new CartViewModel() { IsLoading = true };
            InitializeComponent();
            user = App.Current.SettingsService.User;
            double deviceVersion;
            var success = double.TryParse(DeviceInfo.VersionString, out deviceVersion);
        }

        protected async override void OnAppearing()
        {
            App.Current.DataManagementService.ClearMyTicketsCache();

            // Reads the user again so the page uses whatever the settings hold now, not the user
            // captured by the constructor.
            user = App.Current.SettingsService.User;

            if(user != null && await App.IsOnline())
            {
                ViewModel.IsLoading = true;
                ResultWithResponseModel<CartResponseModel> result = await App.Current.ApiService.Cart(user.Id);

                // On failure the previous binding context stays in place; IsLoading is still
                // cleared below.
                if(result.Success)
                {
                    ConvertCartToBinding(result.Result);
                }
            }

            // Also runs when there is no user or the app is offline, so loading always ends; after
            // a successful load it sets the flag on the new view model.
            ViewModel.IsLoading = false;
        }

        void ConvertCartToBinding(CartResponseModel result)
        {
            // Select is lazy, so Convert runs again each time items is enumerated: by Any, by the
            // ObservableCollection and by HasMultipleProductInOrder.
            IEnumerable<CartItemViewModel> items = result.Details.Select(x => CartItemViewModel.Convert(x));
            bool hasItems = (items != null && items.Any());
            // Replaces the whole view model rather than editing fields, so every binding re-reads
            // from the new instance.
            BindingContext = new CartViewModel()
            {
                Items = new System.Collections.ObjectModel.ObservableCollection<CartItemViewModel>(items),
                Total = result.OrderTotal,
                HasItems = hasItems,
                BasketEmpty = !hasItems,
                HasMultipleProductInOrder = HasMultipleProductInOrder(items),
                WarningMessage = result.WarningMessage
            };
        }

        /// <summary>
        /// Returns true when two items share an Id or any item has Quantity above 1. For example,
        /// Ids 5 and 5 give true, one item with Quantity 3 gives true, and Ids 5 and 7 each with
        /// Quantity 1 give false.
        /// </summary>
        bool HasMultipleProductInOrder(IEnumerable<CartItemViewModel> list)
        {
            if(list == null || !list.Any()) {
                return false;
            }

            if(list.GroupBy(x => x.Id).Where(x => x.Count() > 1).Any()) {
                return true;
            }

            return list.Where(x => x.Quantity > 1).Any();
        }

        async void Checkout_Clicked(System.Object sender, System.EventArgs e) {
            ResultWithResponseModel<PaymentApiModel> paymentResponse = null;
            user = App.Current.SettingsService.User;

            // Taps are ignored while a load or payment is running, and nothing happens when the
            // app is offline.
            if(!ViewModel.IsLoading && user != null)
            {
                if(await App.IsOnline()) 
                {
                    ViewModel.IsLoading = true;
                    // Only a cart with items and a total of exactly 0 takes the free path; an
                    // empty cart with total 0 goes on to Pay.
                    if(ViewModel.HasItems && ViewModel.Total == 0) {
                        await PayFree();
                    }
                    else {
                        paymentResponse = await App.Current.ApiService.Pay(user.UserName, user.Password);
                        
                        if(paymentResponse != null && paymentResponse.Success)
                        {
                            await Navigation.PushModalAsync(new NavigationPage(new PayPage(paymentResponse.Result.PaymentOptions)));
                        }
                        else
                        {
                            // Queues the error dialog and the PopAsync back on the main thread.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                string errorMessage = ((paymentResponse.Messages != null && paymentResponse.Messages.Any()) ? paymentResponse.Messages.First() : "We cannot make the payment at this time. Please try again");
                                await App.Current.DisplayErrorMessage(ErrorResources.PurchaseIncomplete, errorMessage,"OK");
                                await Navigation.PopAsync();
                            });
                        }
                    }
                    // Runs after both the free and the paid path, so the button becomes usable
                    // again.
                    ViewModel.IsLoading = false;
                }
            }
        }

        private async Task PayFree() {
            // Sends the user's Id together with a fixed string.
            ResultWithResponseModel<int> paymentFreeResponse = await App.Current.ApiService.PayFree(user.Id, "BH-App");

            if(paymentFreeResponse != null && paymentFreeResponse.Success) {
                await App.Current.DisplayErrorMessage("Payment complete", "Your purchase has been completed", "OK");
                // Clears the cache a second time so the tickets page does not show data from
                // before the purchase.
                App.Current.DataManagementService.ClearMyTicketsCache();
                // Gives NavigationHelper an event with NavigateAfterGoingToRoot set and a new
                // MyTicketsTabbedPage.
                await NavigationHelper.ChangePage(App.Current.MainPage.Navigation, new PageChangeEvent() { NavigateAfterGoingToRoot = true, TabbedPage = new MyTicketsTabbedPage() });
            } else {
                Device.BeginInvokeOnMainThread(async () => {
                    string errorMessage = ((paymentFreeResponse.Messages != null && paymentFreeResponse.Messages.Any()) ? paymentFreeResponse.Messages.First() : "We cannot make the payment at this time. Please try again");
                    await App.Current.DisplayErrorMessage(ErrorResources.PurchaseIncomplete, errorMessage, "OK");
                });
            }
        }

        /// <summary>
        /// Pushes the ticket list onto the current navigation stack.
        /// </summary>
        async void Buy_clicked(System.Object sender, System.EventArgs e) {
            await Navigation.PushAsync(new TicketsPage());
        }

        async void Wallet_Clicked(System.Object sender, System.EventArgs e) {
            ResultWithResponseModel<PaymentApiModel> paymentResponse = null;
            user = App.Current.SettingsService.User;

            if(!ViewModel.IsLoading && user != null) {
                if(await App.IsOnline()) {
                    ViewModel.IsLoading = true;
                    if(ViewModel.HasItems && ViewModel.Total == 0) {
                        await PayFree();
                    }
                    else {
                        paymentResponse = await App.Current.ApiService.Pay(user.UserName, user.Password);

                        if(paymentResponse != null && paymentResponse.Success) {

                            object colorPrimary;
                            // The resource value is converted below from Xamarin.Forms.Color to
                            // System.Drawing.Color to set the browser's toolbar colour.
                            Application.Current.Resources.TryGetValue("ColorPrimary", out colorPrimary);

                            // With a base B, backUrl is B/app/cart and successUrl is
                            // B/app/tickets. Both are added as query parameters after /wallet on
                            // the payment URL.
                            string backUrl = $"{App.Current.CompanyConfiguration.Urls.DralenixBase}/app/cart";
                            string successUrl = $"{App.Current.CompanyConfiguration.Urls.DralenixBase}/app/tickets";

                            await Browser.OpenAsync(paymentResponse.Result.PaymentOptions.PaymentUrl + $"/wallet?success_url={successUrl}&cancel_url={backUrl}", new BrowserLaunchOptions() {
                                LaunchMode = BrowserLaunchMode.External,
                                TitleMode = BrowserTitleMode.Show,
                                PreferredToolbarColor = (System.Drawing.Color)(Xamarin.Forms.Color)colorPrimary,
                                PreferredControlColor = System.Drawing.Color.White
                            });

                            // Once the browser has opened, the app goes back to the root and shows
                            // a new CartPage.
                            NavigationHelper.ChangePage(App.Current.MainPage.Navigation, new PageChangeEvent() { NavigateAfterGoingToRoot = true, Page = new CartPage() });
                        }
                        else {
                            Device.BeginInvokeOnMainThread(async () => {
                                string errorMessage = ((paymentResponse.Messages != null && paymentResponse.Messages.Any()) ? paymentResponse.Messages.First() : "We cannot make the payment at this time. Please try again");
                                // Uses a literal title here, where checkout uses
                                // ErrorResources.PurchaseIncomplete.
                                await App.Current.DisplayErrorMessage("Payment not complete", errorMessage, "OK");
                                await Navigation.PopAsync();
                            });
                        }
                    }

                    ViewModel.IsLoading = false;
                }
            }
        }
    }
}
