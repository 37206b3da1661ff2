/*
 * Shows a searchable list of bus services, used either for travel browsing or as the way into the
 * fare calculator, depending on a flag fixed at construction. Each constructor sets the view model
 * before InitializeComponent so that XAML bindings resolve against it, then toggles the search bar
 * from its starting state. Each time the page appears, services are fetched and converted using
 * the current region id. Selecting an item opens one of two pages.
 */
using Dralenix.App.Effects;
using Dralenix.App.Services;
using Dralenix.App.ViewModels.Travel;
using Dralenix.PassengerApp.Helpers;
using Dralenix.PassengerApp.Views.Components;
using System;
using System.Linq;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Travel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusServicesPage : ContentPage
    {
        BusServicesViewModel ViewModel => (BusServicesViewModel)BindingContext;

        public BusServicesPage()
        {
            BindingContext = new BusServicesViewModel()
            {
                IsLoading = true,
                IsForFareCalculator = false,
            };

            InitializeComponent();

            ToggleSearchBar();
        }

        public BusServicesPage(bool isForFareCalculator)
        {
            BindingContext = new BusServicesViewModel()
            {
                IsLoading = true,
                IsForFareCalculator = isForFareCalculator,
            };

            InitializeComponent();

            ToggleSearchBar();
        }

        protected override async void OnAppearing()
        {
            // this is a bit of a hack, because update title is not working
            Title = ViewModel.IsForFareCalculator ? "Fare calculator" : Title;
            Menu.HighlightMenu(ViewModel.IsForFareCalculator ? "ticket" : "travel");

            // Items is replaced only when a result exists, but IsLoading is cleared either way so
            // the page does not stay in a loading state.
            var servicesResult = await App.Current.DataManagementService.GetServices();
            if(servicesResult.Result != null)
            {
                ViewModel.Items = new System.Collections.ObjectModel.ObservableCollection<BusServiceItemViewModel>(servicesResult.Result.Select(x => BusServiceItemViewModel.Convert(x, App.Current.SettingsService.Region?.Id)).ToList());
            }

            ViewModel.IsLoading = false;

            base.OnAppearing();
        }

        async void Item_Selected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = (BusServiceItemViewModel)e.SelectedItem;
            // Resetting SelectedItem after navigation raises this handler again with null, and
            // this return stops that second call from doing anything.
            if (item == null) return;

            ViewModel.IsLoading = true;

            if(ViewModel.IsForFareCalculator)
            {
                await NavigationHelper.FareCalculatorPage(item);
            }
            else{
                await NavigationHelper.BusServicesPage(item);
            }
            ((ListView)sender).SelectedItem = null;
            ViewModel.IsLoading = false;
        }

        private bool HasBusStops(Dralenix.App.Services.Models.Api.Response.ServiceWidgetViewModel result)
        {
            // True only when the service has at least one route plan entry.
            return result != null && result.RoutePlanModel != null && result.RoutePlanModel.Any();
        }

        void ShowHideSearchClicked(object sender, EventArgs e)
        {
            ToggleSearchBar();
        }

        async void ToggleSearchBar()
        {
            // An offset of 0 counts as shown, so the bar slides to -100, fades to 0.5, gets zero
            // height and its search text is cleared. At -100 it returns to 0 at full opacity, gets
            // height 60 and takes focus.
            var hidden = Searchbar.TranslationY != 0;
            var length = hidden ? 0 : -100;
            var opacity = !hidden ? 0.5 : 1;

            // The animations are not awaited, so the height change below takes effect while they
            // are still running.
            Searchbar.FadeTo(opacity, 300);
            Searchbar.TranslateTo(0, length, 300, Easing.CubicInOut);

            Searchbar.HeightRequest = hidden ? 60 : 0;

            if (hidden)
            {
                Searchbar.Focus();
            }
            else
            {
                Searchbar.Unfocus();
                ViewModel.SearchString = "";
            }
        }
    }
}
