/*
 * Turns each app action into one HTTP call on the portal and hands back what came back. The
 * address is settled once in the constructor; every call then goes through Url, which joins the
 * route and turns an anonymous object's non-null properties into query values, and the raw
 * response is passed to a result model's ReturnResult. Methods that return a bare value pass that
 * result model through ResultOrThrow. The park-and-ride and route feeds bypass the portal and read
 * XML from an address the caller gives, and the kiosk calls post through PostKiosk rather than
 * Post.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Dralenix.App.Services.Base;
using Dralenix.App.Services.Constants;
using Dralenix.App.Services.Models.Api;
using Dralenix.App.Services.Models.Api.Request;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.ApiV2.Response;

namespace Dralenix.App.Services
{
    /// <summary>
    /// Client for the Dralenix portal API: every route of Constants.Urls is joined to the base
    /// address. BaseService sends the api-key header; the company key given here goes in the Guid
    /// field of the request models that have one (departures, journey plan).
    /// GET calls send their arguments as query values named as the parameters, POST calls send a
    /// JSON body. Calls that return a plain type throw with the server's message when refused.
    /// </summary>
    public partial class DraleNixService : BaseService, IDraleNixService
    {
        /// <summary>
        /// Fixed at construction, after any host mapping, and read by Url on every call; an entry
        /// added to Hosts later does not reach a service already built.
        /// </summary>
        readonly string baseUrl;
        readonly string key;

        /// <summary>
        /// Error body of a refused call: the server's message and, per field, its messages.
        /// </summary>
        public class ResultMessage
        {
            public string Message { get; set; }
            public Dictionary<string, List<string>> ModelState { get; set; }
        }

        /// <summary>
        /// Addresses that answer for host names, as a hosts file maps them to a machine: a base address
        /// whose host is listed is reached at the listed address instead. Empty in the apps; a test
        /// maps the hosts an app names to its own server.
        /// </summary>
        public static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> Hosts = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();

        /// <summary>
        /// bhAnalytics may be left null; it is handed to BaseService unchanged.
        /// </summary>
        public DraleNixService(string baseUrl, string key, Analytics bhAnalytics = null) : base(bhAnalytics)
        {
            // Only an absolute address whose host is a key of Hosts is rewritten: the listed
            // address, trailing '/' removed, replaces scheme, host and port, and the original path
            // and query follow with their trailing '/' removed. A base ending in "/api/" on a
            // mapped host therefore becomes the listed address plus "/api". Anything else,
            // including a relative or null address, is kept as given, trailing '/' and all, which
            // Url later trims.
            this.baseUrl = Uri.TryCreate(baseUrl, UriKind.Absolute, out var uri) && Hosts.TryGetValue(uri.Host, out var address)
                ? address.TrimEnd('/') + uri.PathAndQuery.TrimEnd('/') : baseUrl;
            this.key = key;
        }

        /// <summary>
        /// Joins the base address and a route with exactly one '/', whichever of the two carries it,
        /// then appends the non-null query values.
        /// </summary>
        string Url(string route, object query = null)
        {
            // A null base counts as empty, so the address then starts with '/'. Base "X/" with
            // route "/login" and base "X" with route "login" both give "X/login".
            var url = (baseUrl ?? "").TrimEnd('/') + "/" + route.TrimStart('/');
            if (query == null)
                return url;

            // Reads every public property of the query object by reflection, so anonymous objects
            // work and each value is named exactly as the property: new { userId } sends
            // "userId=". Null values, including an empty DateTime? or enum?, are dropped; empty
            // strings are not, so searchTerm = "" still sends "searchTerm=". DateTimes use the
            // sortable "s" pattern (yyyy-MM-ddTHH:mm:ss, no zone) and everything else
            // Convert.ToString with the invariant culture, so a bool goes as "True" and a decimal
            // 2.5 as "2.5" whatever the device language. Each value is then percent-escaped.
            var values = query.GetType().GetProperties()
                .Select(p => new { p.Name, Value = p.GetValue(query) })
                .Where(x => x.Value != null)
                .Select(x => x.Name + "=" + Uri.EscapeDataString(x.Value is DateTime d ? d.ToString("s", CultureInfo.InvariantCulture) : Convert.ToString(x.Value, CultureInfo.InvariantCulture)));

            // If the address already holds a '?', the values are joined on with '&', so only one
            // '?' appears.
            return url + (url.Contains("?") ? "&" : "?") + string.Join("&", values);
        }

        /// <summary>
        /// Both helpers only build the address and choose GET or POST; turning the HTTP response
        /// into Success, Messages and Result is left to ReturnResult.
        /// </summary>
        async Task<ResultWithResponseModel<T>> GetResult<T>(string route, object query = null)
        {
            return ResultWithResponseModel<T>.ReturnResult(await Get(Url(route, query)));
        }

        async Task<ResultWithResponseModel<T>> PostResult<T>(string route, object model)
        {
            return ResultWithResponseModel<T>.ReturnResult(await Post(Url(route), model));
        }

        /// <summary>
        /// For calls whose answer carries no payload for the caller to read.
        /// </summary>
        async Task<ResultModel> PostResult(string route, object model)
        {
            return ResultModel.ReturnResult(await Post(Url(route), model));
        }

        /// <summary>
        /// Turns a refused call into an exception carrying the server's first message. With a null
        /// or empty message list the exception gets a null message, so .NET supplies its generic
        /// text instead. On success the payload is returned as the result model holds it.
        /// </summary>
        static T ResultOrThrow<T>(ResultWithResponseModel<T> result)
        {
            if (!result.Success)
                throw new Exception(result.Messages?.FirstOrDefault());
            return result.Result;
        }

        #region User

        public Task<ResultWithResponseModel<APIUser>> Login(string username, string password)
        {
            // Credentials travel in the JSON body, never in the query.
            return PostResult<APIUser>(Urls.Login, new { UserName = username, Password = password });
        }

        public Task<ResultWithResponseModel<AppRegistration>> Register(string firstName, string lastName, string phoneNumber, string emailAddress, string password, string town, string postCode, bool terms, DateTime? dateOfBirth)
        {
            // The JSON field names follow these anonymous property names, so renaming one changes
            // what the server receives.
            return PostResult<AppRegistration>(Urls.Register, new
            {
                FirstName = firstName,
                LastName = lastName,
                PhoneNumber = phoneNumber,
                EmailAddress = emailAddress,
                Password = password,
                Town = town,
                PostCode = postCode,
                Terms = terms,
                DateOfBirth = dateOfBirth
            });
        }

        public Task<ResultModel> ChangePassword(string id, string oldPassword, string newPassword, string confirmPassword)
        {
            return PostResult(Urls.ChangePassword, new { UserId = id, OldPassword = oldPassword, NewPassword = newPassword, ConfirmPassword = confirmPassword });
        }

        public Task<ResultModel> ForgotPassword(string username)
        {
            return PostResult(Urls.ForgotPassword, new ForgotPasswordModel { UserName = username });
        }

        /// <summary>
        /// Same body as ForgotPassword, sent to its own route.
        /// </summary>
        public Task<ResultModel> ForgotPasswordApp(string username)
        {
            return PostResult(Urls.ForgotPasswordApp, new ForgotPasswordModel { UserName = username });
        }

        public Task<ResultModel> UpdateDetails(string username, string password, string firstName, string lastName, string telephone, DateTime? dateofBirth, string region)
        {
            return PostResult(Urls.UpdateDetails, new
            {
                UserName = username,
                Password = password,
                FirstName = firstName,
                LastName = lastName,
                Telephone = telephone,
                DateOfBirth = dateofBirth,
                Region = region
            });
        }

        public Task<ResultWithResponseModel<List<PreferencesModel>>> GetUserPreference(string userId)
        {
            // userId is a query value; a null id is left out of the address altogether rather than
            // sent empty.
            return GetResult<List<PreferencesModel>>(Urls.GetPreferences, new { userId });
        }

        public Task<ResultModel> UpdatePreferences(string userId, int[] categories)
        {
            // The category ids go as the Interests array of the body.
            return PostResult(Urls.UpdatePreferences, new PreferencesRequestModel { UserId = userId, Interests = categories });
        }

        public async Task<ResultWithResponseModel<APIUser>> UpdatePhoto(string userId, Stream stream)
        {
            // Not a JSON post: userId travels in the query, and ReadBytes turns the stream into
            // the multipart body before the request is made.
            return ResultWithResponseModel<APIUser>.ReturnResult(await PostMultipart(Url(Urls.UpdatePhoto, new { userId }), ReadBytes(stream)));
        }

        public Task<ResultModel> Support(SupportInputModel model)
        {
            return PostResult(Urls.Support, model);
        }

        public Task<ResultWithResponseModel<TokenModel>> UpdateNotificationTokenAsync(AppType appType, string newToken, string oldToken, string appId, string userId)
        {
            // Old and new token go together in one body, along with the app type and ids.
            return PostResult<TokenModel>(Urls.AppToken, new BHTokenUpdateInputModel { Type = appType, NewToken = newToken, OldToken = oldToken, AppId = appId, UserId = userId });
        }

        public Task<ResultWithResponseModel<BusPointsViewModel>> PointsHistory(string userId)
        {
            // Each read in this region sends the user id as a query value; ClaimRewards below
            // sends it as a body field instead.
            return GetResult<BusPointsViewModel>(Urls.PointsHistory, new { userId });
        }

        public Task<ResultWithResponseModel<PointsModel>> Points(string userId)
        {
            return GetResult<PointsModel>(Urls.Points, new { userId });
        }

        public Task<ResultWithResponseModel<RewardsResponseModel>> Rewards(string userId)
        {
            return GetResult<RewardsResponseModel>(Urls.Rewards, new { userId });
        }

        public Task<ResultWithResponseModel<RewardsResponseModel>> MyRewards(string userId)
        {
            return GetResult<RewardsResponseModel>(Urls.MyRewards, new { userId });
        }

        public Task<ResultModel> ClaimRewards(string userId, int rewardId)
        {
            return PostResult(Urls.ClaimReward, new { UserId = userId, RewardId = rewardId });
        }

        #endregion

        #region Friends

        public Task<ResultWithResponseModel<FriendsResponseModel>> GetFriends(string userId, string searchTerm)
        {
            // A null searchTerm is dropped from the query; an empty one is sent blank.
            return GetResult<FriendsResponseModel>(Urls.Friends, new { userId, searchTerm });
        }

        public Task<ResultWithResponseModel<FriendEntity>> CreateFriend(string userId, string emailAddress, string firstName, string lastName)
        {
            return PostResult<FriendEntity>(Urls.FriendCreate, new { UserId = userId, EmailAddress = emailAddress, FirstName = firstName, LastName = lastName });
        }

        public Task<ResultModel> DeleteFriend(string userId, int friendId)
        {
            return PostResult(Urls.FriendDelete, new { UserId = userId, FriendId = friendId });
        }

        public Task<ResultModel> Gift(string userId, string ticketCode, int friendId)
        {
            return PostResult(Urls.TicketGift, new { UserId = userId, TicketCode = ticketCode, FriendId = friendId });
        }

        #endregion

        #region Notifications

        public Task<ResultWithResponseModel<NotificationsViewModel>> Notifications(string userId)
        {
            // Returns the result model as is; NotificationsAsync below reads a different route and
            // throws instead.
            return GetResult<NotificationsViewModel>(Urls.Notifications, new { userId });
        }

        public async Task<NotificationsResponseModel> NotificationsAsync(string userId)
        {
            // Unwrapped through ResultOrThrow, so a refused call surfaces as an exception with the
            // server's message.
            return ResultOrThrow(await GetResult<NotificationsResponseModel>(Urls.AppNotifications, new { userId }));
        }

        public async Task<NotificationSubscriptionResponseModel> NotificationSubscriptionsAsync(string userId, string searchTerm = "")
        {
            // The default "" is sent as an empty searchTerm value, not left out.
            return ResultOrThrow(await GetResult<NotificationSubscriptionResponseModel>(Urls.NotificationSubscriptions, new { userId, searchTerm }));
        }

        /// <summary>
        /// Like KioskPrinterStatus, returns no result model: the caller keeps its own copy of the
        /// subscriptions.
        /// </summary>
        public async Task NotificationSubscribeToGroupAsync(string userId, string groupName, AppNotificationActionEnum action)
        {
            // The response is discarded, and Action goes in the body as the serializer writes the
            // enum.
            await Post(Url(Urls.NotificationSubscribe), new { UserId = userId, GroupName = groupName, Action = action });
        }

        public async Task NotificationUnSubscribeToGroupAsync(string userId, string groupName, AppNotificationActionEnum action)
        {
            // Mirror of the subscribe call: the same body on the unsubscribe route.
            await Post(Url(Urls.NotificationUnSubscribe), new { UserId = userId, GroupName = groupName, Action = action });
        }

        public Task<ResultWithResponseModel<OperatorFeedViewModel>> OperatorNews(string userId)
        {
            return GetResult<OperatorFeedViewModel>(Urls.OperatorNews, new { userId });
        }

        #endregion

        #region Tickets

        public Task<ResultWithResponseModel<TicketsViewModel>> GetTickets(string regionName = "", string tags = "", bool bus = false, bool smart = false, bool mobile = true, TicketFareType? fareType = null)
        {
            // bus, smart and mobile are always sent, a bool never being null; fareType is only
            // sent when given, as its enum name.
            return GetResult<TicketsViewModel>(Urls.GetTickets, new { regionName, tags, bus, smart, mobile, fareType });
        }

        public Task<ResultWithResponseModel<TicketGroupsResponseModel>> GetGroups(string userId, string region)
        {
            return GetResult<TicketGroupsResponseModel>(Urls.GetGroups, new { userId, region });
        }

        public Task<ResultWithResponseModel<TicketsViewModel>> GetGroupTickets(int groupId, string userId, string regionName = "", string tags = "", bool bus = false, bool smart = false, bool mobile = true, TicketFareType? fareType = null)
        {
            // As GetTickets, with groupId and userId added to the query.
            return GetResult<TicketsViewModel>(Urls.GetGroupTickets, new { groupId, userId, regionName, tags, bus, smart, mobile, fareType });
        }

        public Task<ResultWithResponseModel<GroupResponseItem>> JoinGroup(string userId, int groupId, string code)
        {
            // Joining with a code and asking to join use separate routes; the request form sends
            // no code.
            return PostResult<GroupResponseItem>(Urls.JoinGroup, new { UserId = userId, GroupId = groupId, Code = code });
        }

        public Task<ResultWithResponseModel<GroupResponseItem>> JoinGroupRequest(string userId, int groupId)
        {
            return PostResult<GroupResponseItem>(Urls.JoinGroupRequest, new { UserId = userId, GroupId = groupId });
        }

        public Task<ResultWithResponseModel<MyTicketModel>> MyTickets(string userId)
        {
            return GetResult<MyTicketModel>(Urls.MyTickets, new { userId });
        }

        public Task<ResultWithResponseModel<MyTicketViewModel>> MyTicket(string userId, string ticketCode)
        {
            return GetResult<MyTicketViewModel>(Urls.MyTicket, new { userId, ticketCode });
        }

        /// <summary>
        /// location is "latitude,longitude", or null when none is known.
        /// </summary>
        public async Task<TicketItem> MyTicketV2(string userId, string uniqueCode, string location, int? tripId)
        {
            // A null location or tripId is left out of the query rather than sent empty; the
            // ticket itself is returned and a refused call throws.
            return ResultOrThrow(await GetResult<TicketItem>(Urls.MyTicketV2, new { userId, uniqueCode, location, tripId }));
        }

        public Task<ResultWithResponseModel<ActivateTicketResponseModel>> ActivateMyTicket(string userId, string uniqueCode, string location)
        {
            // Here location goes in the JSON body, not the query.
            return PostResult<ActivateTicketResponseModel>(Urls.ActivateMyTicket, new { UserId = userId, UniqueCode = uniqueCode, Location = location });
        }

        public Task<ResultModel> ResumeMyTicket(string userId, string uniqueCode)
        {
            return PostResult(Urls.ResumeMyTicket, new { UserId = userId, UniqueCode = uniqueCode });
        }

        public async Task<List<FareLocation>> GetFareLocations(string serviceId)
        {
            // Lists the fare stages of one service; a refused call throws with the server's
            // message.
            return ResultOrThrow(await GetResult<List<FareLocation>>(Urls.FareLocations, new { serviceId }));
        }

        public async Task<FarePrices> GetFarePrices(string serviceId, string originId, string destinationId)
        {
            // Stage ids are those returned by GetFareLocations for the same service.
            return ResultOrThrow(await GetResult<FarePrices>(Urls.Fares, new { serviceId, originId, destinationId }));
        }

        #endregion

        #region Cart

        public Task<ResultWithResponseModel<CartResponseModel>> Cart(string userId)
        {
            // The user id is part of the path: escaped and appended straight after Urls.Cart with
            // no '/' added, so any separator has to be in that route itself. A null id becomes an
            // empty segment.
            return GetResult<CartResponseModel>(Urls.Cart + Uri.EscapeDataString(userId ?? ""));
        }

        public Task<ResultWithResponseModel<CartResponseModel>> AddToCart(string userId, int ticketId)
        {
            // Every cart call returns a CartResponseModel, the same shape as Cart, so one handler
            // can read the reply of any of them.
            return PostResult<CartResponseModel>(Urls.AddToCart, new Models.Api.Request.Cart { UserId = userId, TicketId = ticketId });
        }

        public Task<ResultWithResponseModel<CartResponseModel>> AddMultipleToCart(CartMultiple cart)
        {
            // CartMultiple is posted unchanged as the body; ReplaceCart below sends the same model
            // to its own route.
            return PostResult<CartResponseModel>(Urls.AddMultipleToCart, cart);
        }

        public Task<ResultWithResponseModel<CartResponseModel>> ReplaceCart(CartMultiple cart)
        {
            return PostResult<CartResponseModel>(Urls.ReplaceCart, cart);
        }

        public Task<ResultWithResponseModel<CartResponseModel>> UpdateToCart(string userId, int ticketId, int newValue)
        {
            return PostResult<CartResponseModel>(Urls.UpdateCart, new CartUpdate { UserId = userId, TicketId = ticketId, NewValue = newValue });
        }

        public Task<ResultWithResponseModel<CartResponseModel>> RemoveFromCart(string userId, int ticketId, bool removeAll = false)
        {
            return PostResult<CartResponseModel>(Urls.RemoveFromCart, new CartRemove { UserId = userId, TicketId = ticketId, RemoveAll = removeAll });
        }

        public Task<ResultWithResponseModel<CartResponseModel>> EmptyCart(string userId)
        {
            // CartEmpty carries only the user id, which is why RemovePromoCode reuses it.
            return PostResult<CartResponseModel>(Urls.EmptyCart, new CartEmpty { UserId = userId });
        }

        public Task<ResultWithResponseModel<CartResponseModel>> ApplyPromoCode(string userId, string promoCode)
        {
            // An anonymous body here, since the promo code needs a field CartEmpty lacks.
            return PostResult<CartResponseModel>(Urls.ApplyPromoCode, new { UserId = userId, PromoCode = promoCode });
        }

        public Task<ResultWithResponseModel<CartResponseModel>> RemovePromoCode(string userId)
        {
            return PostResult<CartResponseModel>(Urls.RemovePromoCode, new CartEmpty { UserId = userId });
        }

        #endregion

        #region Payment

        public Task<ResultWithResponseModel<PaymentUserDetails>> Cards(string username, string password)
        {
            // Same CheckoutCard body as the hosted-page Pay, on the card-listing route.
            return PostResult<PaymentUserDetails>(Urls.Cards, new CheckoutCard { UserName = username, Password = password });
        }

        /// <summary>
        /// Starts a payment on the hosted payment page; PayProcess then reads the outcome.
        /// </summary>
        public Task<ResultWithResponseModel<PaymentApiModel>> Pay(string username, string password)
        {
            // Every Pay overload and PayWithToken post to Urls.Payment; they differ only in the
            // body and in how the reply is read: here as a PaymentApiModel, elsewhere as an order
            // id.
            return PostResult<PaymentApiModel>(Urls.Payment, new CheckoutCard { UserName = username, Password = password });
        }

        /// <summary>
        /// Pays with a stored card; the result is the order id.
        /// </summary>
        public Task<ResultWithResponseModel<int>> Pay(string username, string password, string cardId)
        {
            return PostResult<int>(Urls.Payment, new CheckoutCard { UserName = username, Password = password, CardId = cardId });
        }

        /// <summary>
        /// Pays with a new card; the result is the order id.
        /// </summary>
        public Task<ResultWithResponseModel<int>> Pay(string username, string password, string name, string cardNumber, string expiryMonth, string expiryYear, string cvc, string addressLine1, string addressLine2, string city, string country, string postcode)
        {
            // The card is nested under Card in an anonymous body instead of using CheckoutCard.
            return PostResult<int>(Urls.Payment, new
            {
                UserName = username,
                Password = password,
                Card = new PaymentCard
                {
                    Name = name,
                    CardNumber = cardNumber,
                    ExpiryMonth = expiryMonth,
                    ExpiryYear = expiryYear,
                    Cvc = cvc,
                    AddressLine1 = addressLine1,
                    AddressLine2 = addressLine2,
                    City = city,
                    Country = country,
                    Postcode = postcode
                }
            });
        }

        public Task<ResultWithResponseModel<int>> PayWithToken(string username, string password, string tokenId)
        {
            // The card token goes in the StripeToken field of the same CheckoutCard body.
            return PostResult<int>(Urls.Payment, new CheckoutCard { UserName = username, Password = password, StripeToken = tokenId });
        }

        public Task<ResultWithResponseModel<PaymentOrderModel>> PayConfirm(string userId, int orderId)
        {
            // orderId is appended to Urls.PaymentConfirm as text, and userId goes in the query.
            return GetResult<PaymentOrderModel>(Urls.PaymentConfirm + orderId, new { userId });
        }

        public Task<ResultWithResponseModel<PaymentOrderModel>> PayProcess(string token)
        {
            // The token is escaped into the path after Urls.PaymentProcess; null becomes empty.
            return GetResult<PaymentOrderModel>(Urls.PaymentProcess + Uri.EscapeDataString(token ?? ""));
        }

        /// <summary>
        /// Checks out a basket whose total is zero; the result is the order id.
        /// </summary>
        public Task<ResultWithResponseModel<int>> PayFree(string userId, string paymentReference)
        {
            // Reuses the KioskPayment body but sends it with the app's Post, not PostKiosk.
            return PostResult<int>(Urls.PaymentFree, new KioskPayment { UserId = userId, PaymentReference = paymentReference });
        }

        public Task<ResultWithResponseModel<PaymentApiModel>> ManagePaymentMethods(string username, string password)
        {
            // Same body as the hosted-page Pay, on its own route, read as a PaymentApiModel.
            return PostResult<PaymentApiModel>(Urls.ManagePaymentMethods, new CheckoutCard { UserName = username, Password = password });
        }

        #endregion

        #region Bus stops

        /// <summary>
        /// upcomingDeparturesToday travels in the query, as the input model has no field for it.
        /// </summary>
        public async Task<ResultWithResponseModel<DisplayDeparturesForBusStopViewModel>> BusStopsDepartures(string atcocode, bool includeOperator = false, DateTime? departureTime = null, bool upcomingDeparturesToday = true)
        {
            // The company key rides in Guid; DepartureDate stays null when no time is given.
            var model = new DeparturesInputModel { AtcoCode = atcocode, DepartureDate = departureTime, IncludeOperators = includeOperator, Guid = key };
            // Called with only a stop code this overload is chosen, because the other needs a
            // departure date; its flag then goes as upcomingDeparturesToday=True in the query
            // while the model is the body.
            return ResultWithResponseModel<DisplayDeparturesForBusStopViewModel>.ReturnResult(await Post(Url(Urls.BusStopDepartures, new { upcomingDeparturesToday }), model));
        }

        public Task<ResultWithResponseModel<DisplayDeparturesForBusStopViewModel>> BusStopsDepartures(string atcocode, DateTime? departureDate, bool includeOperator = false, string lineName = "")
        {
            // Sends no upcomingDeparturesToday and adds LineName; a call with a stop code and a
            // DateTime? lands here, since a DateTime? cannot bind to the other overload's bool.
            return PostResult<DisplayDeparturesForBusStopViewModel>(Urls.BusStopDepartures, new DeparturesInputModel { AtcoCode = atcocode, DepartureDate = departureDate, IncludeOperators = includeOperator, LineName = lineName, Guid = key });
        }

        public Task<ResultWithResponseModel<DisplayDeparturesForBusStopViewModel>> LiveBusStopsDepartures(string atcocode)
        {
            // A GET with the stop code in the query and no company key.
            return GetResult<DisplayDeparturesForBusStopViewModel>(Urls.LiveBusStopDepartures, new { atcocode });
        }

        public Task<ResultWithResponseModel<DisplayDeparturesForBusStopViewModel>> BusStopsServices(string atcocode)
        {
            return GetResult<DisplayDeparturesForBusStopViewModel>(Urls.BusStopShowServices, new { atcocode });
        }

        public Task<ResultWithResponseModel<PlacesResults>> BusStopsSuggestions(string searchTerm)
        {
            return GetResult<PlacesResults>(Urls.BusStopSuggestions, new { searchTerm });
        }

        public Task<ResultWithResponseModel<List<BusStop>>> BusStopsAll(string service)
        {
            return GetResult<List<BusStop>>(Urls.BusStopAll, new { service });
        }

        public Task<ResultWithResponseModel<CheckinReturnModel>> BusStopsCheckin(string atcocode, string message, string userId, string latitude, string longitude)
        {
            // Latitude and longitude are strings, sent in the body exactly as passed.
            return PostResult<CheckinReturnModel>(Urls.BusStopCheckin, new { AtcoCode = atcocode, Message = message, UserId = userId, Latitude = latitude, Longitude = longitude });
        }

        public Task<ResultWithResponseModel<LocalBusStops>> BusStopsLocal(string address, string latitude, string longitude, bool includeService, bool includeAllOperators, string operatorCode, int take)
        {
            // The two coordinate strings are wrapped together into one LatitudeLongitude.
            return PostResult<LocalBusStops>(Urls.BusStopLocal, new LocalBusStopsInputModel
            {
                Address = address,
                Location = new LatitudeLongitude(latitude, longitude),
                IncludeService = includeService,
                IncludeAllOperators = includeAllOperators,
                OperatorCode = operatorCode,
                Take = take
            });
        }

        public Task<ResultWithResponseModel<NationalRailModel>> NationRailDepartures(string stationCode)
        {
            // The station code is escaped into the path after Urls.RailUrl; null becomes empty.
            return GetResult<NationalRailModel>(Urls.RailUrl + Uri.EscapeDataString(stationCode ?? ""));
        }

        #endregion

        #region Journey planner

        public Task<ResultWithResponseModel<PlacesResults>> TownSuggestions(string searchTerm, string region)
        {
            // Both go in the query; a null region is dropped.
            return GetResult<PlacesResults>(Urls.TownSuggestions, new { searchTerm, region });
        }

        public Task<ResultWithResponseModel<PlacesResults>> TownSuggestions(string searchTerm)
        {
            // Sends region as an empty value rather than leaving it out.
            return TownSuggestions(searchTerm, "");
        }

        public Task<ResultWithResponseModel<JourneyResultModel>> JourneyPlan(string from, string to, DateTime date, int hour, int minute)
        {
            // Only the day of date is kept: hour and minute are added to its midnight, so hour 14
            // and minute 5 give 14:05 that day, and hour 25 rolls into the next day.
            return PostResult<JourneyResultModel>(Urls.Plan, new BasicJourneyInputModel
            {
                Origin = from,
                Destination = to,
                DepartureDate = date.Date.AddHours(hour).AddMinutes(minute),
                Guid = key
            });
        }

        public Task<ResultWithResponseModel<List<BusService>>> BusServices(string companyNOC, string searchTerm = "", string operators = "")
        {
            // companyNOC is sent under exactly that name; the empty defaults are still sent.
            return GetResult<List<BusService>>(Urls.BusServices, new { companyNOC, searchTerm, operators });
        }

        #endregion

        #region Buses

        public Task<ResultWithResponseModel<List<LiveBusInfoModel>>> LiveBuses(string latitude, string longitude, string service = "", string distanceUnit = "km")
        {
            // service defaults to empty and distanceUnit to "km"; both are always sent.
            return GetResult<List<LiveBusInfoModel>>(Urls.LiveBuses, new { latitude, longitude, service, distanceUnit });
        }

        /// <summary>
        /// Live buses of a service anywhere, with no location.
        /// </summary>
        public Task<ResultWithResponseModel<List<LiveBusInfoModel>>> LiveBusesV2(string service, string distanceUnit = "km")
        {
            // Sends an empty ticketer code and region, with includeAllOperators False.
            return LiveBusesRealTime(service, "", distanceUnit, "", false);
        }

        public Task<ResultWithResponseModel<List<LiveBusInfoModel>>> LiveBusesRealTime(string service, string ticketerCode, string distanceUnit, string region, bool includeAllOperators)
        {
            return GetResult<List<LiveBusInfoModel>>(Urls.LiveBusesRealTime, new { service, ticketerCode, distanceUnit, region, includeAllOperators });
        }

        public Task<ResultWithResponseModel<List<BusService>>> LiveBusServicesForRegion(string noc, string region = "", string searchTerm = "")
        {
            return GetResult<List<BusService>>(Urls.LiveBusesList, new { noc, region, searchTerm });
        }

        public Task<ResultWithResponseModel<List<BusService>>> LiveBusServices(string noc, string searchTerm = "")
        {
            // The same list call with region sent empty.
            return LiveBusServicesForRegion(noc, "", searchTerm);
        }

        public Task<ResultWithResponseModel<List<BusService>>> OptionalLiveBusServicesForRegion(string noc, string region, string searchTerm = "", string operators = "")
        {
            // operators defaults to empty and is still sent.
            return GetResult<List<BusService>>(Urls.OptionalLiveBusesList, new { noc, region, searchTerm, operators });
        }

        public Task<ResultWithResponseModel<ServiceWidgetViewModel>> BusesOperatorServiceRouteOptional(string service, string region, bool outbound = true, string ticketerCode = "")
        {
            return GetResult<ServiceWidgetViewModel>(Urls.BusesOperatorServiceRouteOptional, new { service, region, outbound, ticketerCode });
        }

        public Task<ResultWithResponseModel<ServiceWidgetViewModel>> BusesOperatorServiceRoute(string service, bool outbound = true)
        {
            // Sends an empty region and ticketer code; outbound is True unless given.
            return BusesOperatorServiceRouteOptional(service, "", outbound, "");
        }

        public Task<ResultWithResponseModel<BusRouteInfoModel>> RouteInfoByVehicleRef(string vehicleRef)
        {
            return GetResult<BusRouteInfoModel>(Urls.RouteInfoByVehicleRef, new { vehicleRef });
        }

        public Task<ResultWithResponseModel<RssListModelModel>> ServiceUpdates(string region)
        {
            return GetResult<RssListModelModel>(Urls.ServiceUpdates, new { region });
        }

        #endregion

        #region Special offers

        public Task<ResultWithResponseModel<SpecialOffer>> GetSpecialOffer(int id)
        {
            // id travels as a query value, not in the path.
            return GetResult<SpecialOffer>(Urls.SpecialOffer, new { id });
        }

        public Task<ResultWithResponseModel<List<SpecialOffer>>> GetSpecialOffers(int page, int take)
        {
            // The address is the two route parts joined as given, then page and take in the query.
            return GetResult<List<SpecialOffer>>(Urls.SpecialOffers + Urls.SpecialOffersFiltered, new { page, take });
        }

        public Task<ResultWithResponseModel<List<SpecialOffer>>> GetSpecialOffersNearby(string latitude, string longitude)
        {
            return GetResult<List<SpecialOffer>>(Urls.SpecialOffers + Urls.SpecialOffersNearby, new { latitude, longitude });
        }

        #endregion

        #region Parking and feeds

        public Task<ResultWithResponseModel<List<ParkAndRideLocationModel>>> ParkingNearby(string postcode, string latitude, string longitude, decimal distance = 2, int take = 20, bool miles = false)
        {
            // Defaults send distance as "2", take as "20" and miles as "False"; a null postcode or
            // coordinate is dropped.
            return GetResult<List<ParkAndRideLocationModel>>(Urls.ParkingNearby, new { postcode, latitude, longitude, distance, take, miles });
        }

        public Task<ResultWithResponseModel<List<ParkAndRideLocationModel>>> ParkingSearch(string searchTerm, string latitude, string longitude, decimal distance = 2, int take = 20, bool miles = false)
        {
            // Same defaults and query as ParkingNearby, with searchTerm in place of postcode.
            return GetResult<List<ParkAndRideLocationModel>>(Urls.ParkingSearch, new { searchTerm, latitude, longitude, distance, take, miles });
        }

        /// <summary>
        /// Reads an RSS feed at url (not a portal route): each route's items become sites.
        /// </summary>
        public async Task<ResultWithResponseModel<List<ParkAndRideLocationModel>>> Parking(string url)
        {
            // GetXml takes the address as given: neither Url nor the base address is involved.
            var response = await GetXml(url);
            // A refused response goes back through ReturnResult like the portal calls; the body is
            // only parsed on success.
            if (!response.IsSuccessStatusCode)
                return ResultWithResponseModel<List<ParkAndRideLocationModel>>.ReturnResult(response);

            // The whole feed is deserialized into the rss classes; a malformed document makes
            // XmlSerializer throw InvalidOperationException rather than yield a failed result.
            var feed = (ParkAndRideRss.rss)new XmlSerializer(typeof(ParkAndRideRss.rss)).Deserialize(await response.Content.ReadAsStreamAsync());
            // Success and ResponseCode are set by hand, as ReturnResult is skipped on this path.
            // Sites are flattened route by route in feed order, each copying its own fields and
            // taking RouteName and RouteNumber from the route it sits under.
            return new ResultWithResponseModel<List<ParkAndRideLocationModel>>
            {
                Success = true,
                ResponseCode = response.StatusCode,
                Result = feed.channel.route.SelectMany(r => r.item.Select(i => new ParkAndRideLocationModel
                {
                    Id = i.id,
                    RouteName = r.title,
                    RouteNumber = r.routeNumber,
                    Title = i.title,
                    OpeningTimes = i.openingTimes,
                    Cost = i.cost,
                    Address1 = i.address1,
                    Address2 = i.address2,
                    Postcode = i.postcode,
                    Latitude = i.latitude,
                    Longitude = i.longitude,
                    MoreInformation = i.moreInformation
                })).ToList()
            };
        }

        /// <summary>
        /// Reads an RSS feed of routes at url (not a portal route).
        /// </summary>
        public async Task<ResultWithResponseModel<Models.Api.Response.Routes.rss>> Routes(string url)
        {
            // Same read path as Parking, but the deserialized feed is returned whole.
            var response = await GetXml(url);
            if (!response.IsSuccessStatusCode)
                return ResultWithResponseModel<Models.Api.Response.Routes.rss>.ReturnResult(response);

            return new ResultWithResponseModel<Models.Api.Response.Routes.rss>
            {
                Success = true,
                ResponseCode = response.StatusCode,
                Result = (Models.Api.Response.Routes.rss)new XmlSerializer(typeof(Models.Api.Response.Routes.rss)).Deserialize(await response.Content.ReadAsStreamAsync())
            };
        }

        /// <summary>
        /// The code names no route for this and nothing calls it.
        /// </summary>
        public Task<byte[]> ImageBytes()
        {
            throw new NotSupportedException("The portal API has no image route.");
        }

        #endregion

        #region Kiosk

        public async Task<ResultWithResponseModel<string>> CreateKioskAccount(string computerName)
        {
            // Kiosk calls post with PostKiosk instead of Post; the reply to registration is read
            // as a string.
            return ResultWithResponseModel<string>.ReturnResult(await PostKiosk(Url(Urls.KioskRegister), new KioskRegistration { Name = computerName }));
        }

        public async Task<ResultModel> KioskOperational(string computerName, string userId)
        {
            // Each kiosk report pairs the computer name with a user id.
            return ResultModel.ReturnResult(await PostKiosk(Url(Urls.KioskOperational), new Models.Api.Request.KioskOperational { Name = computerName, UserId = userId }));
        }

        public async Task<ResultModel> KioskRestart(string computerName, string userId)
        {
            // RestartDate here, and ErrorDate in the error reports below, is DateTime.Now: the
            // device's local time when the call is made.
            return ResultModel.ReturnResult(await PostKiosk(Url(Urls.KioskRestart), new Models.Api.Request.KioskRestart { Name = computerName, UserId = userId, RestartDate = DateTime.Now }));
        }

        public async Task<ResultModel> KioskLoadingError(string computerName, string userId)
        {
            return ResultModel.ReturnResult(await PostKiosk(Url(Urls.KioskLoadingError), new Models.Api.Request.KioskLoadingError { Name = computerName, UserId = userId, ErrorDate = DateTime.Now }));
        }

        public async Task<ResultModel> KioskPrinterQueueError(string computerName, string userId, string notes)
        {
            // notes are passed through unchanged with the error.
            return ResultModel.ReturnResult(await PostKiosk(Url(Urls.KioskPrinterQueueError), new Models.Api.Request.KioskPrinterQueueError { Name = computerName, UserId = userId, ErrorDate = DateTime.Now, Notes = notes }));
        }

        public async Task<ResultModel> KioskPaymentScreenError(string computerName, string userId)
        {
            return ResultModel.ReturnResult(await PostKiosk(Url(Urls.KioskPaymentScreenError), new Models.Api.Request.KioskPaymentScreenError { Name = computerName, UserId = userId, ErrorDate = DateTime.Now }));
        }

        public async Task<ResultModel> KioskPaymentScreenErrorAuthorised(string computerName, string userId, string transactionRef)
        {
            // Adds transactionRef to the same kind of error report.
            return ResultModel.ReturnResult(await PostKiosk(Url(Urls.KioskPaymentScreenErrorAuthorised), new Models.Api.Request.KioskPaymentScreenErrorAuthorised { Name = computerName, UserId = userId, ErrorDate = DateTime.Now, TransactionRef = transactionRef }));
        }

        public async Task KioskPrinterStatus(string kioskId, string status)
        {
            // Identified by kiosk id, not computer name; the response is discarded.
            await PostKiosk(Url(Urls.KioskPrinterStatus), new Models.Api.Request.KioskPrinterStatus { KioskId = kioskId, PrinterStatus = status });
        }

        public async Task<ResultWithResponseModel<List<MyTicketViewModel>>> PayForKiosk(string userId, string paymentRef)
        {
            // Same KioskPayment body as PayFree, but sent with PostKiosk and read as a list of
            // tickets.
            return ResultWithResponseModel<List<MyTicketViewModel>>.ReturnResult(await PostKiosk(Url(Urls.PaymentKiosk), new KioskPayment { UserId = userId, PaymentReference = paymentRef }));
        }

        #endregion
    }
}
