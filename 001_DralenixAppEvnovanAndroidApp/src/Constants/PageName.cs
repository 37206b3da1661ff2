/*
 * Names each screen of the app with a string, for code that identifies a page by name. Every
 * member is a static field rather than const or readonly, so any code can reassign it at runtime.
 * The public constructor creates an instance with nothing in it.
 */
namespace Dralenix.App.Evnovan.AndroidApp.Constants
{
    public class PageName
    {
        public PageName()
        {
        }
        public static string BusServiceDirection = "BusServiceDirection";
        public static string BusServices = "BusServices";
        public static string BusServiceTracker = "BusServiceTracker";
        public static string BusStops = "BusStops";
        public static string BusTracker = "BusTracker";
        public static string Cart = "Cart";
        public static string ChangePassword = "ChangePassword";
        public static string Checkout = "Checkout";
        public static string CheckoutNewCard = "CheckoutNewCard";
        public static string JourneyPlannerResult = "JourneyPlannerResult";
        public static string Departures = "Departures";
        public static string Directions = "Directions";
        public static string Favourites = "Favourites";
        public static string ForgotPassword = "ForgotPassword";
        public static string Help = "Help";
        public static string HomeSearch = "HomeSearch";
        public static string JourneyMap = "JourneyMap";
        /// <summary>
        /// Differs from JourneyPlannerResult by one letter in both field name and value, so the two
        /// strings never compare equal.
        /// </summary>
        public static string JourneyPlanerResult = "JourneyPlanerResult";
        public static string JourneyPlanner = "JourneyPlanner";
        public static string Login = "Login";
        public static string JourneyPlannerResultDisplay = "JourneyPlannerResultDisplay";
        public static string HomePage = "HomePage";
        public static string MyTickets = "MyTickets";
        public static string NewsFeed = "NewsFeed";
        public static string PaymentConfirm = "PaymentConfirm";
        public static string Register = "Register";
        public static string Settings = "Settings";
        public static string SpecialOffer = "SpecialOffer";
        public static string SpecialOffers = "SpecialOffers";
        public static string Terms = "Terms";
        public static string MyTicket = "MyTicket";
        /// <summary>
        /// The value is not the field name but TicketPurchaseListStep1, so compare against this
        /// field rather than against a typed page name.
        /// </summary>
        public static string TicketListPurchase = "TicketPurchaseListStep1";
        public static string Profile = "Profile";
        /// <summary>
        /// As with TicketListPurchase, the value is TicketPurchaseFaresStep2 and not the field
        /// name.
        /// </summary>
        public static string TicketFaresPurchase = "TicketPurchaseFaresStep2";
    }
}
