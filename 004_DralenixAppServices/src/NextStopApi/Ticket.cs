/*
 * TicketingService wraps the ticket endpoints under api/v1/tickets. It lists purchasable tickets
 * and their filter tags, lists groups and their tickets, joins a group by code or by request, and
 * activates, resumes, views and gifts a user's own ticket. Every call starts from baseUrl, sets
 * the identifier header and attaches analytics through AddBHAnalytics, and calls that take an auth
 * token add it as a bearer token. Activate, resume and view first hand the location to analytics.
 * A FlurlHttpException is rethrown as a plain Exception carrying the response body, while other
 * exceptions pass through unchanged.
 */
using System;
using System.Threading.Tasks;
using Dralenix.App.Services.Extensions;
using Dralenix.App.Services.Models;
using Dralenix.App.Services.Models.Api.Request;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.ApiV2.Request;
using Dralenix.App.Services.Models.ApiV2.Response;
using Flurl;
using Flurl.Http;
using Newtonsoft.Json;

namespace Dralenix.App.Services.NextStopApi
{
    public class TicketingService
    {
        readonly string baseUrl;
        readonly string appIdentifier;
        /// <summary>
        /// Not readonly, and null when the constructor default is used, which is why each use
        /// outside AddBHAnalytics goes through ?.
        /// </summary>
        Analytics BHAnalytics;
        const string Prefix = "api/v1/tickets";
        public TicketingService(string baseUrl, string appIdentifier, Analytics bhAnalytics = null)
        {
            this.baseUrl = baseUrl;
            this.appIdentifier = appIdentifier;
            this.BHAnalytics = bhAnalytics;
        }

        /// <summary>
        /// appIdentifier stays null with this constructor, and that null is still passed to
        /// WithHeader on every request.
        /// </summary>
        public TicketingService(string baseUrl, Analytics bhAnalytics = null)
        {
            this.baseUrl = baseUrl;
            this.BHAnalytics = bhAnalytics;
        }

        /// <summary>
        /// Posts the unique code and deserializes the reply as the activated TicketItem; a null
        /// location is passed to UpdateLocation as is.
        /// </summary>
        public async Task<TicketItem> ActivateTicket(string uniqueCode, string authToken, string location = null)
        {
            try
            {
                // BHAnalytics may be null when the service is built with the default, so the
                // location is only updated when analytics is present.
                BHAnalytics?.UpdateLocation(location);

                // The path is written out in full instead of being built from Prefix, so changing
                // Prefix does not move it; the same holds for resume, view, gift and filters.
                return await baseUrl
                             .AppendPathSegments("api/v1/tickets/myticket/activate")
                             .WithOAuthBearerToken(authToken)
                             .WithHeader("identifier", appIdentifier)
                             .AddBHAnalytics(BHAnalytics)
                             .PostJsonAsync(new TicketActivateModel
                             {
                                 UniqueCode = uniqueCode
                             })
                             .ReceiveJson<TicketItem>();
            }
            catch (FlurlHttpException ex)
            {                
                throw new Exception(await ex.GetResponseStringAsync());
            }
        }

        /// <summary>
        /// Uses the same request shape as ActivateTicket on the resume path; the TicketItem reply
        /// is read and then discarded, so the caller gets only completion or an exception.
        /// </summary>
        public async Task ResumeTicket(string uniqueCode, string authToken, string location = null)
        {
            try
            {
                BHAnalytics?.UpdateLocation(location);

                await baseUrl
                .AppendPathSegments("api/v1/tickets/myticket/resume")
                .WithOAuthBearerToken(authToken)
                .WithHeader("identifier", appIdentifier)
                .AddBHAnalytics(BHAnalytics)
                .PostJsonAsync(new TicketActivateModel
                {
                    UniqueCode = uniqueCode
                })
                .ReceiveJson<TicketItem>();
            }
            catch (FlurlHttpException ex)
            {
                throw new Exception(await ex.GetResponseStringAsync());
            }
        }

