/*
 * Represents one bus service as a bindable collection of direction view models, together with the
 * service's display, operator, booking and timetable details. The constructor that takes a
 * ServiceBaseItem copies its fields and then adds one DirectionItemViewModel for each distinct
 * direction found in its journey patterns. Each of those direction items gets this object as its
 * parent. The static Convert factories fill only scalar fields and add no directions. Relative
 * timetable links are turned into absolute ones only when a host name is supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dralenix.App.Extensions;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.Api.Response.NextStop;
using Dralenix.App.Services.Models.ApiV2.Request;
using Dralenix.App.Utils;

namespace Dralenix.App.ViewModels.Travel
{
    public class BusServiceItemViewModel : BindableObservableCollection<DirectionItemViewModel>
    {
        public BusServiceItemViewModel()
        {

        }

        public BusServiceItemViewModel(ServiceBaseItem x)
        {
            Service = x.Name;
            Description = x.Display;
            Name = x.Name;
            Operator = x.Operator;
            JourneyPatternCount = x.JourneyPatternCount;
            OperationalDescription = x.OperationalDescription;
            Destination = x.Destination;
            Origin = x.Origin;

            Id = x.Id;
            BookingOption = x.BookingOptions;
            LineId = x.LineId;
            TicketerCode = x.VehicleMonitoringCode;
            TimetablePdf = x.TimetablePdf;
            TimetableUrl = x.TimetableUrl;

            // A group's direction is read from the last inner pattern of that group; the distinct
            // directions are sorted in descending enum order, so directions are always added in
            // the same order whatever order the groups arrive in.
            var journeyPatternDirections = x.JourneyPatterns.Select(p => p.JourneyPatterns.LastOrDefault()).Select(s => s.Direction).Distinct().OrderByDescending(s=>s).ToList();

            foreach (var journeyPatternDirection in journeyPatternDirections)
            {
                // This filter matches any inner pattern, so a group whose last pattern had another
                // direction can still be picked up here.
                var jps = x.JourneyPatterns.Where(p=>p.JourneyPatterns.Any(s=>s.Direction == journeyPatternDirection));
                // Route section ids come from the first matching group only; later matching groups
                // contribute nothing here.
                List<int> journeyPatternSectionIds = jps.FirstOrDefault().DraleNixRouteRefs;
                // The direction's display name is the FullName of the last inner pattern of the
                // group with the most inner patterns, or null when none is found.
                var name = jps.Select(s=>s.JourneyPatterns).OrderByDescending(o=>o.Count).FirstOrDefault()?.LastOrDefault()?.FullName;

                // The whole ServiceBaseItem is handed on, and each direction filters it again by
                // its own direction.
                this.Add(new DirectionItemViewModel(name, journeyPatternDirection, x, this, journeyPatternSectionIds, x.TimetablePdf));
            }
        }

        public int Id { get; set; }
        public int LineId { get; set; }
        public string Service { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int LiveBuses { get; set; }

        public bool HasLiveInfo
        {
            // Live info counts as present when any one of live buses, a known next service time or
            // in-service status holds.
            get { return HasLiveBuses || NextService.HasValue || IsInService; }
        }

        /// <summary>
        /// A confusing name. This can mean that there is insufficient information available to your server; 
        /// sometimes true, regardless of the what the actual state of the live bus network is in that location.
        /// </summary>
        /// <value><c>true</c> if the client should assume the state of the live bus network is unknown; otherwise, <c>false</c>.</value>
        public bool HasLiveBuses { get; set; }
        public OperatorModel Operator { get; set; }

        public int JourneyPatternCount { get; set; }
        public string TicketerCode { get; set; }
        public string Origin { get; set; }
        public string Destination { get; set; }
        public string OperationalDescription { get; set; }
        public bool IsInService { get; set; }
        public DateTime? NextService { get; set; }
        public BookingOptionItem BookingOption { get; set; }

        public string TimetablePdf { get; set; }

        public string TimetableUrl { get; set; }

        private bool _IsSubscribed;
        public bool IsSubscribed
        {
            get { return _IsSubscribed; }
            set
            {
                _IsSubscribed = value;
                RaisePropertyChanged(() => IsSubscribed);
            }
        }

        private bool _IsSaved;
        public bool IsSaved
        {
            get { return _IsSaved; }
            set
            {
                _IsSaved = value;
                RaisePropertyChanged(() => IsSaved);
            }
        }

        public string FullyQualifiedTimetablePdf(string hostName) => EnsureFullyQualifiedUrl(TimetablePdf, hostName);

        public string FullyQualifiedTimetableUrl(string hostName) => EnsureFullyQualifiedUrl(TimetableUrl, hostName);

        /// <summary>
        /// // Workaround for 'misuse of pdf_path url' where it is was written relative.
        /// </summary>
        internal string EnsureFullyQualifiedUrl(string url, string hostName)
        {
            // A missing url or host gives an empty string rather than a partial link.
            if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(hostName))
                return string.Empty;

            // The "http" prefix check also passes https links through unchanged.
            if (url.StartsWith("http"))
                return url;

            // Both slash fixes give exactly one separator; url "a.pdf" with host "h/" becomes
            // "h/a.pdf".
            if (!url.StartsWith("/"))
                url = "/" + url;

            if (hostName.EndsWith("/"))
                hostName = hostName.Substring(0, hostName.Length - 1);
                
            return hostName + url;
        }

        /// <summary>
        /// Only the three text fields are set, and no directions are added.
        /// </summary>
        public static BusServiceItemViewModel Convert(LineDetails x)
        {
            return new BusServiceItemViewModel
            {
                Service = x.LineFriendlyName,
                Name = x.Origin + " to " + x.Towards,
                Description = x.Description
            };
        }

        /// <summary>
        /// BookingOption uses fixed CanBook and advance-hour values rather than values from the
        /// source. IsSaved is looked up in favourites by line name and region.
        /// </summary>
        public static BusServiceItemViewModel Convert(BusService x, int? regionId)
        {
            return new BusServiceItemViewModel
            {
                Id = x.Id,
                Service = x.LineName,
                LineId = x.LineId,
                Name = x.Origin + " to " + x.Destination,
                Origin = x.Origin,
                Destination = x.Destination,
                Description = x.ServiceDescription,
                LiveBuses = x.LiveBusDataCount,
                HasLiveBuses = x.HasLiveBusData,
                TicketerCode = x.TicketerCode,
                OperationalDescription = x.OperationalDescription,
                IsInService = x.IsInService,
                NextService = x.NextService,
                BookingOption = new BookingOptionItem()
                {
                    BookableOnly = x.BookableOnly,
                    CanBook = true,
                    HoursBeforeBookingAdvance = 15
                },
                TimetablePdf = x.TimetablePdf,
                TimetableUrl = x.TimetableUrl,
                IsSaved = Favourites.IsBusServiceSaved(x.LineName, regionId)
            };
        }
    }
}
