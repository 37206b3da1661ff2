/*
 * Shows one bus service's historical occupancy on a map. The constructor sets up the view model
 * with the week's days and the current day and hour. On each appearance the page awaits the data
 * load, then runs the direction handler once by hand. Changing direction or day asks the view
 * model for occupancy again.
 */
using Dralenix.App.Services;
using Dralenix.App.ViewModels.Travel;
using Dralenix.PassengerApp.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using System.Linq;
using System.Collections.ObjectModel;

namespace Dralenix.PassengerApp.Views.Travel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoricalOccupancyPage : ContentPage
    {
        HistoricalOccupancyPageViewModel ViewModel
        {
            get
            {
                return (HistoricalOccupancyPageViewModel)BindingContext;
            }
        }

        public HistoricalOccupancyPage(BusServiceItemViewModel service)
        {
            // Day uses DayOfWeek names, which match the Days entries; Time is fractional, so 14:30
            // gives 14.5, within MinTime 0 to MaxTime 24.
            BindingContext = new HistoricalOccupancyPageViewModel
            {
                Service = service,
                IsLoading = false,
                Days = new ObservableCollection<string>
                {
                    "Monday",
                    "Tuesday",
                    "Wednesday",
                    "Thursday",
                    "Friday",
                    "Saturday",
                    "Sunday"
                },
                Day = DateTime.Now.DayOfWeek.ToString(),
                MaxTime = 24,
                MinTime = 0,
                Time = DateTime.Now.TimeOfDay.TotalHours
            };

            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await ViewModel.GetData();

            // Run with null arguments so the map and occupancy follow the first direction once the
            // data has loaded.
            DirectionChanged(null, null);
        }

        void DirectionChanged(object sender, PositionChangedEventArgs e)
        {
            // The carousel may be empty or not yet loaded, in which case there is no
            // direction to show.
            var direction = carouselView.CurrentItem as DirectionItemViewModel;
            if (direction == null)
                return;
            var waypoints = direction.Waypoints;

            // The map move is queued onto the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                MyMap.MoveToRegionWithZoom(waypoints.ToList());
            });

            ViewModel.GetHistoricalOccupancy();
        }

        void DayChanged(object sender, EventArgs e)
        {
            // A new day only refetches occupancy; the map region stays as it is.
            ViewModel.GetHistoricalOccupancy();
        }
    }
}
