/*
 * Response shapes for bus services in a region. A region holds its services, and each service has
 * an operator, journey patterns, booking options and timetable links. The file also holds region
 * lists and rail stations. RegionModel's copy constructor copies a chosen set of fields and turns
 * the nullable flags into definite booleans. UserTokenModel adds a user id to the V2 token type.
 */
using System;
using System.Collections.Generic;
using Dralenix.App.Services.Models.ApiV2.Request;

namespace Dralenix.App.Services.Models.Api.Response.NextStop
{
    public class NextStopServicesModel
    {
        public RegionModel Region { get; set; }
        /// <summary>
        /// Typed as IEnumerable, so if a deferred query is assigned, each enumeration runs it
        /// again.
        /// </summary>
        public IEnumerable<ServiceBaseItem> Items { get; set; }
    }

    public class ServiceBaseItem
    {
        public int Id { get; set; }

        public int LineId { get; set; }

        /// <summary>
        /// Service number
        /// <example>12A</example>
        /// </summary>
        public string Name { get; set; }

        public string Origin { get; set; }

        public string Destination { get; set; }

        public string Display { get; set; }

        public OperatorModel Operator { get; set; }

        /// <summary>
        /// Stored apart from JourneyPatterns, so nothing here keeps the count in step with the
        /// list.
        /// </summary>
        public int JourneyPatternCount { get; set; }

        /// <summary>
        /// Each entry is a JourneyPattern, whose display strings are built from its stop list.
        /// </summary>
        public List<JourneyPattern> JourneyPatterns { get; set; }

        public string OperationalDescription { get; set; }

        public int? LiveOperatorServiceLineId { get; set; }

        public string VehicleMonitoringCode { get; set; }

        public string TimetablePdf { get; set; }

        public string TimetableUrl { get; set; }

        /// <summary>
        /// Booking flags and hour limits for the service. The hour limits are nullable, unlike the
        /// flags, so they can be left out.
        /// </summary>
        public BookingOptionItem BookingOptions { get; set; }

        public ServiceRunByModel RunBy { get; set; }
    }

    public class ServiceItem : ServiceBaseItem
    {

    }

    public class BookingOptionItem
    {
        public bool BookableOnly { get; set; }

        public bool CanBook { get; set; }

        public int? HoursBeforeBookingAdvance { get; set; }

        public int? HoursCanBookInAdvance { get; set; }

        public bool Request { get; set; }
    }

    public class OperatorModel
    {
        public string NationalOperatorCode { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Set to "Red" at construction, so a payload without this field keeps it. Assigning null
        /// replaces the default.
        /// </summary>
        public string ColorPrimary { get; set; } = "Red";

        public string Website { get; set; }

        public string DraleNixUrl { get; set; }

        public string Logo { get; set; }
    }

    public class RegionResponseModel
    {
        public IEnumerable<RegionModel> Items { get; set; }
    }

    public class RegionModel
    {
        public RegionModel()
        {

        }

        /// <summary>
        /// Copies some fields only: Description and RunBy are not copied and stay null. List fields
        /// are assigned, not cloned, so both regions share the same lists.
        /// </summary>
        public RegionModel(RegionModel r)
        {
            Id = r.Id;
            Type = r.Type;
            Name = r.Name;
            Country = r.Country;
            PrimaryColor = r.PrimaryColor;
            Image = r.Image;
            ImageInverse = r.ImageInverse;
            ImageFeatured = r.ImageFeatured;
            RailStations = r.RailStations;
            DisplayName = r.DisplayName;
            Destinations = r.Destinations;
            ImageMasthead = r.ImageMasthead;
            // Comparing with == true turns null into false, so a source HasPin of null gives false
            // in the copy.
            HasPin = r.HasPin == true;
            HasBookableService = r.HasBookableService == true;
            TwitterHandle = r.TwitterHandle;
            Location = r.Location;
        }
        public int Id { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public string Country { get; set; }

        public string ImageMasthead { get; set; }

        public string Image { get; set; }

        public string ImageInverse { get; set; }

        public string ImageFeatured { get; set; }

        public List<RailModel> RailStations { get; set; }

        public List<DestinationModel> Destinations { get; set; }

        /// <summary>
        /// Nullable here, but a region built by the copy constructor always has true or false.
        /// </summary>
        public bool? HasPin { get; set; }

        public bool? HasBookableService { get; set; }

        public string TwitterHandle { get; set; }

        public string Type { get; set; }

        public string PrimaryColor { get; set; }

        public LatitudeLongitude Location { get; set; }
        
        /// <summary>
        /// Not copied by the copy constructor.
        /// </summary>
        public List<ServiceRunByModel> RunBy { get; set; }
    }

    public class ServiceRunByModel
    {
        public int Id { get; set; }
        
        public string Name { get; set; }
        
        public string Image { get; set; }
    }
    
    public class RailModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public LatitudeLongitude Location { get; set; }
    }

    /// <summary>
    /// Inherits its token fields from the V2 TokenModel and adds the owning user's id.
    /// </summary>
    public class UserTokenModel : Services.Models.ApiV2.Response.TokenModel
    {
        public string UserId { get; set; }
    }
}
