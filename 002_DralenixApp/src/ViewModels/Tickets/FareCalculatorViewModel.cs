/*
 * Holds the state of a fare lookup for one bus service: the services to choose from, the fare
 * stages of the chosen one, the chosen origin and destination stages, and the prices between them.
 * Every property except Service raises a change notification on each set, with no equality check,
 * so assigning the same list again still refreshes bindings; a later change to Service is never
 * announced.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.ViewModels.Travel;

namespace Dralenix.App.ViewModels.Tickets
{
    /// <summary>
    /// The fares of a service between two of its fare stages.
    /// </summary>
    public class FareCalculatorViewModel : BaseViewModelExtendable
    {
        private List<BusService> _Services;
        private List<FareLocation> _Locations;
        private FareLocation _Origin;
        private FareLocation _Destination;
        private ObservableCollection<FarePrice> _Prices;

        /// <summary>
        /// The service the calculator was opened for.
        /// </summary>
        public BusServiceItemViewModel Service { get; set; }

        public List<BusService> Services
        {
            get => _Services;
            set
            {
                _Services = value;
                RaisePropertyChanged(() => Services);
            }
        }

        /// <summary>
        /// A plain List, so adding stages in place raises nothing; a new list has to be assigned
        /// for bindings to see it.
        /// </summary>
        public List<FareLocation> Locations
        {
            get => _Locations;
            set
            {
                _Locations = value;
                RaisePropertyChanged(() => Locations);
            }
        }

        public FareLocation Origin
        {
            get => _Origin;
            set
            {
                _Origin = value;
                RaisePropertyChanged(() => Origin);
            }
        }

        public FareLocation Destination
        {
            get => _Destination;
            set
            {
                _Destination = value;
                RaisePropertyChanged(() => Destination);
            }
        }

        /// <summary>
        /// Being observable, rows added or removed in place appear without a new assignment;
        /// replacing the whole collection goes through this setter.
        /// </summary>
        public ObservableCollection<FarePrice> Prices
        {
            get => _Prices;
            set
            {
                _Prices = value;
                RaisePropertyChanged(() => Prices);
            }
        }
    }
}
