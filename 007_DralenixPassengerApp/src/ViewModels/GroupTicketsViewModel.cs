/*
 * Provides the group-ticket list screen's commands. These load the user's groups into Items, open
 * a group's tickets page, and ask to join a group either by request or with the entered Code. The
 * join commands replace the matching entry in Items with the group the API returns, so the list
 * shows the new membership state without a full reload. Failed requests are passed to the app's
 * web-exception handler.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Dralenix.App.Extensions;
using Dralenix.App.Services.Extensions;
using Dralenix.PassengerApp.Views.Tickets;

namespace Dralenix.PassengerApp.ViewModels
{
    public class GroupTicketsViewModel : Dralenix.App.ViewModels.Tickets.GroupTicketsViewModel
    {
        public ICommand GetGroupTickets_Command => new Command(async () => await GetGroups(true));

        /// <summary>
        /// IsBusy covers only the page push, so it clears once navigation has completed.
        /// </summary>
        public ICommand ViewTicket_Command => new Command<int>(async groupId =>
        {
            IsBusy = true;
            await App.Current.MainPage.Navigation.PushAsync(new TicketsPage(groupId));
            IsBusy = false;
        });

        public ICommand RequestAccess_Command => new Command<int>(async groupId =>
        {
            IsLoading = true;

            var groupRequest = await App.Current.ApiService.JoinGroupRequest(App.Current.SettingsService.User.Id, groupId);

            if (groupRequest.Success)
            {
                // Puts the returned group into the slot of the item with the same Id, so the list
                // keeps its order.
                var index = Items[Items.IndexOf(Items.First(x => x.Id == groupRequest.Result.Id))] = groupRequest.Result;
            }
            else
            {
                await App.Current.HandleWebException(groupRequest.Messages.FirstOrDefault(), "Error");
            }

            IsLoading = false;
        });
        
        public ICommand RequestAccessByCode_Command => new Command<int>(async groupId =>
        {
            IsLoading = true;

            // Unlike RequestAccess_Command, this sends the bound Code along with the user and
            // group ids.
            var groupRequest = await App.Current.ApiService.JoinGroup(App.Current.SettingsService.User.Id, groupId, Code);

            if (groupRequest.Success)
            {
                var index = Items[Items.IndexOf(Items.First(x => x.Id == groupRequest.Result.Id))] = groupRequest.Result;
            }
            else
            {
                await App.Current.HandleWebException(groupRequest.Messages.FirstOrDefault(), "Error");
            }

            IsLoading = false;
        });
        
        public async Task GetGroups(bool forceRefresh = false)
        {
            // A forced refresh clears the saved group tickets first and shows the busy indicator;
            // GetGroups is called with true either way.
            if (forceRefresh)
            {
                IsBusy = true;
                App.Current.SettingsService.SavedGroupTickets = null;
            }

            var groupRequest = await App.Current.DataManagementService.GetGroups(true);

            if(groupRequest.Success)
            {
                Items = groupRequest.Result.Groups.ToObservableCollection();
            }
            else
            {
                await App.Current.HandleWebException(groupRequest.Messages.FirstOrDefault(), "Error");
            }

            IsBusy = false;
        }
    }
}
