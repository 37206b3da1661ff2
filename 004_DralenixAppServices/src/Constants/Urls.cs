/*
 * Relative endpoint paths for the backend API, grouped by area; none carries a scheme or host, so
 * each must be joined to a base address before a request is sent. Almost all are const strings,
 * which the compiler copies into every caller at build time, so a changed value only takes effect
 * in assemblies rebuilt against this one. RailUrl is the exception: it is a static field read at
 * run time. Some paths are complete routes, while others end in a slash or a query parameter, or
 * hold a single segment, and need more text appended.
 */
namespace Dralenix.App.Services.Constants
{
    public static class Urls
    {
        // v1 user endpoints
        public const string Login = "/api/settings/loginapp";
        /// <summary>
        /// Registration, password, preference and photo routes all sit under /api/settings, as do
        /// the kiosk and driver routes further down.
        /// </summary>
        public const string Register = "/api/settings/AppRegistration";
        public const string ChangePassword = "/api/settings/ChangePasswordApp";
        public const string ForgotPasswordApp = "/api/settings/ForgotPasswordApp";
        public const string ForgotPassword = "/api/settings/ForgotPassword";
        public const string UpdateDetails = "/api/settings/UpdateDetails";
        public const string GetPreferences = "/api/settings/GetPreferences";
        public const string UpdatePreferences = "/api/settings/UpdatePreferences";
        public const string UpdatePhoto = "/api/settings/UpdatePhoto";
		public const string PointsHistory = "/api/buspoints/history";
		/// <summary>
		/// Notifications ends in a v2 segment under /api/Notifications, while AppNotifications
		/// further down uses the /api/v2/notifications prefix instead.
		/// </summary>
		public const string Notifications = "/api/Notifications/v2";
		public const string Vehicles = "/api/onboard/companyvehicles";
        public const string KioskRegister = "/api/settings/KioskRegistration";
        public const string Support = "/api/app/support";
        public const string KioskOperational = "/api/settings/KioskOperational";
        public const string KioskRestart = "/api/settings/KioskRestart";
        public const string KioskLoadingError = "/api/settings/KioskLoadingError";
        public const string KioskPrinterQueueError = "/api/settings/KioskPrinterQueueError";
        public const string KioskPaymentScreenError = "/api/settings/KioskPaymentScreenError";
        public const string KioskPaymentScreenErrorAuthorised = "/api/settings/KioskPaymentScreenErrorAuthorised";
        public const string KioskPrinterStatus = "/api/settings/KioskPrinterStatus";
        /// <summary>
        /// LoginDriver and LogoutDriver use two extra segments after /api/settings instead of the
        /// single action name the other settings routes use.
        /// </summary>
        public const string LoginDriver = "/api/settings/Login/Driver";
        public const string LogoutDriver = "/api/settings/Logout/Driver";
        public const string DriverMessages = "/api/driver/messages";

        //v1 tickets endpoints
        public const string RegionPin = "/pin";
        /// <summary>
        /// RegionPin, FareLocations and Fares lack the /api prefix the other routes carry, so
        /// joining them to the same base gives a path outside /api.
        /// </summary>
        public const string FareLocations = "/Fares/Search";
        public const string Fares = "/Fares";
        public const string GetGroups = "/api/tickets/groups";
        public const string GetGroupTickets = "/api/tickets/group";
        public const string GetTickets = "/api/tickets/gettickets";
        public const string MyTickets = "/api/tickets/mytickets";
        public const string TicketGift = "/api/tickets/gift";

        public const string Friends = "/api/friend";
        /// <summary>
        /// These three start without a leading slash: under standard URI resolution a relative path
        /// without a slash resolves against the directory of the base path, while one with a
        /// leading slash replaces the whole base path.
        /// </summary>
        public const string ActivateMyTicket = "api/v2/tickets/myticket/activate";

        public const string ResumeMyTicket = "api/v2/tickets/myticket/resume";
        /// <summary>
        /// MyTicketV2 is the /api/v2 form of MyTicket further down, which keeps the /api/tickets
        /// prefix.
        /// </summary>
        public const string MyTicketV2 = "api/v2/tickets/myticket";

        //v1 cart endpoints
        public const string UpdateCart = "/api/cart/Update";
        public const string AddToCart = "/api/cart/Add";
        public const string AddMultipleToCart = "/api/cart/addmultiple";
        public const string ReplaceCart = "/api/cart/replace";
        public const string RemoveFromCart = "/api/cart/Remove";
        public const string EmptyCart = "/api/cart/empty";
        /// <summary>
        /// Cart and Payment end in a slash, so text appended directly forms the next segment, e.g.
        /// Cart plus "5" gives "/api/cart/5".
        /// </summary>
        public const string Cart = "/api/cart/";
        public const string Payment = "/api/payment/";
        public const string ManagePaymentMethods = "/api/v2/payment/managementToken";
        public const string PaymentFree = "/api/payment/free";
        /// <summary>
        /// Any use raises a compiler warning naming Payment process; the value itself is unchanged
        /// and still works.
        /// </summary>
        [System.Obsolete("Use Payment process")]
        public const string PaymentConfirm = "/api/payment/confirm/";
        /// <summary>
        /// Also ends in a slash for an appended segment, and sits under /api/v2 like
        /// ManagePaymentMethods, unlike the other payment routes.
        /// </summary>
        public const string PaymentProcess = "/api/v2/payment/process/";
        public const string Cards = "/api/payment/cards";
        public const string PaymentKiosk = "/api/payment/kiosk";

        //v1 points endpoints
        public const string Points = "/api/settings/points";
        public const string Rewards = "/api/rewards";
        public const string App = "/api/app";

