/*
 * Caches server data for the passenger app in the shared SettingsService and calls the API
 * services only when a saved entry is missing, stale or forced out. Each getter reads the saved
 * value and checks its age or validity. Otherwise it calls the API, saves the result (only on
 * success where the response has a Success flag) and returns it. Time limits are one minute for
 * services and friends, fifteen for tickets and sixty for documents. Groups have no limit, while
 * my tickets and the active ticket use ticket-based rules. ClearCache and the forceRefresh flags
 * let callers drop saved entries.
 */
using Dralenix.App.Extensions;
using Dralenix.App.Services.Extensions;
using Dralenix.App.Services.Models.Api;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.ApiV2.Response;
using static Dralenix.App.Services.NextStopApi.TicketingService;
using Dralenix.App.ViewModels.Account;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;


namespace Dralenix.PassengerApp.Service
{
    public class DataManagementService
    {
        /// <summary>
        /// Nulls the saved tickets, services, friends and group data so that the next call of each
        /// getter goes to the API. Saved documents, the saved active ticket and the saved dates are
        /// not touched.
        /// </summary>
        internal void ClearCache()
        {
            App.Current.SettingsService.SavedMyTickets = null;
            App.Current.SettingsService.SavedTicketsByTag = null;
            App.Current.SettingsService.SavedServices = null;
            App.Current.SettingsService.SavedFriendDate = null;
            App.Current.SettingsService.SavedFriends = null;
            App.Current.SettingsService.SavedGroupTickets = null;
            App.Current.SettingsService.SavedGroupTicketsByGroupAndTag = null;
        }

        /// <summary>
        /// Returns the saved service list if it is under a minute old. Otherwise it asks the API
        /// and, on failure, may fall back to an older saved list with its live fields cleared.
        /// </summary>
        internal async Task<ResultWithResponseModel<System.Collections.Generic.List<Dralenix.App.Services.Models.Api.Response.BusService>>> GetServices()
        {
            var result = App.Current.SettingsService.SavedServices;
            if (result != null)
            {
                if (App.Current.SettingsService.SavedServicesDate > DateTime.Now.AddMinutes(-1))
                {
                    return result;
                }
            }

            ResultWithResponseModel<System.Collections.Generic.List<Dralenix.App.Services.Models.Api.Response.BusService>> Response = null;
            Response = await App.Current.ApiService.OptionalLiveBusServicesForRegion(App.Current.CompanyConfiguration.Company.NOC, App.Current.SettingsService.Region?.Name, "", "");

            // A successful response replaces the saved list; a failed one is never saved.
            if (Response.Success)
            {
                App.Current.SettingsService.SavedServices = Response;
            }
            else if (result != null)
            {
                // The saved list is used on failure only if it is older than 20 minutes. Saved 30
                // minutes ago, it comes back with live data cleared. Saved 5 minutes ago, the
                // failed Response is returned instead.
                if (App.Current.SettingsService.SavedServicesDate < DateTime.Now.AddMinutes(-20))
                {
                    // This changes the saved BusService objects in place, so the cleared fields
                    // persist in the cache.
                    result.Result.ForEach(x =>
                    {
                        x.IsInService = false;
                        x.NextService = null;
                        x.HasLiveBusData = false;
                    });
                    return result;
                }
            }

            return Response;
        }

        /// <summary>
        /// Serves saved documents for up to 60 minutes, then fetches and saves whatever the service
        /// returns.
        /// </summary>
        internal async Task<Dralenix.App.Services.Models.ApiV2.Response.DocumentsResponseModel> GetDocumentsAsync()
        {
            var result = App.Current.SettingsService.SavedDocuments;
            if (result != null && App.Current.SettingsService.SavedDocumentsDate > DateTime.Now.AddMinutes(-60))
            {
                return result;
            }
            try
            {
                var results = await App.Current.NextStopApiService.GetDocumentsAsync();
                App.Current.SettingsService.SavedDocuments = results;
                return results;
            }
            catch (Exception ex)
            {
                // A failure reaches the caller, and the saved documents stay as they were.
                throw ex;
            }
        }

        internal void ClearMyTicketsCache()
        {
            App.Current.SettingsService.SavedMyTickets = null;
        }

        /// <summary>
        /// Holds the id and search term behind SavedFriends. The key is kept on this instance,
        /// while the list is kept in settings.
        /// </summary>
        private Tuple<string, string> _savedFriendsKey;

