/*
 * Drives a historical occupancy map for one bus service. GetData loads the outbound and inbound
 * routes into Service as direction entries, and GetHistoricalOccupancy loads occupancy readings
 * for the selected Day. TimeChangedCommandAsync then colours the active direction's route by the
 * readings for the hour in Time, and DirectionChangedCommandAsync chooses which direction is
 * active. The two loaders share IsBusy as a guard, so a call made while the other is running
 * returns without doing anything. GetData must run first, because the colouring needs a direction
 * to work on.
 */
using Dralenix.App.Services.Extensions;
using System;
using Xamarin.Essentials;
using Dralenix.App.ViewModels;
using Dralenix.App.ViewModels.Travel;
using System.Threading.Tasks;
using Dralenix.App.Controls;
using Dralenix.App.Services.Models.Api.Response.NextStop;
using Dralenix.App.Services.Models.ApiV2.Request;
using Dralenix.App.Services.Models.ApiV2.Response;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;

namespace Dralenix.PassengerApp.ViewModels
{
    public class HistoricalOccupancyPageViewModel : BaseViewModelExtendable
    {
        BusServiceItemViewModel _Service { get; set; }
        public BusServiceItemViewModel Service
        {
            get { return _Service; }
            set { _Service = value; RaisePropertyChanged(() => Service); }
        }

        double _MinTime { get; set; }
        public double MinTime
        {
            get { return _MinTime; }
            set { _MinTime = value; RaisePropertyChanged(() => MinTime); }
        }

        double _MaxTime { get; set; }
        public double MaxTime
        {
            get { return _MaxTime; }
            set { _MaxTime = value; RaisePropertyChanged(() => MaxTime); }
        }

