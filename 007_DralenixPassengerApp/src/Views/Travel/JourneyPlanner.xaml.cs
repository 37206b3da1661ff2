namespace Dralenix.PassengerApp.Views.Travel
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Dralenix.App;
    using Dralenix.App.Extensions;
    using Dralenix.App.ViewModels.Travel;
    using Dralenix.PassengerApp.Helpers;
    using Dralenix.PassengerApp.Views.Components;
    using RiseToolkit.GoogleServices.Entities;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Journey Planner Page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JourneyPlanner : ContentPage
    {
        /// <summary>
        /// True if Origin has focus.
        /// </summary>
        bool IsOrigin;

        /// <summary>
        /// Session ID used for Autocomplete requests.
        /// </summary>
        Guid Session;

        /// <summary>
        /// Started in OnAppearing and not awaited there, so the location lookup runs while the user
        /// types; it is null until the page first appears.
        /// </summary>
        Task<Xamarin.Essentials.Location> Position;

        /// <summary>
        /// ViewModel for binding context.
        /// </summary>
        JourneyPlannerViewModel ViewModel => (JourneyPlannerViewModel)BindingContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="JourneyPlanner"/> class.
        /// </summary>
        public JourneyPlanner()
        {
            // Create binding context

            this.BindingContext = new JourneyPlannerViewModel { IsLoading = false };
            this.InitializeComponent();
        }

        /// <summary>
        /// Code to be executed when this view disappears.
        /// </summary>
        protected override void OnDisappearing()
        {
            // Cleanup our datechanged subscription

            MessagingCenter.Unsubscribe<BasePlannerViewModel, DateTime>(this, "dateChanged");

            // Call our base

            base.OnDisappearing();
        }

        /// <summary>
        /// Code to be executed when this view appears.
        /// </summary>
        protected override void OnAppearing()
        {
            // Highlight TRAVEL menu on appearing

            this.Menu.HighlightMenu("travel");

            // Update our WOTD travel date on request

            MessagingCenter.Subscribe<BasePlannerViewModel, DateTime>
            (
                this,
                "dateChanged",
                (e, s) => this.wordOfTheDay.TravelDate = s
            );

            // Begin session for autocomplete handling

            Session = Guid.NewGuid();

            // Cache last known location

            Position = App.Current.GetLastKnownLocationWithinTimeframe(30);

            // Call our base

            base.OnAppearing();
        }

        /// <summary>
        /// When clicked, search button.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Ensure that we have captured an origin from the list

            if (string.IsNullOrEmpty(this.ViewModel.Origin))
            {
                await App.Current.DisplayErrorMessage
                (
                    "No origin",
                    "Please ensure there is an origin selected from the pre-defined list.",
                    "OK"
                );

                // Both checks come before IsLoading is set, so a rejected search never shows the
                // loading state.
                return;
            }

            // Ensure that we have captured a destination from the list

            if (string.IsNullOrEmpty(this.ViewModel.Destination))
            {
                await App.Current.DisplayErrorMessage
                (
                    "No destination",
                    "Please ensure there is a destination selected from the pre-defined list.",
                    "OK"
                );

                return;
            }

            // IsLoading is reset on both paths below, so a failed request or navigation never
            // leaves the page stuck loading.
            this.ViewModel.IsLoading = true;

            try
            {
                DirectionsRequestRespModel directions = await App.Current.GoogleApiService.RequestDirections
                (
                    this.ViewModel.Origin,
                    this.ViewModel.Destination,
                    this.ViewModel.Date,
                    this.ViewModel.Time,
                    App.Current.CompanyConfiguration.Company.JourneyPlannerOperators,
                    this.ViewModel.DepartArrival,
                    this.ViewModel.TransitRoutingPreference
                );

                await NavigationHelper.JourneyPlannerResultsPage(this.ViewModel.OriginText, this.ViewModel.DestinationText, directions);
                this.ViewModel.IsLoading = false;
            }
            catch (Exception)
            {
                this.ViewModel.IsLoading = false;
            }
        }

        /// <summary>
        /// When text is changed on a search bar.
        /// </summary>
        private async void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            SearchBar searchBar = (SearchBar)sender;

            // If the searchbar is empty, clear the list

            if (string.IsNullOrEmpty(searchBar.Text))
            {
                // The null check covers text being cleared before any suggestions have loaded.
                this.ViewModel.FilteredItems?.Clear();
                return;
            }

            this.ViewModel.IsAutocompleting = true;

            try
            {
                string locationBias = null;

                try
                {
                    // Position is a task that may still be running or may have faulted; awaiting
                    // it waits without blocking and rethrows any failure, so a failed lookup
                    // only drops the bias and never stops autocomplete.
                    Xamarin.Essentials.Location position = this.Position != null ? await this.Position : null;
                    locationBias = position != null
                        ? FormattableString.Invariant($"{position.Latitude},{position.Longitude}")
                        : null;
                }
                catch (Exception) { }

                // Asynchronously call Google API for autocomplete

                AutocompleteRequestRespModel autoComplete = await App.Current.GoogleApiService
                    .Autocomplete(searchBar.Text, this.Session.ToString(), locationBias);

                // Replaces the whole collection rather than updating it, so responses arriving out
                // of order can leave suggestions for older text on screen.
                this.ViewModel.FilteredItems = autoComplete.predictions.ToObservableCollection();

                // Toggle activity indicator - no longer processing element

                this.ViewModel.IsAutocompleting = false;
            }
            catch (Exception)
            {
                this.ViewModel.IsAutocompleting = false;
            }
        }

        /// <summary>
        /// When an item has been selected in the list.
        /// </summary>
        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Capture item as prediction

            Prediction selectedItem = (Prediction)e.SelectedItem;

            // Resetting SelectedItem to null at the end raises this event again with no item; this
            // guard ends that second call.
            if (selectedItem == null)
            {
                return;
            }

            // Handle adding Origin

            if (IsOrigin)
            {
                // The place_id: prefix makes the stored value a place reference rather than free
                // text; Origin stays empty until a suggestion is picked, which is what the search
                // button checks.
                this.ViewModel.Origin = $"place_id:{selectedItem.place_id}";
                this.ViewModel.OriginText = selectedItem.description ?? "";

                // Clear searched places
                this.Origin.Unfocus();
            }
            else
            {
                // Same rule as the origin: only a picked suggestion fills Destination, so typed
                // text alone never passes the check.
                this.ViewModel.Destination = $"place_id:{selectedItem.place_id}";
                this.ViewModel.DestinationText = (selectedItem.description ?? "");

                // Clear searched places
                this.Destination.Unfocus();
            }

            // Clear autocomplete list
            this.ViewModel.FilteredItems?.Clear();

            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// When origin or destination have been focused
        /// </summary>
        private async void FocusedEvent(object sender, FocusEventArgs e)
        {
            // Determine if Origin field is focused

            IsOrigin = (SearchBar)sender == this.Origin;

            // Runs on every focus, so IsOrigin must be set first or a selection could be written
            // to the wrong field.
            await FilteredResults.TranslateTo(0, 0, 1000, Easing.CubicOut);
        }

        /// <summary>
        /// When origin or destination have been unfocused
        /// </summary>
        private async void UnfocusedEvent(object sender, FocusEventArgs e)
        {
            // Slides the list off upwards, then parks it below the screen so the next focus
            // animates it up into place from below.
            await FilteredResults.TranslateTo(0, -1000, 800, Easing.CubicIn);

            // TranslationY of 1000 is the starting point FocusedEvent animates back to 0.
            this.FilteredResults.TranslationY = 1000;

            this.ViewModel.FilteredItems?.Clear();
        }
    }
}