        internal async Task<List<Friend>> Friends(string id, string searchTerm)
        {
            var savedFriends = App.Current.SettingsService.SavedFriends;
            // Friends are reused for one minute, only for the same id and search term.
            if (savedFriends != null && Tuple.Create(id, searchTerm).Equals(_savedFriendsKey) && App.Current.SettingsService.SavedFriendDate.HasValue && App.Current.SettingsService.SavedFriendDate.Value.AddMinutes(1) > DateTime.Now)
            {
                return savedFriends;
            }

            var results = await App.Current.ApiService.GetFriends(id, searchTerm);
            // On failure the saved list and key are left unchanged and an empty list is returned.
            if (results.Success)
            {
                // Maps each API friend record to the view model; HasImage is true when the image
                // string is non-empty.
                var friendsList = results.Result?.Objects.Select(s => new Friend()
                {
                    FriendId = s.Id,
                    Id = s.Friend.Id,
                    EmailAddress = s.Friend.EmailAddress,
                    FirstName = s.Friend.FirstName,
                    HasImage = !string.IsNullOrEmpty(s.Friend.Image),
                    Image = s.Friend.Image,
                    LastName = s.Friend.LastName
                })?.ToList();

                // A missing result becomes an empty list, which is still saved and keyed like any
                // other.
                friendsList = friendsList == null ? new System.Collections.Generic.List<Dralenix.App.ViewModels.Account.Friend>() : friendsList;
                App.Current.SettingsService.SavedFriends = friendsList;
                App.Current.SettingsService.SavedFriendDate = DateTime.Now;
                _savedFriendsKey = Tuple.Create(id, searchTerm);
                return friendsList;
            }
            else
            {
                return new System.Collections.Generic.List<Dralenix.App.ViewModels.Account.Friend>(); // Remains empty if no friends on DralenixAPI
            }
        }

        /// <summary>
        /// Reuses saved tickets only while none of them is Expired, Cancelled, or Purchased with an
        /// expiry date in the past. Any such ticket forces a reload so that statuses are current.
        /// </summary>
        internal async Task<ResultWithResponseModel<MyTicketModel>> GetMyTickets()
        {
            var myTickets = App.Current.SettingsService.SavedMyTickets;
            if (myTickets != null && myTickets.Success)
            {
                var hasUsedTickets = myTickets.Result.Tickets.FindAll(x => x.Status == TicketStatus.Expired).HasItems();
                var hasCancelledTickets = myTickets.Result.Tickets.FindAll(x => x.Status == TicketStatus.Cancelled).HasItems();
                var hasExpiredTickets = myTickets.Result.Tickets.FindAll(x => x.Status == TicketStatus.Purchased && x.ExpiryDate < DateTime.Now).HasItems();

                if (!hasCancelledTickets && !hasExpiredTickets && !hasUsedTickets)
                {
                    return myTickets;
                }
            }

            // Reloading needs both a connection and a signed-in user; otherwise a failed result
            // with a message is returned.
            if (await App.IsOnline() && App.Current.SettingsService.User != null)
            {
                var response = await App.Current.ApiService.MyTickets(App.Current.SettingsService.User.Id);
                if (response.Success)
                {
                    App.Current.SettingsService.SavedMyTickets = response;
                }
                // A failed response is returned to the caller but never saved.
                return response;
            }
            return new ResultWithResponseModel<MyTicketModel>() { Success = false, Messages = new System.Collections.Generic.List<string> { "No Internet or Unauthenticated" } };
        }

        internal async Task<TicketsConfigurationModel> GetTickets(string region = "", string t = "", bool forceRefresh = false)
        {
            return await _getTickets(region, t, forceRefresh);
        }

        internal async Task<ResultWithResponseModel<Dralenix.App.Services.Models.Api.Response.TicketsViewModel>> GetGroupTickets(string region = "", string t = "", int groupId = 0, bool forceRefresh = false)
        {
            return await _getGroupTickets(region, t, groupId, forceRefresh);
        }