        /// <summary>
        /// The unique code goes both into the path and into the uniqueCode query parameter: code
        /// ABC with activatedTicketId 5 gives
        /// api/v1/tickets/myticket/ABC?uniqueCode=ABC&amp;activatedTicketId=5. With a null
        /// activatedTicketId, Flurl's default null handling leaves that parameter out.
        /// </summary>
        public async Task<TicketItem> ViewTicket(string uniqueCode, string authToken, string location = null, int? activatedTicketId = null)
        {
            try
            {
                BHAnalytics?.UpdateLocation(location);
                return await baseUrl
                             .AppendPathSegment($"api/v1/tickets/myticket/" + uniqueCode, false)
                             .WithOAuthBearerToken(authToken)
                             .WithHeader("identifier", appIdentifier)
                             .SetQueryParam("uniqueCode", uniqueCode)
                             .SetQueryParam("activatedTicketId", activatedTicketId)
                             .AddBHAnalytics(BHAnalytics)            
                             .GetJsonAsync<TicketItem>();
            }
            catch (FlurlHttpException ex)
            {                
                throw new Exception(await ex.GetResponseStringAsync());
            }
        }
        
        /// <summary>
        /// Lists tickets without a bearer token, always asking for canPurchase=true and
        /// active=true. Enums are sent by name, so category Smart gives category=Smart, and a null
        /// category drops the parameter. fareType defaults to TicketFareType.Default here but to
        /// null in GetGroupTickets.
        /// </summary>
        public async Task<TicketsConfigurationModel> GetTickets(int limit = 10, int offset = 0, TicketCategory? category = null, string region = "", string[] tags = null, TicketFareType? fareType = TicketFareType.Default)
        {
            try
            {
                // limit and offset page the list, 10 items from offset 0 by default. Flurl writes
                // a tags array as one tags parameter per entry, e.g. tags=a&tags=b, and the empty
                // default region is sent as region= rather than dropped.
                return await baseUrl
                             .AppendPathSegment(Prefix, false)
                              .WithHeader("identifier", appIdentifier)
                              .AddBHAnalytics(BHAnalytics)
                              .SetQueryParam("limit", limit)
                              .SetQueryParam("offset", offset)
                              .SetQueryParam("region", region)
                              .SetQueryParam("canPurchase", true)
                              .SetQueryParam("active", true)
                              .SetQueryParam("category", category?.ToString())
                              .SetQueryParam("fareType", fareType?.ToString())
                              .SetQueryParam("tags", tags)
                             .GetJsonAsync<TicketsConfigurationModel>();
            }
            catch(FlurlHttpException ex)
            {
                throw new Exception(await ex.GetResponseStringAsync());
            }
        }


        /// <summary>
        /// Fetches the group list for the given bearer token, filtered by region; the empty-string
        /// default is sent as is.
        /// </summary>
        public async Task<TicketGroupModel> GetGroups(string authToken, string region = "")
        {
            try
            {
                return await baseUrl
                             .AppendPathSegment($"{Prefix}/groups", false)
                              .WithHeader("identifier", appIdentifier)
                              .AddBHAnalytics(BHAnalytics)
                              .WithOAuthBearerToken(authToken)
                              .SetQueryParam("region", region)
                             .GetJsonAsync<TicketGroupModel>();
            }
            catch (FlurlHttpException ex)
            {
                throw new Exception(await ex.GetResponseStringAsync());
            }
        }

        /// <summary>
        /// Uses the same query as GetTickets but scoped to one group and sent with a bearer token,
        /// so id 7 gives api/v1/tickets/group/7; fareType defaults to null, so that parameter is
        /// omitted unless given.
        /// </summary>
        public async Task<TicketsConfigurationModel> GetGroupTickets(string authToken, int id, int limit = 10, int offset = 0, TicketCategory? category = null, string region = "", string[] tags = null, TicketFareType? fareType = null)
        {
            try
            {
                return await baseUrl
                             .AppendPathSegment($"{Prefix}/group/{id}", false)
                              .WithHeader("identifier", appIdentifier)
                              .AddBHAnalytics(BHAnalytics)
                              .WithOAuthBearerToken(authToken)
                              .SetQueryParam("limit", limit)
                              .SetQueryParam("offset", offset)
                              .SetQueryParam("region", region)
                              .SetQueryParam("canPurchase", true)
                              .SetQueryParam("active", true)
                              .SetQueryParam("category", category?.ToString())
                              .SetQueryParam("fareType", fareType?.ToString())
                              .SetQueryParam("tags", tags)
                             .GetJsonAsync<TicketsConfigurationModel>();
            }
            catch (FlurlHttpException ex)
            {
                throw new Exception(await ex.GetResponseStringAsync());
            }
        }

