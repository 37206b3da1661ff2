/*
 * Loads the signed-in user's cart from the API and lets the user change quantities, remove items,
 * apply or remove a promo code and start checkout. Each successful cart call returns the whole
 * cart, which ConvertCartToBinding turns into a new CartViewModel that replaces the
 * BindingContext. ViewModel reads BindingContext on each use, so it always reaches the latest
 * model. The user field is re-read from settings in OnAppearing, Delete_Item and Checkout_Clicked,
 * while the quantity and promo handlers use whatever value was stored last. IsLoading is raised
 * before each API call and lowered afterwards.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Dralenix.App;
using Dralenix.App.Events;
using Dralenix.App.Extensions;
using Dralenix.PassengerApp.Helpers;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.ViewModels.Payment;
using Dralenix.PassengerApp.Views.Account;
using Dralenix.PassengerApp.Views.Templates;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Payments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartPage : ContentPage
    {
        /// <summary>
        /// Signed-in user from settings; it is null when settings hold no user.
        /// </summary>
        private APIUser user;
        /// <summary>
        /// Card details fetched at checkout for users without a photo, later handed to
        /// YourDetailsPage.
        /// </summary>
        private PaymentUserDetails paymentUserDetails;
        /// <summary>
        /// Kept so Page_NoPhotoEvent can unsubscribe from the modal it was attached to.
        /// </summary>
        private NoPhotoModal noPhotoModal;

        /// <summary>
        /// The cast runs on every access, so after ConvertCartToBinding swaps the context this
        /// returns the new model.
        /// </summary>
        private CartViewModel ViewModel => (CartViewModel) BindingContext;

        public CartPage()
        {
            // Starting with IsLoading true shows the loading state until OnAppearing finishes its
            // fetch.
            BindingContext = new CartViewModel
            {
                IsLoading = true
            };

            InitializeComponent();

            user = App.Current.SettingsService.User;
        }


        protected override async void OnAppearing()
        {
            App.Current.DataManagementService.ClearMyTicketsCache();

            this.user = App.Current.SettingsService.User;

            // With no user or no connection the cart is not fetched; only the loading flag is
            // cleared below.
            if (this.user != null && await App.IsOnline())
            {
                ViewModel.IsLoading = true;
                var cartResult = await App.Current.ApiService.Cart(this.user.Id);
                if (cartResult.Success)
                {
                    ConvertCartToBinding(cartResult.Result);
                }
            }

            // Runs on success and failure alike; a failed fetch leaves the previous binding in
            // place.
            ViewModel.IsLoading = false;
        }

        private void ConvertCartToBinding(CartResponseModel result)
        {
            // Example: three details give HasItems true and BasketEmpty false, and zero details
            // give the reverse.
            var items = result.Details.Select(x => CartItemViewModel.Convert(x));

            bool hasItems = items != null && items.Any();
            // A fresh model is built each time, so PromoCodeEntry and IsLoading are not carried
            // over from the old one.
            BindingContext = new CartViewModel
            {
                Items = new ObservableCollection<CartItemViewModel>(items),
                Total = result.OrderTotal,
                HasItems = hasItems,
                BasketEmpty = !hasItems,
                WarningMessage = result.WarningMessage,
                PromoCode = new Dralenix.App.Services.Models.ApiV2.Response.PromoCode
                {
                    Applied = result.PromoCodeApplied,
                    Message = result.PromoCodeMessage
                }
            };
        }

        private async void Delete_Item(object sender, EventArgs e)
        {


            this.user = App.Current.SettingsService.User;


            if (this.user != null && await App.IsOnline())
            {
                ViewModel.IsLoading = true;

                // The button's ClassId carries the cart detail id; int.Parse throws if it is not
                // numeric.
                int detailsId = int.Parse((((Button) sender).ClassId));

                var result = await App.Current.ApiService.RemoveFromCart(this.user.Id, detailsId, true);

                if (result.Success)
                {
                    ConvertCartToBinding(result.Result);
                }
                else
                {
                    // Shows the first API message, or null when the list is empty.
                    await App.Current.DisplayErrorMessage("Error updating cart", result.Messages.FirstOrDefault(), "OK");
                }
            }

            ViewModel.IsLoading = false;
        }

        private async void Quantity_Changed(object sender, EventArgs e)
        {
            if (sender != null)
            {
                // SelectedIndex is -1 when nothing is selected, and that case makes no call.
                if (((Picker)sender).SelectedIndex >= 0)
                {

                    int detailsId = 0;
                    int quantity = 0;
                    // Both values must parse. For example, ClassId "42" and selected item "3" give
                    // detailsId 42 and quantity 3. If the id fails, the quantity is not parsed.
                    var parse = int.TryParse((((Picker)sender).ClassId), out detailsId) && int.TryParse((((Picker)sender).SelectedItem).ToString(), out quantity);

                    if (parse && await App.IsOnline())
                    {
                        ViewModel.IsLoading = true;
                        var result = await App.Current.ApiService.UpdateToCart(user.Id, detailsId, quantity);

                        if (result.Success)
                        {
                            ConvertCartToBinding(result.Result);
                        }
                        else
                        {
                            await App.Current.DisplayErrorMessage("Error updating cart", result.Messages.FirstOrDefault(), "OK");
                        }

                        // Cleared only inside this branch because the flag is only set here.
                        ViewModel.IsLoading = false;
                    }
                }
            }
        }

        private async void Checkout_Clicked(object sender, EventArgs e)
        {

            this.user = App.Current.SettingsService.User;

            if (this.user != null && await App.IsOnline())
            {
                ViewModel.IsLoading = true;

                // Users with an image go straight to payment. Others get their cards fetched, with
                // empty details as a fallback when Result is null, and are then shown the no-photo
                // modal.
                if (this.user.HasImage)
                {
                    await NavigationHelper.PaymentPage();
                }
                else
                {
                    paymentUserDetails = (await App.Current.ApiService.Cards(this.user.UserName, this.user.Password)).Result ?? new PaymentUserDetails();
                    noPhotoModal = new NoPhotoModal();
                    noPhotoModal.NoPhotoEvent += Page_NoPhotoEvent;
                    await Navigation.PushModalAsync(noPhotoModal);
                }
            }



            // Reached after the navigation or the modal push completes.
            ViewModel.IsLoading = false;
        }

        private async void Page_NoPhotoEvent(object sender, NoPhotoEvent e)
        {
            // Unsubscribing makes the handler run once for each modal instance.
            noPhotoModal.NoPhotoEvent -= Page_NoPhotoEvent;
            YourDetailsPage page = new YourDetailsPage(paymentUserDetails);
            await Navigation.PushAsync(page);
        }

        /// <summary>
        /// Clearing the selection removes the highlight and lets the same row be tapped again.
        /// </summary>
        void Item_Selected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        async private void Buy_clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Tickets.TicketsPage());
        }

        async private void Apply_Clicked(object sender, EventArgs e)
        {
            ViewModel.IsLoading = true;

            // Sends the promo text bound on the current model. A success returns the cart with the
            // promo applied state and message.
            var result = await App.Current.ApiService.ApplyPromoCode(this.user.Id, ViewModel.PromoCodeEntry);
            if (result.Success)
            {
                ConvertCartToBinding(result.Result);
            }
            else
            {
                await App.Current.DisplayErrorMessage("Promocode", result.Messages.FirstOrDefault(), "OK");
            }

            ViewModel.IsLoading = false;
        }

        async private void Remove_Clicked(object sender, EventArgs e)
        {
            ViewModel.IsLoading = true;

            // Removes any promo code from the cart and rebinds the returned cart.
            var result = await App.Current.ApiService.RemovePromoCode(this.user.Id);
            if (result.Success)
            {
                ConvertCartToBinding(result.Result);
            }
            else
            {
                await App.Current.DisplayErrorMessage("Promocode", result.Messages.FirstOrDefault(), "OK");
            }

            ViewModel.IsLoading = false;
        }

        void PromoUnfocused(object sender, FocusEventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS, -1 restores the list's automatic height when the promo entry loses
                // focus.
                CartItems.HeightRequest = -1;
            }
        }

        void PromoFocused(object sender, FocusEventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS, the cart list collapses to zero height while the promo entry has focus.
                CartItems.HeightRequest = 0;
            }
        }
    }
}