        //v1 activityfeed
        public const string ActivityFeed = "/api/feed/";
        /// <summary>
        /// ActivityFeed above ends in a slash like Cart; the other feed routes are complete paths
        /// under the same /api/feed prefix.
        /// </summary>
        public const string OperatorNews = "/api/feed/operatornews";
        public const string GetStatus = "/api/feed/status";
        public const string PostStatus = "/api/feed/poststatus";

        //v1 specialoffer endpoints
        public const string SpecialOffer = "/api/SpecialOffers/GetSpecialOffer";
        public const string SpecialOffers = "/api/SpecialOffers";
        /// <summary>
        /// These three hold only a leading slash and one segment with no /api prefix; joining
        /// SpecialOffers and SpecialOffersNearby, for example, gives
        /// "/api/SpecialOffers/SpecialOffersNearby".
        /// </summary>
        public const string SpecialOffersFiltered = "/GetSpecialOffersFiltered";
        public const string SpecialOffersNearby = "/SpecialOffersNearby";
        public const string SpecialOffersCheckIn = "/SpecialOffersCheckIn";

        //v1 busstops endpoints
        public const string LiveBusStopDepartures = "/api/v4/busstops/departures";

        /// <summary>
        /// The live departures and arrivals routes use the /api/v4 prefix, while the plain BusStop
        /// routes below carry no version segment.
        /// </summary>
        public const string LiveBusStopArrivals = "/api/v4/busstops/arrivals";
        public const string BusStopDepartures = "/api/busstops/departures";
        public const string BusStopSuggestions = "/api/busstops/suggestions";
        public const string BusStopAll = "/api/busstops";
        public const string BusStopCheckin = "/api/busstops/checkin";
        public const string BusStopLocal = "/api/busstops/local";
        public const string BusStopShowServices = "/api/busstops/ShowServices";
        


        //v1 fareroute endpoints
        public const string Walk = "/api/journeyplanner/walk";
        public const string Drive = "/api/journeyplanner/drive";
        public const string TownSuggestions = "/api/journeyplanner/townsuggestions";
        public const string Plan = "/api/journeyplanner/journey";
        public const string Places = "/api/places";
        public const string BusServices = "/api/journeyplanner/getoperatorservices";

        //v1 buses endpoints
		[System.Obsolete]
        public const string LiveBuses = "/api/buses/livebuses";
		/// <summary>
		/// Members marked Obsolete with no message, as here and on LiveBuses and
		/// BusesOperatorServiceRoute, still compile but give a warning at each use.
		/// </summary>
		[System.Obsolete]
		public const string LiveBusesOptional = "/api/buses/optionallive";
		public const string LiveBusesRealTime = "/api/buses/realtime";
        public const string BusesNearby = "/api/buses/nearby";
        public const string BusesCheckin = "/api/buses/checkin";
        public const string BusesGetCheckin = "/api/buses/GetCheckins";
        public const string BusesOperatorServiceRouteOptional = "/api/buses/OptionalOperatorServiceRoute";
		[System.Obsolete]
		public const string BusesOperatorServiceRoute = "/api/buses/operatorServiceRoute";
		public const string RouteInfoByVehicleRef = "/api/buses/RouteInfoByVehicleRef";
        public const string Timetable = "/api/buses/gettimetable";
        public const string LiveBusesList = "/api/buses/livebuslist";
        public const string OptionalLiveBusesList = "/api/buses/optionallivebuslist";
        public const string ServiceUpdates = "/api/buses/serviceupdates";
        /// <summary>
        /// A static field rather than a const, so it is read at run time instead of being inlined
        /// into callers; it ends with the id query parameter, so the value goes straight after it,
        /// e.g. id 42 gives "/api/rail/board?id=42".
        /// </summary>
        public static string RailUrl = "/api/rail/board?id=";


        //v1 parking endpoints
        public const string ParkingNearby = "/api/parking/nearby";
        public const string ParkingSearch = "/api/parking/search";




        //v1 friends
        public const string FriendList = "/api/friends/list";
        /// <summary>
        /// The /api/friends routes are separate from Friends, FriendCreate and FriendDelete, which
        /// use the singular /api/friend prefix.
        /// </summary>
        public const string FriendSearch = "/api/friends/search";
        public const string FriendSuggestions = "/api/friends/suggestion";
        public const string FriendSendRequest = "/api/friends/sendrequest";
        public const string FriendRequests = "/api/friends/requests";
        public const string FriendApprove = "/api/friends/approve";

        // routes the callers use that had no constant
        public const string AppToken = "/api/apptoken";
        /// <summary>
        /// MyRewards and ClaimReward extend Rewards by one segment, just as JoinGroup and
        /// JoinGroupRequest extend GetGroupTickets.
        /// </summary>
        public const string MyRewards = "/api/rewards/my";
        public const string ClaimReward = "/api/rewards/claim";
        public const string FriendCreate = "/api/friend/create";
        public const string FriendDelete = "/api/friend/delete";
        public const string AppNotifications = "/api/v2/notifications";
        public const string NotificationSubscriptions = "/api/v2/notifications/subscriptions";
        public const string NotificationSubscribe = "/api/v2/notifications/subscriptions/subscribe";
        public const string NotificationUnSubscribe = "/api/v2/notifications/subscriptions/unsubscribe";
        public const string JoinGroup = "/api/tickets/group/join";
        public const string JoinGroupRequest = "/api/tickets/group/request";
        public const string MyTicket = "/api/tickets/myticket";
        /// <summary>
        /// The promo code routes sit under /api/cart alongside the cart routes above.
        /// </summary>
        public const string ApplyPromoCode = "/api/cart/ApplyPromoCode";
        public const string RemovePromoCode = "/api/cart/RemovePromoCode";
    }
}
