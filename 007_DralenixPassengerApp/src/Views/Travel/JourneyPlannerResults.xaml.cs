/*
 * Shows a set of route options between an origin and a destination, and opens a detail page for
 * whichever route the user taps.
 */
namespace Dralenix.PassengerApp.Views.Travel {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class JourneyPlannerResults : global::Xamarin.Forms.ContentPage {
        RiseToolkit.GoogleServices.Entities.DirectionsRequestRespModel results;
        
        /// <summary>
        /// Leaves BindingContext unset, so the page shows no routes unless one is assigned later.
        /// </summary>
        public JourneyPlannerResults() {
            this.InitializeComponent();
        }
        
        public JourneyPlannerResults(string origin, string destination, RiseToolkit.GoogleServices.Entities.DirectionsRequestRespModel results) {
            this.BindingContext = new Dralenix.App.ViewModels.Travel.JourneyPlannerResultViewModel(results) { Origin = origin, Destination = destination } ;
            this.InitializeComponent();
        }
        
        async void ListView_ItemSelected(object sender, global::Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            var item = (RiseToolkit.GoogleServices.Entities.Route)e.SelectedItem;
            // Clearing the selection below raises this event again with a null item, which stops
            // here.
            if (item == null)
                return;

            // The selection is cleared only after navigation completes, so the same route can be
            // tapped again.
            await Helpers.NavigationHelper.JourneyPlannerResultsDetailPage(item);
            ((Xamarin.Forms.ListView)sender).SelectedItem = null;
        }
    }
}
