using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Dralenix.App.Extensions;
using Dralenix.App.Resources;
using Xamarin.Forms;

namespace Dralenix.App.ViewModels.Travel
{
    /// <summary>
    /// Base view model for viewing available buses
    /// </summary>
    public abstract class BaseBusServicesViewModel : BaseViewModelExtendable
    {
        /// <summary>
        /// Replacing the whole collection notifies Items and FilteredItems, but adding to or
        /// removing from it raises no FilteredItems change, so a search stays stale until the
        /// search text or the collection is set again.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<BusServiceItemViewModel> _Items;

        /// <summary>
        /// Items
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<BusServiceItemViewModel> Items
        {
            // With no search text the getter returns this same collection and not a filtered copy,
            // so changes to it show directly in FilteredItems.
            get => _Items;
            set
            {
                _Items = value;
                RaisePropertyChanged(() => Items);
                // FilteredItems is computed from Items, so any new Items collection must also
                // notify FilteredItems for the bound list to refresh.
                RaisePropertyChanged(() => FilteredItems);
            }
        }

        /// <summary>
        /// Search String
        /// </summary>
        string _SearchString { get; set; }
        /// <summary>
        /// Search String
        /// </summary>
        public string SearchString
        {
            get => _SearchString;
            set
            {
                // Null and empty both become "", and the text is lowercased so that FilteredItems
                // can match without regard to case.
                _SearchString = string.IsNullOrEmpty(value) ? "" : value.ToLower();
                RaisePropertyChanged(() => SearchString);
                // FilteredItems depends on the search text, so every change to it must refresh the
                // filtered list.
                RaisePropertyChanged(() => FilteredItems);
            }
        }

        /// <summary>
        /// Filtered Items
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<BusServiceItemViewModel> FilteredItems =>
            string.IsNullOrEmpty(SearchString) ? _Items :
            _Items == null ? _Items : _Items.Where(x => (x.Name.ToLower() + x.Service.ToLower() + x.Description.ToLower()).Contains(SearchString))
            .ToObservableCollection();

        /// <summary>
        /// Selected Region
        /// </summary>
        public string SelectedRegion { get; set; }

        private BusServiceItemViewModel _SelectedService;
        /// <summary>
        /// Selected Service
        /// </summary>
        public BusServiceItemViewModel SelectedService
        {
            get => _SelectedService;
            set
            {
                // Raises a change even when the same item is set again, so a rebinding always
                // notifies.
                _SelectedService = value;
                RaisePropertyChanged(() => SelectedService);
            }
        }

        private bool _NoServices;
        /// <summary>
        /// No Services
        /// </summary>
        public bool NoServices
        {
            get => _NoServices;
            set
            {
                // Indicates that there are no services to show.
                _NoServices = value;
                RaisePropertyChanged(() => NoServices);
            }
        }

        private DateTime _Date;
        /// <summary>
        /// Date
        /// </summary>
        public DateTime Date
        {
            get => _Date;
            set
            {
                _Date = value;
                RaisePropertyChanged(() => Date);
            }
        }

        /// <summary>
        /// Whether push notifications are enabled
        /// </summary>
        public bool IsPushNotificationsEnabled { get; set; }

        /// <summary>
        /// Whether this services page is for the fare calculator
        /// </summary>
        public bool IsForFareCalculator { get; set; } = false;

        /// <summary>
        /// Search Command
        /// </summary>
        public ICommand SearchCommand => new Command<string>(async (query) => await SearchCommandAsync(query));

        /// <summary>
        /// Search Command
        /// </summary>
        async System.Threading.Tasks.Task SearchCommandAsync(string query)
        {
            // Routes through the SearchString setter so the lowercasing and the FilteredItems
            // refresh both apply to text from the command.
            SearchString = query;
        }

        /// <summary>
        /// Selected Service Command
        /// </summary>
        public ICommand SelectedServiceCommand => new Command<BusServiceItemViewModel>(
            async (item) => await SelectedServiceCommandAsync(item));

        /// <summary>
        /// Selected service command
        /// </summary>
        /// <param name="serviceItem"></param>
        protected abstract System.Threading.Tasks.Task SelectedServiceCommandAsync(BusServiceItemViewModel serviceItem);

        /// <summary>
        /// Toggle Save Service Command
        /// </summary>
        public ICommand ToggleSaveServiceCommand => new Command<BusServiceItemViewModel>(
            (item) => ToggleSaveServiceCommandAsync(item));

        /// <summary>
        /// Toggle save service command
        /// </summary>
        /// <param name="serviceItem"></param>
        protected abstract void ToggleSaveServiceCommandAsync(BusServiceItemViewModel serviceItem);

        private bool _StopsInZoomRange;
        /// <summary>
        /// Whether there are stops in the zoom range
        /// </summary>
        public bool StopsInZoomRange
        {
            get => _StopsInZoomRange;
            set
            {
                // Indicates whether any stops lie within the current zoom range.
                _StopsInZoomRange = value;
                RaisePropertyChanged(() => StopsInZoomRange);
            }
        }
    }
}