        public async Task GetData()
        {
            if (IsBusy)
                return;

            try
            {
                IsLoading = true;
                IsBusy = true;

                var currentRegion = App.Current.SettingsService.Region;

                // Both route requests start before either is awaited, so they run at the same
                // time; the boolean selects outbound (true) or inbound (false).
                var outbound = App.Current.ApiService.BusesOperatorServiceRouteOptional(Service.Service, currentRegion?.Name, true, Service.TicketerCode);
                var inbound = App.Current.ApiService.BusesOperatorServiceRouteOptional(Service.Service, currentRegion?.Name, false, Service.TicketerCode);

                // WhenAll returns results in argument order, so index 0 is outbound and index 1
                // inbound, which the loop below relies on.
                var response = await Task.WhenAll(outbound, inbound);

                // Existing directions are removed so that a repeated load replaces the route
                // instead of adding to it.
                Service.Clear();

                for (int i = 0; i < response.Count(); i++)
                {
                    var direction = i == 0 ? DirectionEnum.Outbound : DirectionEnum.Inbound;
                    // Waypoints with a zero latitude or longitude are dropped; a null WayPoints
                    // list stays null.
                    var waypoints = response[i].Result.WayPoints?.Select(s => new WaypointItemModel(s.Latitude, s.Longitude)).Where(z => z.Latitude != 0 && z.Longitude != 0).ToList();

                    Service.Add(new DirectionItemViewModel(Service, waypoints, WaypointGroup.Convert(waypoints), direction));
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsLoading = false;
                IsBusy = false;
            }
        }

        public HistoricalServiceDataResponseModel HistoricalData { get; set; }
        public async Task GetHistoricalOccupancy()
        {
            if (IsBusy)
                return;

            try
            {
                IsMapLoading = true;
                IsBusy = true;

                var currentRegion = App.Current.SettingsService.Region;

                // Occupancy is fetched for the outbound direction only, using the ticketer code,
                // region name and Day.
                var data = await App.Current.NextStopApiService.HistoricalOccupancy(Service.TicketerCode, currentRegion?.Name, Day, DirectionEnum.Outbound);

                HistoricalData = data;

                // Recolours the active route for the current Time as soon as the new data is
                // stored.
                TimeChangedCommandAsync();
            }
            catch (Exception)
            {
            }
            finally
            {
                IsMapLoading = false;
                IsBusy = false;
            }
        }

        double _Time { get; set; }
        /// <summary>
        /// Hour of day as a fractional number of hours; only its whole hour is used when matching
        /// readings.
        /// </summary>
        public double Time
        {
            get { return _Time; }
            set { _Time = value; RaisePropertyChanged(() => Time); }
        }

        string _Day { get; set; }
        public string Day
        {
            get { return _Day; }
            set
            {
                _Day = value;
                RaisePropertyChanged(() => Day);
            }
        }

        ObservableCollection<string> _Days { get; set; }
        public ObservableCollection<string> Days
        {
            get { return _Days; }
            set { _Days = value; RaisePropertyChanged(() => Days); }
        }

        bool _IsMapLoading { get; set; }
        public bool IsMapLoading
        {
            get { return _IsMapLoading; }
            set { _IsMapLoading = value; RaisePropertyChanged(() => IsMapLoading); }
        }

        public ICommand TimeChangedCommand => new Command(async () => await TimeChangedCommandAsync());
        public ICommand DirectionChangedCommand => new Command<DirectionItemViewModel>(async (DirectionItemViewModel item) => await DirectionChangedCommandAsync(item));

        private async Task TimeChangedCommandAsync()
        {
            // Matches on the whole hour only: Time 14.75 becomes 14:45, whose Hours is 14, so the
            // first set of readings timestamped in the 14:00 hour is chosen.
            var timeBasedData = HistoricalData.Data.Where(x => x.Key.TimeOfDay.Hours == TimeSpan.FromHours(Time).Hours).FirstOrDefault();

            var direction = Service.Where(x => x.IsActive).FirstOrDefault();

            if (timeBasedData.Value == null || direction == null)
                return;

            var vehicleMatches = direction.Waypoints.Select(x =>
            {
                // Pairs each waypoint with the occupancy of the nearest reading, using
                // great-circle distance in kilometres.
                var location = timeBasedData.Value.Select(d => Tuple.Create(d.Occupancy, Xamarin.Essentials.Location.CalculateDistance(d.Location.Latitude, d.Location.Longitude, x.Latitude, x.Longitude, DistanceUnits.Kilometers)))
                .OrderBy(l => l.Item2).FirstOrDefault();

                return Tuple.Create(x, location.Item1, location.Item2);
            });

            var waypointGroups = new ObservableCollection<WaypointGroup>();

            var group = new WaypointGroup();

            // Starting from NotAvailable, together with the HasItems check, keeps an empty group
            // from being added before the first waypoint.
            VehicleOccupancy last = VehicleOccupancy.NotAvailable;

            foreach(var vehicleMatch in vehicleMatches)
            {
                var current = vehicleMatch.Item2.Status;

                // Consecutive waypoints with the same status share a group: statuses Low, Low,
                // High, Low give three groups coloured Green, Red, Green.
                if(current != last && group.HasItems())
                {
                    waypointGroups.Add(group);
                    group = new WaypointGroup();
                }

                group.Add(vehicleMatch.Item1);

                // The colour is set again for every waypoint, but all waypoints in a group have
                // the same status, so it ends up matching that status.
                switch(current)
                {
                    case VehicleOccupancy.High:
                        group.Colour = "Red";
                        break;
                    case VehicleOccupancy.Medium:
                        group.Colour = "Orange";
                        break;
                    case VehicleOccupancy.Low:
                        group.Colour = "Green";
                        break;
                    default:
                        group.Colour = "Blue";
                        break;
                }
                
                last = current;
            }

            // The last group is never closed inside the loop, so it is added here.
            if (group.HasItems())
                waypointGroups.Add(group);

            // Replaces the active direction's groups as a whole, so the previous colouring is
            // discarded.
            direction.WaypointGroups = waypointGroups;
        }

        private async Task DirectionChangedCommandAsync(DirectionItemViewModel item)
        {
            // Clearing every direction first leaves only the one matching item's Direction active.
            Service.ForEach(x => x.IsActive = false);
            Service.First(x => item.Direction == x.Direction).IsActive = true;
        }
    }
}
