/*
 * Static navigation entry points that push, pop or replace pages on the current application's main
 * page. ShowMainPage swaps in a fresh NavigationPage rooted at HomePage, and the GoTo methods call
 * it before pushing so their page lands on that new stack. RegionsOrHome decides at start-up
 * whether region selection must come before the home page. BusServicesPage loads both directions
 * of a service and then picks a tabbed or a single-direction view. Settings and API access come
 * straight from App.Current.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Dralenix.App.Events;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.Api.Response.NextStop;
using Dralenix.App.Services.Models.ApiV2.Request;
using Dralenix.App.ViewModels.Tickets.v2;
using Dralenix.App.ViewModels.Travel;
using Dralenix.PassengerApp.Views.Account;
using Dralenix.PassengerApp.Views.Company;
using Dralenix.PassengerApp.Views.Payments;
using Dralenix.PassengerApp.Views.Tickets;
using Dralenix.PassengerApp.Views.Travel;
using Dralenix.PassengerApp.ViewModels;
using RiseToolkit.Connectivity;
using RiseToolkit.GoogleServices.Entities;
using Route = RiseToolkit.GoogleServices.Entities.Route;
using Xamarin.Forms;
using Dralenix.App.Services;

namespace Dralenix.PassengerApp.Helpers
{
    public class NavigationHelper
    {
        /// <summary>
        /// Pushes the order review page onto the current main page's stack.
        /// </summary>
        internal static async Task PaymentPage()
        {
            await App.Current.MainPage.Navigation.PushAsync(new ReviewOrderPage());
        }

        /// <summary>
        /// Show main page.
        /// </summary>
        public static void ShowMainPage(bool justRegistered = false)
        {
            // Replacing MainPage discards the whole existing back stack, so no earlier page can be
            // reached with back navigation.
            App.Current.MainPage = new NavigationPage(new HomePage(justRegistered));
        }

        /// <summary>
        /// Pops the async.
        /// </summary>
        /// <returns>The async.</returns>
        internal static async Task PopAsync()
        {
            // The pop is marshalled onto the UI thread so callers on background threads can use
            // it; the returned task completes once the pop has finished.
            await Device.InvokeOnMainThreadAsync(async () => {
                await App.Current.MainPage.Navigation.PopAsync();
            });
        }

        /// <summary>
        /// Changes the page.
        /// </summary>
        /// <returns>The page.</returns>
        /// <param name="navigation">Navigation.</param>
        /// <param name="e">E.</param>
        internal static async Task ChangePage(INavigation navigation, PageChangeEvent e)
        {
            // Flags are checked in order: ToRoot wins over NavigateAfterGoingToRoot, and Page is
            // preferred over TabbedPage; if nothing matches, no navigation happens.
            if (e.ToRoot)
            {
                // With an empty stack there is nothing to pop, so the call is skipped.
                if (navigation.NavigationStack.Any())
                {
                    await navigation.PopToRootAsync();
                }
            }
            else if (e.NavigateAfterGoingToRoot)
            {
                if (e.Page != null)
                {
                    navigation.PopToRootThenNavigate(e.Page);
                }
                else if (e.TabbedPage != null)
                {
                    navigation.PopToRootThenNavigate(e.TabbedPage);
                }
            }
            else if (e.Page != null)
            {
                await navigation.PushAsync(e.Page);
            }
            else if (e.TabbedPage != null)
            {
                await navigation.PushAsync(e.TabbedPage);
            }
        }

        /// <summary>
        /// Departures the specified busStop.
        /// </summary>
        /// <returns>The departures.</returns>
        /// <param name="busStop">Bus stop.</param>
        internal static async Task Departures(BusStopViewModel busStop)
        {
            await App.Current.MainPage.Navigation.PushAsync(new BusStopDeparturesPage(busStop));
        }

        /// <summary>
        /// Regions the or home.
        /// </summary>
        /// <returns>The or home.</returns>
        internal static async Task RegionsOrHome(bool registered = false)
        {
            //show select region page
            if (App.Current.SettingsService.Region == null)
            {
                // Regions are fetched only when none has been chosen yet, and the list is saved in
                // settings whatever its size.
                var regionsData = await RegionsViewModel.GetRegions();

                App.Current.SettingsService.Regions = regionsData.Items.Select(r => new RegionModel(r)).ToList();

                // With three regions the user picks one on RegionPage; with exactly one it is
                // selected and saved automatically; with none the home page opens without a
                // region.
                if (regionsData.Items.Count() > 1)
                {
                    await App.Current.MainPage.Navigation.PushAsync(new RegionPage(regionsData.Items, registered));
                }
                else if (regionsData.Items.Count() == 1)
                {
                    var singleRegion = regionsData.Items.FirstOrDefault();
                    App.Current.SettingsService.Region = new RegionModel(singleRegion);
                    await DestinationOrHome(singleRegion.Destinations, registered);
                }
                else
                {
                    await DestinationOrHome(null, registered);
                }
            }
            else
            {
                // A region that is already saved skips the fetch entirely.
                await DestinationOrHome(null, registered);
            }
        }

        /// <summary>
        /// Accesses the code.
        /// </summary>
        /// <returns>The code.</returns>
        internal static async Task AccessCode(RegionModel region)
        {
        }

        /// <summary>
        /// Destinations the or home.
        /// </summary>
        /// <returns>The or home.</returns>
        internal static async Task DestinationOrHome(System.Collections.Generic.List<DestinationModel> destinations, bool justRegistered)
        {
            // The destinations argument is not read; every path ends on the home page, with the
            // registration flag passed through.
            ShowMainPage(justRegistered);
        }

        internal static async Task BusServicesPage(BusServiceItemViewModel serviceItem)
        {
            var region = App.Current.SettingsService.Region;
            var regionName = region?.Name;
            // The outbound (true) and inbound (false) routes are requested concurrently and
            // awaited together, so reading Result below does not block.
            var outboundTask = App.Current.ApiService.BusesOperatorServiceRouteOptional(serviceItem.Service, regionName, true, serviceItem.TicketerCode);
            var busInboundTask = App.Current.ApiService.BusesOperatorServiceRouteOptional(serviceItem.Service, regionName, false, serviceItem.TicketerCode);
            await Task.WhenAll(outboundTask, busInboundTask);

            // A direction counts only if its call succeeded and its route plan has at least one
            // stop.
            var haveOutbound = outboundTask.Result.Success && HasBusStops(outboundTask.Result.Result);
            var haveInbound = busInboundTask.Result.Success && HasBusStops(busInboundTask.Result.Result);

            // False both when no region is saved and when the region has no bookable service.
            var canBookService = region?.HasBookableService == true;

            if (haveOutbound)
            {
                // Each usable response is stamped with its direction so the pages can tell which
                // way each stop list runs.
                outboundTask.Result.Result.Direction = DirectionEnum.Outbound;
            }
            
            if (haveInbound)
            {
                busInboundTask.Result.Result.Direction = DirectionEnum.Inbound;
            }
            
            // With both directions available, the tabbed page receives both responses.
            if (haveInbound && haveOutbound)
            {
                await App.Current.MainPage.Navigation.PushAsync(new BusStopTabbedPage(new BusStopTabbedViewModel
                {
                    CanBookService = canBookService,
                    Service = serviceItem,
                    Outbound = outboundTask.Result.Result,
                    Inbound = busInboundTask.Result.Result
                }));

                return;
            }

            // With neither direction usable, nothing is opened and the caller gets no feedback.
            if (!haveInbound && !haveOutbound)
            {
                return;
            }
            
            // Exactly one direction is present at this point, so this picks whichever one loaded.
            var buses = haveInbound ? busInboundTask.Result : outboundTask.Result;

            // Waypoints with a latitude or longitude of exactly zero are dropped, so (51.5, 0) is
            // removed; if the response has no waypoints, a null list is passed.
            await App.Current.MainPage.Navigation.PushAsync(
                new BusStopsPage(
                    serviceItem,
                    buses.Result.Direction,
                    buses.Result.RoutePlanModel.ToList(),
                    buses.Result.WayPoints?.Select(s => new WaypointItemModel(s.Latitude, s.Longitude)).Where(z => z.Latitude != 0 && z.Longitude != 0).ToList(),
                    canBookService
                )
            );
        }

        /// <summary>
        /// A null response or a null route plan counts as having no stops.
        /// </summary>
        private static bool HasBusStops(ServiceWidgetViewModel result)
        {
            return result?.RoutePlanModel != null && result.RoutePlanModel.Any();
        }

        internal static async Task GoToTickets()
        {
            // Without a signed-in user, the method returns without navigating.
            if (App.Current.SettingsService.User != null)
            {
                // Resetting to the home page first places the tickets page directly above
                // HomePage, so going back returns home.
                ShowMainPage(false);
                await App.Current.MainPage.Navigation.PushAsync(new MyTicketsTabbedPage());
            }
        }
        /// <summary>
        /// Behaves exactly like GoToTickets and opens the same tabbed page.
        /// </summary>
        internal static async Task GoToMyTickets()
        {
            if (App.Current.SettingsService.User != null)
            {
                ShowMainPage(false);
                await App.Current.MainPage.Navigation.PushAsync(new MyTicketsTabbedPage());        
            }
        }
        internal static async Task GoToBusTracker()
        {
            // Unlike the ticket and cart routes, the tracker opens without checking for a
            // signed-in user.
            ShowMainPage(false);
            await App.Current.MainPage.Navigation.PushAsync(new BusTrackerOverviewPage());
        }

        internal static async Task GoToCart()
        {
            // Cart access also needs a signed-in user; otherwise nothing happens.
            if (App.Current.SettingsService.User != null)
            {
                ShowMainPage(false);
                await App.Current.MainPage.Navigation.PushAsync(new CartPage());
            }
        }

        internal static async Task JourneyPlannerPage()
        {
            await App.Current.MainPage.Navigation.PushAsync(new Views.Travel.JourneyPlanner());
        }

        internal static async Task JourneyPlannerResultsPage(string origin, string destination, DirectionsRequestRespModel results)
        {
            await App.Current.MainPage.Navigation.PushAsync(new JourneyPlannerResults(origin, destination, results));
        }

        internal static async Task JourneyPlannerResultsDetailPage(Route route)
        {
            await App.Current.MainPage.Navigation.PushAsync(new JourneyPlannerResultsDetail(route));
        }

        internal static async Task FareCalculatorPage(BusServiceItemViewModel service)
        {
            await App.Current.MainPage.Navigation.PushAsync(new FareCalculatorPage(service));
        }

        internal static async Task OpenTicket(string ticketCode, int? tripId)
        {
            try
            {
                // The ticket is loaded by code and trip id, and the false argument is passed to
                // GetTicket as it stands.
                var ticket = await App.Current.DataManagementService.GetTicket(ticketCode, tripId, false);
                var page = new TicketPage
                {
                    BindingContext = new Dralenix.App.ViewModels.Tickets.v2.MyTicketViewModel
                    {
                        TripTicketID = tripId,
                        Ticket = ticket, Barcode = ticket.Barcode.Base64.Uri
                    }
                };

                page.OnClosed += async (s, ea) => {
                };

                // The page is shown modally inside its own NavigationPage, which gives it a
                // navigation bar separate from the main stack.
                await App.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(page));
            }
            catch (Exception e)
            {
                // The error dialog is queued on the UI thread without being awaited, so clearing
                // the cache and popping to root run straight away.
                Device.BeginInvokeOnMainThread(
                    async () =>
                    {
                        await App.Current.HandleWebException(e, "Ticket not available", "");
                    });
                // Cached ticket data is cleared after any failure to load or display the ticket.
                App.Current.DataManagementService.ClearMyTicketsCache();

                await Application.Current.MainPage.Navigation.PopToRootAsync();
            }
        }
    }
}
