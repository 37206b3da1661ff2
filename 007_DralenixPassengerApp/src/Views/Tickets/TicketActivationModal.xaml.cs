/*
 * Lets the user activate the ticket held in the bound view model, or back out. Activation asks the
 * API service to activate the ticket for the signed-in user, with a recent location when one is
 * found. On an Activated result the ticket is saved locally and a TicketPage is pushed, and
 * closing that page raises ActivateCompleteEvent. Other results show an error, while a missing
 * user or offline device ends with no message.
 */
using Dralenix.App.Events;
using Dralenix.App.Extensions;
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.ViewModels.Tickets.v2;
using Dralenix.PassengerApp.Service;
using Plugin.Connectivity;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Tickets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketActivationModal : ContentPage
    {
        /// <summary>
        /// BindingContext must be a TicketActivationModalViewModel before any handler runs, or this
        /// cast throws.
        /// </summary>
        TicketActivationModalViewModel ViewModel => (TicketActivationModalViewModel)BindingContext;
        private Dralenix.App.Services.Models.Api.Response.APIUser user;
        /// <summary>
        /// True makes Cancel unwind the whole stack to root; false only closes an open modal.
        /// </summary>
        private bool fromPaymentConfirmation = false;

        public TicketActivationModal()
        {
            InitializeComponent();
            user = App.Current.SettingsService.User;
        }

        public TicketActivationModal(bool fromPaymentConfirmation)
        {
            this.fromPaymentConfirmation = fromPaymentConfirmation;
            InitializeComponent();
            user = App.Current.SettingsService.User;
        }

        private async void Cancel_Clicked(object sender, EventArgs e)
        {
            if (fromPaymentConfirmation)
                await Navigation.PopToRootAsync();
            else if (Navigation.ModalStack.Count > 0)
                await Navigation.PopModalAsync();
        }

        /// <summary>
        /// Raised only once the activated ticket's TicketPage reports closed, not when the API call
        /// returns.
        /// </summary>
        public event EventHandler<TicketActivationEvent> ActivateCompleteEvent;
        private async void Activate_Clicked(object sender, EventArgs e)
        {
            // Re-entry guard so a double tap cannot send two activation requests.
            if (ViewModel.IsLoading == true)
                return;
            ViewModel.IsLoading = true;
            // Re-read because sign-in state may have changed since construction.
            user = App.Current.SettingsService.User;

            // A null user short-circuits before the online check, so no network probe happens.
            var connected = user != null && await App.IsOnline();

            if (connected)
            {
                // With no location fix inside the window of 3, null is sent and activation still
                // goes ahead.
                var ticketResult = await App.Current.ApiService.ActivateMyTicket(user.Id, ViewModel.Ticket.TicketCode, (await App.Current.GetLastKnownLocationWithinTimeframe(3))?.ToLatLng());

                if (ticketResult.Success)
                {
                    // A successful call can still carry another status; only Activated counts as
                    // done.
                    if (ticketResult.Result.Ticket.Status == OrderDetailStatus.Activated)
                    {
                        //save to local db
                        DataManagementService.SaveActiveTicket(ticketResult.Result.Ticket, null);

                        // open my ticket page
                        MyTicketViewModel vm = new MyTicketViewModel()
                        {
                            Ticket = ticketResult.Result.Ticket,
                            Barcode = ticketResult.Result.Ticket.Barcode.Base64.Uri
                        };

                        var ticketPage = new TicketPage
                        {
                            BindingContext = vm
                        };

                        ticketPage.OnClosed += async (s, ea) =>
                        {
                            ActivateCompleteEvent?.Invoke(this, new TicketActivationEvent());
                        };

                        // Navigation and the error dialogs below are posted to the main thread.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await Navigation.PushAsync(ticketPage);
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await App.Current.DisplayErrorMessage("", "Cannot activate this ticket");
                        });
                    }
                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await App.Current.DisplayErrorMessage("Cannot view ticket", ticketResult.Messages?.FirstOrDefault());
                    });
                }
            }

            // Reached on every path that returns normally, offline included, so the page can
            // accept taps again.
            ViewModel.IsLoading = false;
        }
    }
}
