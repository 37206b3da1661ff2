/*
 * The pages an app menu can list, also used to name a welcome message's target page.
 */
namespace Dralenix.Companies
{
    public enum AppPage
    {
        BusTracker,
        BusServices,
        Social,
        JourneyPlanner,
        BuyTickets,
        MyTickets,
        GroupTickets,
        FriendsFamily,
        ServiceUpdates,
        Basket,
        BookACoach,
        BuyBusPass,
        Refer,
        Rewards,
        Subscriptions,
        ChangeMap
    }
}
