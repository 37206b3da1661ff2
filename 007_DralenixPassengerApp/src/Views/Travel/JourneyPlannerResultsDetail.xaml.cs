/*
 * Shows a detail page for one journey-planner route, wrapping the given route in a view model that
 * serves as the page's binding context.
 */
using Dralenix.App.ViewModels.Travel;
using RiseToolkit.GoogleServices.Entities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Travel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JourneyPlannerResultsDetail : ContentPage
    {
        public JourneyPlannerResultsDetail()
        {
            InitializeComponent();
        }

        public JourneyPlannerResultsDetail(Route route)
        {
            // The binding context is set before InitializeComponent, so the XAML elements inherit
            // the view model as they are built.
            BindingContext = new JourneyPlannerResultsDetailViewModel
            {
                Route = route
            };

            InitializeComponent();
        }
    }
}
