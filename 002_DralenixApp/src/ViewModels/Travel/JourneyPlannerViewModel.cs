using System.Windows.Input;
using Xamarin.Forms;

namespace Dralenix.App.ViewModels.Travel
{
    /// <summary>
    /// The journey planner's search: the places, when, and whether to prefer fewer transfers or
    /// less walking.
    /// </summary>
    public class JourneyPlannerViewModel : RequestPickUpViewModel
    {
        private double _TransitRoutingPreferenceValue;

        public double TransitRoutingPreferenceValue
        {
            get => _TransitRoutingPreferenceValue;
            set
            {
                _TransitRoutingPreferenceValue = value;
                RaisePropertyChanged(() => TransitRoutingPreferenceValue);
            }
        }

        /// <summary>
        /// Google's name of the preference: 0 prefers fewer transfers, any positive value less
        /// walking.
        /// </summary>
        public string TransitRoutingPreference => (TransitRoutingPreferenceValue > 0) ? "less_walking" : "fewer_transfers";

        public ICommand SetTransitRoutingPreferenceValueCommand => new Command<double>((v) =>
        {
            TransitRoutingPreferenceValue = v;
        });

        /// <summary>
        /// Swaps the two places and the texts shown for them.
        /// </summary>
        public ICommand SwitchOriginAndDestinationCommand => new Command(() =>
        {
            var origin = Origin;
            var originText = OriginText;
            Origin = Destination;
            OriginText = DestinationText;
            Destination = origin;
            DestinationText = originText;
        });
    }
}
