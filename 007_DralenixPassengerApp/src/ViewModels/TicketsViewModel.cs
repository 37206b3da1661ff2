/*
 * Loads purchasable tickets into the tickets screen, either for a group or in general, through the
 * DataManagementService caches. GetTickets_CommandAsync does nothing but reset IsRefreshing when
 * offline. Otherwise it picks the group or general path by GroupId. Load errors are shown through
 * HandleWebException. Group results are turned into two bound collections on the main thread.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Dralenix.App.Extensions;

using Xamarin.Forms;

namespace Dralenix.PassengerApp.ViewModels
{
    internal class TicketsViewModel : Dralenix.App.ViewModels.Tickets.BaseTicketsViewModel
    {
        public override async Task GetTickets_CommandAsync(bool forceRefresh = false)
        {
            if (await App.IsOnline())
            {
                try
                {
                    IsRefreshing = true;

                    // A forced refresh also clears the tag, so the reload asks for all tickets and
                    // is cached under "All".
                    if (forceRefresh)
                    {
                        Tag = null;
                        App.Current.SettingsService.TicketTag = null;
                    }

                    var groupId = GroupId;
                    // Only a positive GroupId selects group tickets; zero or below uses the
                    // general list.
                    if (groupId > 0)
                    {
                            var ticketTask = await App.Current.DataManagementService.GetGroupTickets(Region, Tag, groupId, forceRefresh);
                            SetGroupTicketsValues(ticketTask);
                    }
                    else
                    {
                        var values = await App.Current.DataManagementService.GetTickets(Region, Tag, forceRefresh);
                        SetTicketsValues(values);
                    }
                }
                catch (Exception ex)
                {
                    await App.Current.HandleWebException(ex.Message, Dralenix.App.Resources.ErrorResources.Error);
                }
            }

            // Runs on every path, including offline and after an error, so the spinner always
            // stops.
            IsRefreshing = false;
        }

        [Obsolete("Ideally use NSAPI")]
        private void SetGroupTicketsValues(Dralenix.App.Services.Models.Api.ResultWithResponseModel<Dralenix.App.Services.Models.Api.Response.TicketsViewModel> ticketTask)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (ticketTask.Success)
                {
                    // Keeps only purchasable tickets whose category is "mobile" in any letter
                    // case. The query is lazy, so it runs again for each collection built below.
                    var tickets = ticketTask.Result.MobileTickets.Where(x => x.Category.ToLower() == "mobile" && x.CanPurchase);

                    var fareTypes = new System.Collections.Generic.List<Dralenix.App.ViewModels.Tickets.TicketViewModel>();
                    // Each Convert call returns several view models, which are flattened into
                    // SplitFareItems, while Items gets one ConvertToFares entry per ticket.
                    foreach (var item in tickets.Select(t => Dralenix.App.ViewModels.Tickets.TicketViewModel.Convert(t)).ToList())
                    {
                        fareTypes.AddRange(item);
                    }
                    SplitFareItems = fareTypes.ToObservableCollection();
                    Items = tickets.Select(t => Dralenix.App.ViewModels.Tickets.TicketViewModel.ConvertToFares(t)).ToList().ToObservableCollection();
                }
                else
                {
                    // Only the first message of a failed response is shown, and the call is not
                    // awaited inside the UI callback.
                    App.Current.HandleWebException(ticketTask.Messages.FirstOrDefault(), Dralenix.App.Resources.ErrorResources.Error);
                }
            });
        }
}
}
