/*
 * Holds a stop's live departures board and a repeating staleness check. Departures gives the full
 * stored list when no Service is selected, and otherwise a filtered copy for that service name and
 * direction. StartTimer runs a three-second loop that sets NeedsFrefreshing once more than fifteen
 * seconds have passed since LastRefreshed, so the flag only makes sense if LastRefreshed is set
 * after each load. CancelTimer ends the loop. DepartureViewModel turns one API departure item into
 * display strings and values.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Dralenix.App.Extensions;
using System.Collections.ObjectModel;
using Dralenix.App.Location.Models;
using Dralenix.App.Services.Models.Api.Response.NextStop;
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.Services.Models.ApiV2.Request;
using Dralenix.App.Services.Utils;

namespace Dralenix.App.ViewModels.Travel
{
    public class DeparturesViewModel
    : IsSavedViewModel
    {
        private ObservableCollection<DepartureViewModel> _Departures;
        private bool isLoadingDepartures;
        private string _NoDepartures;

        public string Name { get; set; }
        public string Atcocode { get; set; }
        public string LocalityIndicatorOrBearing { get; set; }
        public LocationModel Location { get; set; }
        public ObservableCollection<DepartureViewModel> Departures
        {
            get
            {
                if (Service == null)
                    return this._Departures;

                // Builds a new collection on every read, so items added to the returned collection
                // are not kept. Example: Service.Service "12" and a Direction whose int value is 1
                // keep only departures with Service "12" and Direction 1.
                return this._Departures
                .Where(x => x.Service == Service.Service && x.Direction == (int)Direction)
                .ToObservableCollection();
            }
            set
            {
                this._Departures = value;
                RaisePropertyChanged(() => Departures);
            }
        }

        public bool IsLoadingDepartures
        {
            get => isLoadingDepartures;
            set
            {
                isLoadingDepartures = value;
                RaisePropertyChanged(() => IsLoadingDepartures);
            }
        }

        public string NoDepartures
        {
            get => _NoDepartures;
            set
            {
                _NoDepartures = value;
                RaisePropertyChanged(() => NoDepartures);
            }
        }

        public DateTime LastRefreshed { get; set; }

        public bool NeedsFrefreshing { get; set; }

        public bool IsTimerRunning { get; private set; } = false;
        public BusServiceItemViewModel Service { get; set; }
        public DirectionEnum Direction { get; set; }

        int timerGeneration;
        public void StartTimer()
        {
            IsTimerRunning = true;
            var generation = ++timerGeneration;

            // Each call starts another timer, and ends the one started before it. All running
            // timers stop once IsTimerRunning is false, because the callback's return value
            // decides whether it repeats.
            Device.StartTimer(new TimeSpan(0, 0, 3), () =>
            {
                // Example: if LastRefreshed was 16 seconds ago the gap exceeds 15 seconds and the
                // flag becomes true; at exactly 15 seconds it stays false, since the test is
                // strictly greater.
                NeedsFrefreshing = (DateTime.Now - LastRefreshed) > new TimeSpan(0, 0, 15);
                RaisePropertyChanged(() => NeedsFrefreshing);
                // LastRefreshed is announced on every tick even though its value is unchanged, so
                // bound views re-read it every three seconds.
                RaisePropertyChanged(() => LastRefreshed);

                // Example: after two StartTimer calls the first callback holds generation 1 while
                // the counter is 2, so it returns false on its next tick.
                return IsTimerRunning && generation == timerGeneration;
            });
        }

        public void CancelTimer()
        {
            // A running callback sees this on its next tick, at most three seconds later, and
            // returns false to stop.
            IsTimerRunning = false;
        }
    }

    public class DepartureViewModel
    {
        public DepartureViewModel()
        {

        }

        public DepartureViewModel(BusStopDepartureItemModel x)
        {
            // Service and Name both take the line name; Service is the value the Departures filter
            // compares against.
            this.Service = x.LineName;
            // Operator is a new empty model; the item supplies no operator data here.
            this.Operator = new OperatorModel();
            this.Name = x.LineName;
            this.Origin = x.Origin;
            this.Destination = x.Destination;
            // Cancelled departures get a null Time. Any other status gets the departure time
            // passed through DateTimeUtil.
            this.Time = (x.RealTimeStatus != BusTimingStatus.Cancelled) ? new DepartureTimeViewModel(DateTimeUtil.DepartureTime(x.DepartureTime)) : null;
            this.RealTime = x.RealTime;
            this.RealTimeMinutes = x.RealTimeMinutes;
            this.RealTimeStatus = x.RealTimeStatus;
            this.Towards = x.Towards;

            // Both are 24-hour HH:mm strings, estimated from DepartureTime and scheduled from
            // ScheduledDepartureTime, for example 14:05 against 14:00 for a five-minute delay.
            this.EstimatedTime = x.DepartureTime.ToString("HH:mm");
            this.ScheduledTime = x.ScheduledDepartureTime.ToString("HH:mm");
            this.Direction = x.Direction;
        }

        public string Name { get; set; }
        public string Origin { get; set; }
        public string Destination { get; set; }
        public int Direction { get; set; }
        public DepartureTimeViewModel Time { get; set; }
        public bool RealTime { get; set; }
        public BusTimingStatus RealTimeStatus { get; set; }
        public int? RealTimeMinutes { get; set; }

        public string Towards { get; set; }

        public string Service { get; set; }
        public OperatorModel Operator { get; set; }

        public string EstimatedTime { get; set; }
        public string ScheduledTime { get; set; }
    }
}
