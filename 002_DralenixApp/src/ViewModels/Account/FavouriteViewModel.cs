/*
 * Holds the user's saved bus stops and bus services as two bindable collections, which a page
 * fills and then shows.
 */
using System.Collections.ObjectModel;
using Dralenix.App.ViewModels.Travel;

namespace Dralenix.App.ViewModels.Account
{
    /// <summary>
    /// The saved stops and services of the current region.
    /// </summary>
    public class FavouriteViewModel : BaseViewModelExtendable
    {
        private ObservableCollection<BusStopModel> busStops;
        public ObservableCollection<BusStopModel> BusStops
        {
            get => busStops;
            set
            {
                // Only replacing the whole collection raises this notice, while adding or removing
                // stops is reported by the ObservableCollection itself.
                busStops = value;
                RaisePropertyChanged(() => BusStops);
            }
        }

        private ObservableCollection<BusServiceModel> services;
        public ObservableCollection<BusServiceModel> Services
        {
            get => services;
            set
            {
                services = value;
                RaisePropertyChanged(() => Services);
            }
        }
    }
}
