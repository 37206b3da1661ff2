/*
 * Declares the asynchronous service contract for bus stops, bus services, departures and live
 * vehicles, parking, tickets, cart and payment, account and preferences, support and kiosk status
 * reports. Most calls return a ResultWithResponseModel that wraps a typed payload, while commands
 * such as password changes and kiosk reports return a bare ResultModel. ImageBytes returns raw
 * bytes and KioskPrinterStatus returns a plain Task, so neither gives callers a result model to
 * check. Most account calls identify the user by a userId string, but Cards, Pay, PayWithToken and
 * UpdateDetails take a username and password instead.
 */
using Dralenix.App.Services.Models.Api;
using Dralenix.App.Services.Models.Api.Request;
using Dralenix.App.Services.Models.Api.Response;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dralenix.App.Services
{
    public interface IDraleNixService
    {
        /// <summary>
        /// Takes a whole CartMultiple in one call, unlike AddToCart, which adds one ticketId for
        /// one userId; ReplaceCart takes the same type.
        /// </summary>
        Task<ResultWithResponseModel<CartResponseModel>> AddMultipleToCart(CartMultiple cart);
        Task<ResultWithResponseModel<CartResponseModel>> AddToCart(string userId, int ticketId);
        /// <summary>
        /// outbound defaults to true and ticketerCode to an empty string, so a call with only
        /// service and region passes outbound as true.
        /// </summary>
        Task<ResultWithResponseModel<ServiceWidgetViewModel>> BusesOperatorServiceRouteOptional(string service, string region, bool outbound = true, string ticketerCode = "");
        /// <summary>
        /// searchTerm and operators default to empty strings, so only companyNOC must be given.
        /// </summary>
        Task<ResultWithResponseModel<List<BusService>>> BusServices(string companyNOC, string searchTerm = "", string operators = "");
        Task<ResultWithResponseModel<List<BusStop>>> BusStopsAll(string service);
        Task<ResultWithResponseModel<CheckinReturnModel>> BusStopsCheckin(string atcocode, string message, string userId, string latitude, string longitude);
        /// <summary>
        /// BusStopsDepartures(code) binds to this overload, because the other one has no default
        /// for departureDate; departureTime defaults to null and upcomingDeparturesToday to true.
        /// </summary>
        Task<ResultWithResponseModel<DisplayDeparturesForBusStopViewModel>> BusStopsDepartures(string atcocode, bool includeOperator = false, DateTime? departureTime = null, bool upcomingDeparturesToday = true);
        /// <summary>
        /// Chosen when the second argument is a DateTime? or a bare null, which cannot convert to
        /// bool: BusStopsDepartures(code, null) lands here with includeOperator false and lineName
        /// empty.
        /// </summary>
        Task<ResultWithResponseModel<DisplayDeparturesForBusStopViewModel>> BusStopsDepartures(string atcocode, DateTime? departureDate, bool includeOperator = false, string lineName = "");
        /// <summary>
        /// No defaults: the address, the string coordinates, both flags, operatorCode and take must
        /// all be passed.
        /// </summary>
        Task<ResultWithResponseModel<LocalBusStops>> BusStopsLocal(string address, string latitude, string longitude, bool includeService, bool includeAllOperators, string operatorCode, int take);
        Task<ResultWithResponseModel<DisplayDeparturesForBusStopViewModel>> BusStopsServices(string atcocode);
        Task<ResultWithResponseModel<PlacesResults>> BusStopsSuggestions(string searchTerm);
        Task<ResultWithResponseModel<PaymentUserDetails>> Cards(string username, string password);
        Task<ResultWithResponseModel<CartResponseModel>> Cart(string userId);
        Task<ResultModel> ChangePassword(string id, string oldPassword, string newPassword, string confirmPassword);
        Task<ResultWithResponseModel<string>> CreateKioskAccount(string computerName);
        Task<ResultWithResponseModel<CartResponseModel>> EmptyCart(string userId);
        Task<ResultModel> ForgotPassword(string username);
        Task<ResultModel> ForgotPasswordApp(string username);
        /// <summary>
        /// Every filter is optional: the text filters default to empty, bus and smart to false,
        /// mobile to true and fareType to null, so a call with no arguments passes mobile true and
        /// no fare type.
        /// </summary>
        Task<ResultWithResponseModel<TicketsViewModel>> GetTickets(string regionName = "", string tags = "", bool bus = false, bool smart = false, bool mobile = true, TicketFareType? fareType = null);
        Task<ResultWithResponseModel<List<PreferencesModel>>> GetUserPreference(string userId);
        Task<byte[]> ImageBytes();
        /// <summary>
        /// The kiosk reports through KioskRestart take computerName and userId, plus notes or a
        /// transactionRef where the signature has them, except KioskPrinterStatus, which takes
        /// kioskId and status.
        /// </summary>
        Task<ResultModel> KioskLoadingError(string computerName, string userId);
        Task<ResultModel> KioskOperational(string computerName, string userId);
        Task<ResultModel> KioskPaymentScreenError(string computerName, string userId);
        Task<ResultModel> KioskPaymentScreenErrorAuthorised(string computerName, string userId, string transactionRef);
        Task<ResultModel> KioskPrinterQueueError(string computerName, string userId, string notes);
        Task KioskPrinterStatus(string kioskId, string status);
        Task<ResultModel> KioskRestart(string computerName, string userId);
        /// <summary>
        /// service defaults to empty and distanceUnit to km; coordinates are passed as strings, not
        /// numbers.
        /// </summary>
        Task<ResultWithResponseModel<List<LiveBusInfoModel>>> LiveBuses(string latitude, string longitude, string service = "", string distanceUnit = "km");
        /// <summary>
        /// Here region and searchTerm are optional; OptionalLiveBusServicesForRegion requires
        /// region and adds an operators filter.
        /// </summary>
        Task<ResultWithResponseModel<List<BusService>>> LiveBusServicesForRegion(string noc, string region = "", string searchTerm = "");
        Task<ResultWithResponseModel<DisplayDeparturesForBusStopViewModel>> LiveBusStopsDepartures(string atcocode);
        Task<ResultWithResponseModel<APIUser>> Login(string username, string password);
        Task<ResultWithResponseModel<MyTicketModel>> MyTickets(string userId);
        Task<ResultWithResponseModel<NotificationsViewModel>> Notifications(string userId);
        Task<ResultWithResponseModel<OperatorFeedViewModel>> OperatorNews(string userId);
        Task<ResultWithResponseModel<List<BusService>>> OptionalLiveBusServicesForRegion(string noc, string region, string searchTerm = "", string operators = "");
        Task<ResultWithResponseModel<List<ParkAndRideLocationModel>>> Parking(string url);
        /// <summary>
        /// distance defaults to 2, take to 20 and miles to false; ParkingSearch shares these
        /// defaults but takes a searchTerm in place of a postcode.
        /// </summary>
        Task<ResultWithResponseModel<List<ParkAndRideLocationModel>>> ParkingNearby(string postcode, string latitude, string longitude, decimal distance = 2, int take = 20, bool miles = false);
        Task<ResultWithResponseModel<List<ParkAndRideLocationModel>>> ParkingSearch(string searchTerm, string latitude, string longitude, decimal distance = 2, int take = 20, bool miles = false);
        Task<ResultWithResponseModel<PaymentApiModel>> Pay(string username, string password);
        Task<ResultWithResponseModel<PaymentOrderModel>> PayConfirm(string userId, int orderId);
        Task<ResultWithResponseModel<List<MyTicketViewModel>>> PayForKiosk(string userId, string paymentRef);
        /// <summary>
        /// Unlike Pay, which returns a PaymentApiModel, this adds a tokenId and returns only an int
        /// payload.
        /// </summary>
        Task<ResultWithResponseModel<int>> PayWithToken(string username, string password, string tokenId);
        Task<ResultWithResponseModel<BusPointsViewModel>> PointsHistory(string userId);
        /// <summary>
        /// dateOfBirth is nullable but has no default, so callers must still pass it, even as null.
        /// </summary>
        Task<ResultWithResponseModel<AppRegistration>> Register(string firstName, string lastName, string phoneNumber, string emailAddress, string password, string town, string postCode, bool terms, DateTime? dateOfBirth);
        /// <summary>
        /// removeAll defaults to false; UpdateToCart passes a newValue int for the ticket instead.
        /// </summary>
        Task<ResultWithResponseModel<CartResponseModel>> RemoveFromCart(string userId, int ticketId, bool removeAll = false);
        Task<ResultWithResponseModel<CartResponseModel>> ReplaceCart(CartMultiple cart);
        Task<ResultWithResponseModel<BusRouteInfoModel>> RouteInfoByVehicleRef(string vehicleRef);
        /// <summary>
        /// The payload is the rss class in Models.Api.Response.Routes, named here in full.
        /// </summary>
        Task<ResultWithResponseModel<Models.Api.Response.Routes.rss>> Routes(string url);
        Task<ResultWithResponseModel<RssListModelModel>> ServiceUpdates(string region);
        Task<ResultModel> Support(SupportInputModel model);
        Task<ResultWithResponseModel<PlacesResults>> TownSuggestions(string searchTerm, string region);
        Task<ResultModel> UpdateDetails(string username, string password, string firstName, string lastName, string telephone, DateTime? dateofBirth, string region);
        Task<ResultWithResponseModel<APIUser>> UpdatePhoto(string userId, System.IO.Stream stream);
        Task<ResultModel> UpdatePreferences(string userId, int[] categories);
        Task<ResultWithResponseModel<CartResponseModel>> UpdateToCart(string userId, int ticketId, int newValue);
    }
}
