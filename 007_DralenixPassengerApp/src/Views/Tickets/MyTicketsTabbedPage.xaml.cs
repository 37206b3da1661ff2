/*
 * Shows the signed-in user's purchased tickets in tabs and acts on a tapped ticket according to
 * its status. GetTickets_CommandAsync loads the tickets through the data management service and
 * replaces the BindingContext with a new view model built from the result, so ViewModel always
 * means whichever instance is bound at that moment. Tap handlers use the page's IsBusy and the
 * view model's IsLoading as a shared guard, so a second tap is ignored while one is being handled.
 * Activating a ticket, resuming a paused one and the refresh command all end in a forced reload.
 */
using Dralenix.App;
using Dralenix.App.Controls;
using Dralenix.App.Events;
using Dralenix.App.ViewModels.Tickets;
using Dralenix.App.ViewModels.Tickets.v2;
using Dralenix.Companies;
using Dralenix.PassengerApp.Helpers;
using Dralenix.PassengerApp.Views.Payments;
using Xamarin.Forms.Xaml;
using Dralenix.App.Resources;
using System.Collections.Generic;
using Dralenix.App.Services.Models.Api.Response;
using System.Linq;
using Dralenix.PassengerApp.Views.Account;
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;

namespace Dralenix.PassengerApp.Views.Tickets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyTicketsTabbedPage : CustomTabbedPage
    {
        /// <summary>
        /// Reads BindingContext on each access, so after UpdateBinding it returns the new instance
        /// rather than the one created in the constructor.
        /// </summary>
        private TicketsPurchasedViewModel ViewModel => (TicketsPurchasedViewModel)BindingContext;

        APIUser user;

        /// <summary>
        /// True when the configured menu pages include AppPage.ChangeMap. The value is passed into
        /// every view model this page creates.
        /// </summary>
        bool hasGifting = App.Current.CompanyConfiguration.AppConfiguration.DralenixPassenger.Menu.Pages.Any(page => page == AppPage.ChangeMap);

        public MyTicketsTabbedPage()
        {
            // Binds an empty view model first, so bindings and ViewModel have a target before any
            // tickets arrive.
            BindingContext = new TicketsPurchasedViewModel(hasGifting) { IsLoading = false };

            InitializeComponent();
            // Must be set before the load below, because GetTickets_CommandAsync fetches nothing
            // when user is null.
            user = App.Current.SettingsService.User;
            // The first load runs without forceRefresh, so the tickets cache is not cleared.
            GetTickets_CommandAsync();
        }

        protected override void OnCurrentPageChanged()
        {
            // Looks up the element named "Menu" inside the newly selected tab, so each tab page
            // needs a MenuComponent with that name.
            var menu = CurrentPage.FindByName<Components.MenuComponent>("Menu");
            menu.HighlightMenu("ticket");
            base.OnCurrentPageChanged();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Replaces the whole BindingContext instead of updating the existing view model, so
        /// controls rebind to the new instance.
        /// </summary>
        private void UpdateBinding(MyTicketModel result) => BindingContext = new TicketsPurchasedViewModel(result, hasGifting);

        private async void Buy_clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new TicketsPage());
        }

        /// <summary>
        /// Adds the ticket's fare to the cart again. It does nothing when the device is offline and
        /// asks the user to sign in when there is no user.
        /// </summary>
        private async Task AddToCart(TicketPurchasedViewModel ticket)
        {
            if (await App.IsOnline())
            {
                if (user != null)
                {
                    var fareId = ticket.FareId;

                    var result = await App.Current.ApiService.AddToCart(user.Id, fareId);

                    if (result.Success)
                    {
                        // The cart page is pushed on the main thread once the API call succeeds.
                        Device.BeginInvokeOnMainThread(async() =>
                        {
                            await Navigation.PushAsync(new CartPage());
                        });
                    }
                    else
                    {
                        await App.Current.DisplayErrorMessage("Cannot add to cart", "We have not been able to add this to your cart. Please check you are able to purchase this and try again", "OK");
                    }
                }
                else if (user == null)
                {
                    await App.Current.Unauthorized("Please sign in to purchase a ticket");
                }
            }
        }

        /// <summary>
        /// Each read of these command properties creates a new Command. The refresh command always
        /// forces the cache to be cleared.
        /// </summary>
        public System.Windows.Input.ICommand GetTickets_Command => new Command(async () => await GetTickets_CommandAsync(true));

        public System.Windows.Input.ICommand GiftTicket_Command => new Command<TicketPurchasedViewModel>(async (t) => await GiftTicket_CommandAsync(t));

        public System.Windows.Input.ICommand TicketTapped_Command => new Command<TicketPurchasedViewModel>(async (t) => await TicketTapped_CommandAsync(t));
        public System.Windows.Input.ICommand ActivatedTicketTapped_Command => new Command<PaymentOrderDetailTripViewModel>(async (t) => await ActivatedTicketTapped_CommandAsync(t));

        private async Task GiftTicket_CommandAsync(TicketPurchasedViewModel t)
        {
            // The push is not awaited, so the method finishes as soon as navigation starts.
            Navigation.PushAsync(new FriendsPage(t));
        }

        /// <summary>
        /// Chooses an action by ticket status, checked in order. An Active ticket past its
        /// ExpiryDate matches the earlier branch, so it only shows a message and is never opened.
        /// Any status not listed here just clears the busy flags.
        /// </summary>
        private async Task TicketTapped_CommandAsync(TicketPurchasedViewModel ticket)
        {
            if (!IsBusy)
            {
                IsBusy = true;
                ViewModel.IsLoading = true;
                if (ticket.Status == TicketStatus.Expired)
                {
                    // An expired ticket is handled by putting its fare back in the cart.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await AddToCart(ticket);
                    });
                }
                else if (ticket.Status == TicketStatus.Active && ticket.ExpiryDate < DateTime.Now)
                {
                    // The wording depends on ActivationsRemaining. With 3 remaining the trip-reset
                    // text is shown, and with 1 the ticket-expired text is shown.
                    var messageText = ticket.ActivationsRemaining > 1 ? "This trip has expired, we are reseting your ticket. Please refresh your screen." : "This ticket has expired, please refresh your screen.";
                    Device.BeginInvokeOnMainThread(async () => { await App.Current.DisplayErrorMessage("Expired", messageText, "OK"); }); 
                }
                else if (ticket.Status == TicketStatus.Pending)
                {
                    string messageText = $"This ticket is curently processing. Pull to refresh.";
                    Device.BeginInvokeOnMainThread(async () => { await App.Current.DisplayErrorMessage("Pending", messageText, "OK"); });
                }
                else if (ticket.Status == TicketStatus.Paused)
                {
                    try
                    {
                        // If the confirmation throws, the outer catch swallows the exception and
                        // the resume call is skipped without any message.
                        await Modal.Confirm(AppResources.ConfirmTicketResumeTitle, "", AppResources.Yes, AppResources.Cancel);
                        try
                        {
                            var result = await App.Current.ApiService.ResumeMyTicket(user.Id, ticket.TicketCode);
                            // A failed resume is turned into an exception, so its first server
                            // message appears in the same error dialog as a thrown error.
                            if (!result.Success)
                                throw new Exception(result.Messages.FirstOrDefault());
                            await GetTickets_CommandAsync(true);
                        }
                        catch (Exception e)
                        {
                            Device.BeginInvokeOnMainThread(async () => { await App.Current.DisplayErrorMessage(ErrorResources.CannotResumeTicket, e.Message, "OK"); });
                        }
                    }
                    catch (Exception) { }
                }
                else if (ticket.Status == TicketStatus.Active)
                {
                    // IsBusy is held here already, so the ticket is opened directly.
                    await NavigationHelper.OpenTicket(ticket.TicketCode, tripId: null);
                }
                else if (ticket.Status == TicketStatus.Purchased && ticket.DateCanActivateState == DateCanActivateState.OK)
                {
                    // The activation modal gets its own DetailModel filled from the tapped
                    // ticket's fields. Name is copied into TicketTypeName, TicketName and Name,
                    // and Id into both Id and TicketId.
                    var ticketActivationModal = new TicketActivationModal() { BindingContext = new TicketActivationModalViewModel { Ticket = new DetailModel { 
                        Activated = ticket.Activated,
                        ActivatedDate = ticket.ActivatedDate,
                        ActivationsRemaining = ticket.ActivationsRemaining,
                        ExpiryDate = ticket.ExpiryDate,
                        Id = ticket.Id,
                        Price = ticket.Price,
                        Status = ticket.Status,
                        PurchasedDate = ticket.PurchasedDate,
                        TicketCode = ticket.TicketCode,
                        TicketColour = ticket.Colour,
                        TicketColour2 = ticket.Colour2,
                        TicketDescription = ticket.Content,
                        TicketTypeName = ticket.Name,
                        TicketName = ticket.Name,
                        Name = ticket.Name,
                        TicketImage = ticket.Image,
                        TotalActivations = ticket.TotalActivations,
                        TicketId = ticket.Id } } };
                    // Subscribing here makes a completed activation trigger a forced reload of the
                    // list.
                    ticketActivationModal.ActivateCompleteEvent += ActivateCompleteEvent;
                    await Navigation.PushModalAsync(new NavigationPage(ticketActivationModal));
                }
                // These flags are reset once the awaited branches finish. Dialogs queued with
                // BeginInvokeOnMainThread are not waited for, so the flags may clear before those
                // dialogs close.
                IsBusy = false;
                ViewModel.IsLoading = false;
            }
        }

        /// <summary>
        /// Starts a forced reload without awaiting it.
        /// </summary>
        private void ActivateCompleteEvent(object sender, TicketActivationEvent e) => GetTickets_CommandAsync(true);

        private async Task ActivatedTicketTapped_CommandAsync(PaymentOrderDetailTripViewModel tripTicket)
        {
            // A TripId of 0 or less becomes null. For example, 0 gives null and 42 gives 42.
            var tripId = tripTicket.TripId > 0 ? tripTicket.TripId : (int?)null;
            await OpenTicket(tripTicket.Ticket.TicketCode, tripId);
        }

        private async Task OpenTicket(string ticketCode, int? tripId = null)
        {
            // A tap while another action runs is ignored.
            if (!IsBusy)
            {
                // The flags are cleared only after NavigationHelper.OpenTicket has completed.
                IsBusy = true;
                ViewModel.IsLoading = true;
                await NavigationHelper.OpenTicket(ticketCode, tripId: tripId);
                IsBusy = false;
                ViewModel.IsLoading = false;
            }
        }

        /// <summary>
        /// Clears the tickets cache before fetching only when forceRefresh is true.
        /// </summary>
        public async Task GetTickets_CommandAsync(bool forceRefresh = false)
        {
            if (user != null)
            {
                // IsBusy is set on the view model bound at this point. After a successful load,
                // the reset at the end acts on the new view model instead.
                ViewModel.IsBusy = true;

                if (forceRefresh)
                    App.Current.DataManagementService.ClearMyTicketsCache();

                var result = await App.Current.DataManagementService.GetMyTickets();

                if (result.Success)
                {
                    UpdateBinding(result.Result);
                }
                else
                {
                    // On failure the current bindings stay as they were. The first server message
                    // and the request path, when there is one, are reported to App Center.
                    Crashes.TrackError(new Exception(result.Messages.FirstOrDefault()), new Dictionary<string, string> { { "PathAndQuery", result.Request?.RequestUri?.PathAndQuery } });
                    Device.BeginInvokeOnMainThread(async () => { await App.Current.DisplayErrorMessage("Could not retrieve your tickets", "Please enure you are connected to the internet and try again.", "Try again"); });
                }
            }
            // This runs even when there is no user, so the busy state is always cleared.
            ViewModel.IsBusy = false;
        }
    }
}
