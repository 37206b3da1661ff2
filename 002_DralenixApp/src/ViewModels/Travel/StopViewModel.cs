/*
 * Holds two view models for the travel screens, both built on the saved-flag base.
 * BusStopListViewModel holds a service, its stops, its waypoints and its booking and subscription
 * state. It can tell whether a stop lies before the end of the route. JourneyViewModel holds a
 * service, its stops, its waypoints and a booking, and raises change notification when each of
 * them is set through its public property.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Dralenix.App.Extensions;
using Dralenix.App.Services.Models.Api.Response.NextStop;
using Xamarin.Forms.Maps;
using Dralenix.App.Services.Models.ApiV2.Request;

namespace Dralenix.App.ViewModels.Travel
{
    public class BusStopListViewModel : IsSavedViewModel
    {
        public BusStopListViewModel()
        {
            // BookingStatus starts as an empty model, so bindings never see null here.
            BookingStatus = new BookingModel();
        }
        public string Towards { get; set; }

        public BusServiceItemViewModel Service { get; set; }

        /// <summary>
        /// Items and Waypoints raise no change notification when replaced.
        /// </summary>
        public ObservableCollection<BusStopViewModel> Items { get; set; }
        public ObservableCollection<WaypointItemModel> Waypoints { get; set; }
        
        BookingModel _BookingStatus;
        public BookingModel BookingStatus
        {
            get { return _BookingStatus; }
            set
            {
                _BookingStatus = value;
                RaisePropertyChanged(() => BookingStatus);
            }
        }

        private bool isSubscribed;

        public bool IsSubscribed
        {
            get
            {
                return isSubscribed;
            }
            set
            {
                isSubscribed = value;
                this.RaisePropertyChanged(() => IsSubscribed);
            }
        }

        /// <summary>
        /// This is true when the stop's code appears more than once, as on a loop route, or when
        /// the last stop has another code. For codes A,B,A and item A it gives true; for A,B and
        /// item B it gives false. Items must be set.
        /// </summary>
        public bool IsItemBeforeLastStop(BusStopViewModel item)
        {
            return Items.Count(x => x.Atcocode == item.Atcocode) > 1
            || Items.LastOrDefault()?.Atcocode != item.Atcocode;
        }
    }

    public class JourneyViewModel : IsSavedViewModel
    {
        /// <summary>
        /// Assigning _Service directly skips the notification that the Service setter raises, and
        /// the same holds for _Waypoints and _Booking.
        /// </summary>
        public ServiceBaseItem _Service { get; set; }
        public ServiceBaseItem Service
        {
            get
            {
                return _Service;
            }
            set
            {
                _Service = value;
                this.RaisePropertyChanged(() => Service);
            }
        }

        private ObservableCollection<BusStopViewModel> _Items;

        public ObservableCollection<BusStopViewModel> Items
        {
            get { return _Items; }
            set
            {
                _Items = value;
                this.RaisePropertyChanged(() => Items);
            }
        }

        public ObservableCollection<WaypointItemModel> _Waypoints { get; set; }

        public ObservableCollection<WaypointItemModel> Waypoints
        {
            get { return _Waypoints; }
            set
            {
                _Waypoints = value;
                this.RaisePropertyChanged(() => Waypoints);
            }
        }

        public Booking.MyBookingViewModel _Booking { get; set; }
        public Booking.MyBookingViewModel Booking
        {
            get { return _Booking;}
            set { _Booking = value; RaisePropertyChanged(()=>this.Booking); }
        }
    }
}