        /// <summary>
        /// Caches ticket configurations per tag in one dictionary, with the dictionary rebuilt when
        /// forceRefresh is set.
        /// </summary>
        private static async Task<TicketsConfigurationModel> _getTickets(string region, string t, bool forceRefresh = false)
        {
            if (forceRefresh)
            {
                App.Current.SettingsService.SavedTicketsByTag = null;
            }

            // An empty or null tag is stored under "All".
            string tag = string.IsNullOrEmpty(t) ? "All" : t;

            if (App.Current.SettingsService.SavedTicketsByTag == null)
            {
                App.Current.SettingsService.SavedTicketsByTag = new Dictionary<string, TicketsConfigurationModel>();
            }

            // All tags share one SavedTicketsDate. If tag A is fetched at 10:00 and tag B at
            // 10:14, A is still served at 10:20 because the shared date is 10:14.
            if (App.Current.SettingsService.SavedTicketsDate > DateTime.Now.AddMinutes(-15) && App.Current.SettingsService.SavedTicketsByTag.ContainsKey(tag))
            {
                return App.Current.SettingsService.SavedTicketsByTag[tag];
            }

            try
            {
                // The request gets the caller's t as it is, not the "All" key used for caching.
                var results = await App.Current.NextStopApiService.TicketingService.GetTickets(1000, 0, TicketCategory.Mobile, region, new[] { t }, Dralenix.App.Services.Models.Api.Response.TicketFareType.Default);
                App.Current.SettingsService.SavedTicketsByTag[tag] = results;
                App.Current.SettingsService.SavedTicketsDate = DateTime.Now;
                return results;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Caches group tickets per group id and then per tag, on the same 15-minute rule with one
        /// shared date.
        /// </summary>
        private static async Task<ResultWithResponseModel<Dralenix.App.Services.Models.Api.Response.TicketsViewModel>> _getGroupTickets(string region, string t, int groupId, bool forceRefresh = false)
        {
            if (forceRefresh)
            {
                App.Current.SettingsService.SavedGroupTicketsByGroupAndTag = null;
            }

            string tag = string.IsNullOrEmpty(t) ? "All" : t;

            if (App.Current.SettingsService.SavedGroupTicketsByGroupAndTag == null)
            {
                App.Current.SettingsService.SavedGroupTicketsByGroupAndTag = new Dictionary<int, Dictionary<string, ResultWithResponseModel<Dralenix.App.Services.Models.Api.Response.TicketsViewModel>>>();
            }

            if (App.Current.SettingsService.SavedGroupTicketsDate > DateTime.Now.AddMinutes(-15) && App.Current.SettingsService.SavedGroupTicketsByGroupAndTag.ContainsKey(groupId) && App.Current.SettingsService.SavedGroupTicketsByGroupAndTag[groupId].ContainsKey(tag))
            {
                return App.Current.SettingsService.SavedGroupTicketsByGroupAndTag[groupId][tag];
            }

            // Reads User.Id directly, so a signed-in user is required.
            var result = await App.Current.ApiService.GetGroupTickets(groupId, App.Current.SettingsService.User.Id, region, t, false, false, true, null);
            if (result.Success)
            {
                // Replaces the group's whole inner dictionary, so other tags saved for that group
                // are dropped.
                App.Current.SettingsService.SavedGroupTicketsByGroupAndTag[groupId] = new Dictionary<string, ResultWithResponseModel<Dralenix.App.Services.Models.Api.Response.TicketsViewModel>>() { { tag, result } };
                App.Current.SettingsService.SavedGroupTicketsDate = DateTime.Now;
            }
            return result;
        }

        /// <summary>
        /// Saved groups have no time limit; only forceRefresh or ClearCache makes this call the API
        /// again.
        /// </summary>
        internal async Task<ResultWithResponseModel<TicketGroupsResponseModel>> GetGroups(bool forceRefresh = false)
        {
            if (forceRefresh)
            {
                App.Current.SettingsService.SavedGroupTickets = null;
            }

            var savedGroupTickets = App.Current.SettingsService.SavedGroupTickets;
            if (savedGroupTickets != null && savedGroupTickets.Success)
            {
                return savedGroupTickets;
            }

            // Needs both User and Region to be set.
            var result = await App.Current.ApiService.GetGroups(App.Current.SettingsService.User.Id, App.Current.SettingsService.Region.Name);
            if (result.Success)
            {
                App.Current.SettingsService.SavedGroupTickets = result;
            }
            return result;
        }

        /// <summary>
        /// Gets a ticket, you need internet connection
        /// </summary>
        /// <returns>The ticket.</returns>
        /// <param name="ticketCode">Ticket code.</param>
        internal async Task<TicketItem> GetTicket(string ticketCode, int? tripId, bool force = false)
        {
            Tuple<TicketItem, DateTime, int?> ticket = App.Current.SettingsService.SavedActiveTicket;
            // The saved ticket is reused only if the call is not forced, the codes match, the
            // saved expiry is still ahead and the trip ids are equal (two nulls count as equal).
            if (!force && ticket != null && ticket.Item1?.UniqueCode == ticketCode && ticket.Item2 > DateTime.Now && ticket.Item3 == tripId)
            {
                return ticket.Item1;
            }

            try
            {
                if (await App.IsOnline())
                {
                    var currentUser = App.Current.SettingsService.User;
                    if (currentUser != null)
                    {
                        // A recent location, if any, is sent with the request; without one the
                        // location argument is null.
                        var L = await App.Current.GetLastKnownLocationWithinTimeframe(3);
                        var result = await App.Current.ApiService.MyTicketV2(currentUser.Id, ticketCode, L?.ToLatLng(), tripId);
                        // Every successful fetch overwrites the saved active ticket, even for a
                        // different code.
                        SaveActiveTicket(result, tripId);
                        return result;
                    }
                    else
                    {
                        throw new Exception("Not authenticated");
                    }
                }
                else
                {
                    throw new Exception("No Internet");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Saves the ticket with an expiry set to the earlier of its RefreshDate and ExpiryDate,
        /// capped at 02:00 tomorrow. Example: at 15:00 with a refresh due tomorrow at 09:00, the
        /// saved expiry becomes tomorrow at 02:00.
        /// </summary>
        public static void SaveActiveTicket(TicketItem result, int? tripId)
        {
            var expiryDate = result.RefreshDate < result.ExpiryDate ? result.RefreshDate : result.ExpiryDate;
            var cacheDate = DateTime.Now.Date.AddDays(1).AddHours(2);
            if (expiryDate >= cacheDate)
            {
                expiryDate = cacheDate;
            }

            var t = Tuple.Create<TicketItem, DateTime, int?>(result, expiryDate, tripId);
            App.Current.SettingsService.SavedActiveTicket = t;
        }
    }
}
