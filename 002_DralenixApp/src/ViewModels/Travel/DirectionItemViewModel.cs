/*
 * Models one direction of a bus service for display and mapping. The full set of journey patterns
 * is held in Patterns, and both the pattern list for this direction and DirectionRef are derived
 * from it on every read. One constructor builds a list entry from service data and route section
 * ids. Another builds a map entry from the parent service, waypoint coordinates and groups, and
 * swaps origin and destination for outbound. Only Patterns, LiveBuses and IsActive raise change
 * notifications.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dralenix.App.Controls;
using Dralenix.App.Extensions;
using Dralenix.App.Services.Models.ApiV2.Request;
using Xamarin.Forms.Maps;
using Dralenix.App.Services.Models.Api.Response.NextStop;

namespace Dralenix.App.ViewModels.Travel
{
    public class DirectionItemViewModel : BaseViewModelExtendable
    {
        private ServiceBaseItem _Patterns;

        public ServiceBaseItem Patterns
        {
            get { return _Patterns; }
            set
            {
                _Patterns = value;
                RaisePropertyChanged(() => Patterns);
                // JourneyPatternsInThisDirection is computed from Patterns, so bindings to it are
                // told to refresh too.
                RaisePropertyChanged(() => JourneyPatternsInThisDirection);
            }
        }

        public List<JourneyPatternWithServiceDirection> JourneyPatternsInThisDirection
        {
            get
            {
                // Patterns must be set before this getter is read.
                var directionalJourneyPatterns = Patterns.JourneyPatterns.Where(p => p.JourneyPatterns.Any(s => s.Direction == Direction));
                var localities = directionalJourneyPatterns.Select(x => x.Localities);
                // This is true only when no two matching groups have equal Localities under that
                // type's default equality. The flag is passed to every entry.
                var useLocalities = localities.Distinct().SequenceEqual(localities);

                // Entries are then reduced on LocalityOrNames, and a new list is built on every
                // read.
                return directionalJourneyPatterns
                    .Select(x => new JourneyPatternWithServiceDirection(this.ServiceItem, x, useLocalities))
                    .DistinctByProperty(s => s.LocalityOrNames)
                    .ToList();
            }
        }

        /// <summary>
        /// A public field, so assigning it raises no change notification.
        /// </summary>
        public BusServiceItemViewModel ServiceItem;

        public DirectionItemViewModel()
        {

        }

        public DirectionItemViewModel(BusServiceItemViewModel serviceItem)
        {
            ServiceItem = serviceItem;
        }

        public DirectionItemViewModel(string stopName, DirectionEnum direction, ServiceBaseItem patterns, BusServiceItemViewModel serviceItem, List<int> dralenixRouteRefs, string timetablePdf)
        {
            Name = stopName;
            Direction = direction;
            Patterns = patterns;
            ServiceItem = serviceItem;
            JourneyPatternSectionIds = dralenixRouteRefs;
            TimetablePdf = timetablePdf;
        }

        /// <summary>
        /// This finds the first group that shares any route section id with this direction and
        /// returns its first inner pattern's direction as text. It needs Patterns and
        /// JourneyPatternSectionIds to be set.
        /// </summary>
        public string DirectionRef => Patterns.JourneyPatterns.FirstOrDefault(x => x.DraleNixRouteRefs.Any(s => JourneyPatternSectionIds.Contains(s))).JourneyPatterns.FirstOrDefault().Direction.ToString();

        public int Id { get; set; }
        public string Name { get; set; }
        public string TimetablePdf { get; set; }

        public List<int> JourneyPatternSectionIds { get; set; }

        public string LocalName { get; set; }

        private int _LiveBuses;
        public int LiveBuses
        {
            get { return _LiveBuses; }
            set
            {
                _LiveBuses = value;
                RaisePropertyChanged(() => LiveBuses);
            }
        }

        public DirectionItemViewModel(BusServiceItemViewModel serviceItem, List<WaypointItemModel> list, ObservableCollection<WaypointGroup> groups, DirectionEnum direction) : this()
        {
            ServiceItem = serviceItem;
            // For Outbound the service's origin and destination are swapped, and any other
            // direction keeps them as they are.
            Origin = direction == DirectionEnum.Outbound ? serviceItem.Destination : serviceItem.Origin;
            Destination = direction == DirectionEnum.Outbound ? serviceItem.Origin : serviceItem.Destination;
            OperationalDescription = serviceItem.OperationalDescription;
            Direction = direction;
            Service = ServiceItem.Service;
            // The waypoint latitude and longitude pairs become map positions in list order.
            Waypoints = list.Select(p => new Position(p.Latitude, p.Longitude)).ToObservableCollection();
            WaypointGroups = groups;
        }

        public string Origin { get; private set; }
        public string Destination { get; private set; }
        public string OperationalDescription { get; private set; }
        public DirectionEnum Direction { get; private set; }
        public string Service { get; private set; }
        public ObservableCollection<Position> Waypoints { get; set; }
        public ObservableCollection<WaypointGroup> WaypointGroups { get; set; }

        private bool _IsActive { get; set; }
        public bool IsActive
        {
            get { return _IsActive; }
            set
            {
                _IsActive = value;
                RaisePropertyChanged(() => IsActive);
            }
        }
    }
}