        /// <summary>
        /// Posts the code to the same group/{groupId} path that GetGroupTickets reads with GET, and
        /// returns the reply as a GroupResponseItem.
        /// </summary>
        public async Task<GroupResponseItem> JoinGroupByCode(string authToken, int groupId, string code)
        {
            try
            {
                return await baseUrl
                 .AppendPathSegment($"{Prefix}/group/{groupId}", false)
                  .WithOAuthBearerToken(authToken)
                  .WithHeader("identifier", appIdentifier)
                  .AddBHAnalytics(BHAnalytics)
                 .PostJsonAsync(new JoinGroupRequestModel
                 {
                     Code = code
                 })
                 .ReceiveJson<GroupResponseItem>();
            }
            catch (FlurlHttpException ex)
            {
                throw new Exception(await ex.GetResponseStringAsync());
            }
        }

        /// <summary>
        /// Posts with no body data to the group's request path and returns the reply as a
        /// GroupResponseItem.
        /// </summary>
        public async Task<GroupResponseItem> JoinGroupByRequest(string authToken, int groupId)
        {
            try
            {
                return await baseUrl
                              .AppendPathSegment($"{Prefix}/group/{groupId}/request", false)
                               .WithOAuthBearerToken(authToken)
                               .WithHeader("identifier", appIdentifier)
                               .AddBHAnalytics(BHAnalytics)
                              .PostJsonAsync(null)
                              .ReceiveJson<GroupResponseItem>();
            }
            catch (FlurlHttpException ex)
            {
                throw new Exception(await ex.GetResponseStringAsync());
            }
        }

        /// <summary>
        /// Posts the friend id and ticket code to the gift path with no bearer token, and reads
        /// nothing from the reply.
        /// </summary>
        public async Task GiftTicket(string uniqueCode, int friendId)
        {
            try
            {
                await baseUrl
                         .AppendPathSegment("api/v1/tickets/mytickets/gift", false)
                         .WithHeader("identifier", appIdentifier)
                         .AddBHAnalytics(BHAnalytics)
                        .PostJsonAsync(new TicketGiftInputModel
                        {
                            FriendId = friendId,
                            UniqueCode = uniqueCode
                        });
            }
            catch(FlurlHttpException ex)
            {
                throw new Exception(await ex.GetResponseStringAsync());
            }
        }

        void LogError(string v)
        {
        }

        void LogWarning(string v)
        {
        }

        /// <summary>
        /// Fetches the ticket filter tags. An empty or null region becomes null and a missing
        /// category stays null, so either parameter is left out of the query rather than sent
        /// empty.
        /// </summary>
        public async Task<TicketTagsResponseModel> GetTags(string region, TicketCategory? category)
        {
            try
            {
                // On a nullable enum that has a value, ToString gives the member name, e.g.
                // BusPass.
                var cc = category.HasValue ? category.ToString() : null;

                if (string.IsNullOrEmpty(region)) {
                    region = null;
                }

                return await baseUrl
                  .AppendPathSegment("api/v1/tickets/filters", false)
                  .WithHeader("identifier", appIdentifier)
                  .AddBHAnalytics(BHAnalytics)
                  .SetQueryParam("region", region)
                  .SetQueryParam("category", cc)
                  .GetJsonAsync<TicketTagsResponseModel>();
            }
            catch(FlurlHttpException ex)
            {
                throw new Exception(await ex.GetResponseStringAsync());
            }
        }

        /// <summary>
        /// Nested in TicketingService, so outside code names it TicketingService.TicketCategory;
        /// members are sent in queries by name, so renaming one changes the value sent.
        /// </summary>
        public enum TicketCategory
        {
            Bus = 0,
            Mobile = 1,
            Smart = 2,
            None = 3,
            BusPass = 4
        }
    }

    /// <summary>
    /// Internal, so it is visible only within this assembly.
    /// </summary>
    internal class PickupInputModel
    {
        public string Origin { get; set; }
        public string Destination { get; set; }
        public string DepartArrival { get; set; }
        public DateTime Date { get; set; }
    }
}
