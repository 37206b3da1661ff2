/*
 * Shows the passenger's saved bus services and bus stops for the current region as tabs, and lets
 * them open or remove each one. Whenever the page appears or an item is deleted, the Favourites
 * store is filtered by region into a FavouriteViewModel. Selecting an item opens a service page or
 * a departures page while the shared IsLoading flag is raised. Deleting rewrites the stored lists
 * and then refreshes the view.
 */
using Dralenix.App.Controls;
using Dralenix.App.Extensions;
using Dralenix.App.Models;
using Dralenix.App.Utils;
using Dralenix.App.ViewModels;
using Dralenix.App.ViewModels.Account;
using Dralenix.App.ViewModels.Travel;
using Dralenix.PassengerApp.Helpers;
using Dralenix.PassengerApp.Views.Components;
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavouritesPage : CustomTabbedPage
    {
        private FavouriteViewModel ViewModel => (FavouriteViewModel)BindingContext;

        public FavouritesPage()
        {
            // IsLoading starts true so the view shows a loading state until UpdateLocations runs
            // in OnAppearing.
            BindingContext = new FavouriteViewModel() { IsLoading = true };
            InitializeComponent();
        }

        protected override void OnCurrentPageChanged()
        {
            // Looks up the menu inside the newly shown tab, so the travel entry stays highlighted
            // whichever tab is selected.
            var menu = CurrentPage.FindByName<MenuComponent>("Menu");

            menu.HighlightMenu("travel");

            base.OnCurrentPageChanged();
        }

        protected override async void OnAppearing()
        {
            UpdateLocations();

            base.OnAppearing();
        }

        private void UpdateLocations()
        {
            // Keeps only favourites whose RegionId equals the current region's Id; new collections
            // replace the old ones so bindings see the change.
            var services = Favourites.BusServices.Where(x => x.RegionId == App.Current.SettingsService.Region?.Id);
            var stops = Favourites.BusStops.Where(x => x.RegionId == App.Current.SettingsService.Region?.Id);

            ViewModel.BusStops = new ObservableCollection<BusStopModel>(stops);
            ViewModel.Services = new ObservableCollection<BusServiceModel>(services);
            ViewModel.IsLoading = false;
        }

        private async void Item_Selected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem at the end raises this event again with null, which this
            // return ignores.
            if (e.SelectedItem == null) return;
            ((BaseViewModelExtendable)BindingContext).IsLoading = true;

            // The item is tried as a service first, then as a stop; any other type only toggles
            // the loading flag.
            var service = e.SelectedItem as BusServiceModel;
            if (service != null)
            {
                await NavigationHelper.BusServicesPage(new BusServiceItemViewModel() { Service = service.Service, Name = service.Service, Description = service.Description, TicketerCode = service.TicketerCode });
            } else
            {
                var stop = e.SelectedItem as BusStopModel;
               
                if (stop != null)
                {
                    await NavigationHelper.Departures(BusStopViewModel.Convert(stop));
                }
            }

            ((BaseViewModelExtendable)BindingContext).IsLoading = false;
            ((ListView)sender).SelectedItem = null;
        }

        private async void Delete_Item(object sender, EventArgs e)
        {
            var mi = ((MenuItem)sender);
            if (sender is MenuItem menuItem)
            {
                // The same CommandParameter string is matched against service names here and stop
                // Atcocodes below, within the current region only; each list is copied, filtered
                // and assigned back so the setter stores it.
                if (menuItem.CommandParameter is string service)
                {
                    var services = Favourites.BusServices.ToList();
                    services.RemoveAll(x => x.Service == service && x.RegionId == App.Current.SettingsService.Region?.Id);
                    Favourites.BusServices = services;
                }

                if (menuItem.CommandParameter is string busStop)
                {
                    var stops = Favourites.BusStops.ToList();
                    stops.RemoveAll(x => x.Atcocode == busStop && x.RegionId == App.Current.SettingsService.Region?.Id);
                    Favourites.BusStops = stops;
                }

                UpdateLocations();
            }
        }
    }
}
