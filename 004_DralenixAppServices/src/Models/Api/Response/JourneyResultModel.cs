/*
 * Holds the outcome of one journey search: the requested addresses and travel date and time, the
 * candidate routes, the start and finish points, suggested patterns near each end, and flags that
 * shape how results are shown.
 */
using System;
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class JourneyResultModel
    {
        /// <summary>
        /// Only Routes is created up front. Both suggested-route lists stay null until assigned.
        /// </summary>
        public JourneyResultModel()
        {
            Routes = new List<JourneyPlanner>();
        }

        public string FromAddress { get; set; }
        public string ToAddress { get; set; }
        public DateTime DateOfTravel { get; set; }
        /// <summary>
        /// The hour and minute of travel are stored apart from DateOfTravel, so code building a
        /// departure time must combine them itself.
        /// </summary>
        public int HourOfTravel { get; set; }
        public int MinuteOfTravel { get; set; }
        public List<JourneyPlanner> Routes { get; set; }
        public LatitudeLongitude StartLocation { get; set; }
        public LatitudeLongitude FinishLocation { get; set; }
        public bool JourneyFaresResult { get; set; }
        public bool CompanyHasMyDraleNix { get; set; }
        public string BusStops { get; set; }
        public List<BusJourneyPatterns> StartSuggestedRoutes { get; set; }
        public List<BusJourneyPatterns> FinishSuggestedRoutes { get; set; }
        public string Guid { get; set; }
        public string Operators { get; set; }
        public bool IsBetterToWalk { get; set; }
        public bool IsBankHoliday { get; set; }
        public bool DrawOnRoad { get; set; }

    }

}
