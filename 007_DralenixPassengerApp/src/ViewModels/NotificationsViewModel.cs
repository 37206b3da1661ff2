/*
 * Loads the signed-in user's notifications newest first, opens notification settings in a modal,
 * and adds a fare to the cart, opening the cart page on success. Failures show fixed error dialogs
 * from the resources; the exception text is not shown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Dralenix.App;
using Dralenix.App.Extensions;
using Dralenix.App.Resources;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.ViewModels.Notifications;
using Dralenix.PassengerApp.Views.Notifications;
using Dralenix.PassengerApp.Views.Payments;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Dralenix.PassengerApp.ViewModels
{
    public class NotificationsViewModel : BaseNotificationsViewModel
    {
        /// <summary>
        /// Any failure shows the no-notifications dialog, including having no signed-in user, since
        /// User.Id is read inside the try. IsBusy is cleared in every case.
        /// </summary>
        public override async Task GetItemsCommandAsync()
        {
            try
            {
                IsBusy = true;

                NotificationsResponseModel response = await App.Current.ApiService.NotificationsAsync(
                    App.Current.SettingsService.User.Id);

                // Each response object is wrapped in an item view model, then sorted by that view
                // model's Date, latest first.
                Items = response.Objects
                    .Select(x => new NotificationItemViewModelV2(x))
                    .OrderByDescending(x => x.Date)
                    .ToObservableCollection();
            }
            catch (Exception ex)
            {
                _ = ex;
                await App.Current.DisplayErrorMessage(
                    AppResources.NoNotifications,
                    AppResources.NoNotificationWarning,
                    "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        public override async Task NotificationSettingsCommandAsync()
        {
            // Wrapping the settings page in a NavigationPage gives the modal its own navigation
            // stack and bar.
            await App.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new NotificationSettingsPage()));
        }

        /// <summary>
        /// An unsuccessful result is turned into an exception carrying its first message. Both API
        /// refusals and thrown errors therefore reach the same cart error dialog. On success, the
        /// cart page push is queued on the main thread.
        /// </summary>
        public override async Task AddToCart(int fareId)
        {
            try
            {
                var result = await App.Current.ApiService.AddToCart(App.Current.SettingsService.User.Id, fareId);

                if (result.Success)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await App.Current.MainPage.Navigation.PushAsync(new CartPage());
                    });
                }
                else
                {
                    throw new Exception(result.Messages.FirstOrDefault());
                }
            }
            catch (Exception e)
            {
                _ = e;
                await App.Current.DisplayErrorMessage(
                    ErrorResources.CannotAddToCartTitle,
                    ErrorResources.CannotAddToCart,
                    "OK");
            }
        }
    }
}
