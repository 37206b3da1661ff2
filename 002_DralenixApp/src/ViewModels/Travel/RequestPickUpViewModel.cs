/*
 * Stores a numeric depart-or-arrive choice for a pick-up request, set from a bound command
 * parameter, and turns it into one of two text keys.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Dralenix.App.ViewModels.Travel
{
    public class RequestPickUpViewModel : BasePlannerViewModel
    {
        public double _DepartArrivalValue { get;set; }
        public double DepartArrivalValue
        {
            get => _DepartArrivalValue;
            set
            {
                _DepartArrivalValue = value;
                RaisePropertyChanged(() => DepartArrivalValue);
            }
        }
        public string DepartArrival
        {
            get
            {
                // Any value above zero selects "arrival_time"; zero, including the unset default,
                // or any negative value selects "departure_time".
                return (DepartArrivalValue > 0) ? "arrival_time" : "departure_time";
            }
        }

        public ICommand SetDepartArrivalValueCommand
        {
            get
            {
                // Each read builds a new command, which routes its double parameter through the
                // property setter so change notification fires.
                return new Command<double>((v) =>
                {
                    DepartArrivalValue = v;
                });
            }
        }
    }
}
