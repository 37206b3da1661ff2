using RiseToolkit.GoogleServices.Entities;

namespace Dralenix.App.ViewModels.Travel
{
    /// <summary>
    /// The routes found between two places, with the places as the user named them.
    /// </summary>
    public class JourneyPlannerResultViewModel : BaseViewModelExtendable
    {
        public JourneyPlannerResultViewModel(DirectionsRequestRespModel results)
        {
            Results = results;
        }

        public DirectionsRequestRespModel Results { get; }
        public string Origin { get; set; }
        public string Destination { get; set; }
    }
}
