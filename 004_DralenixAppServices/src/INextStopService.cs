using Dralenix.App.Services.Models.Api.Response.NextStop;
using System;
using System.Threading.Tasks;

namespace Dralenix.App.Services
{
    /// <summary>
    /// Regions, services and journey patterns are addressed by int ids, unlike the string codes in
    /// IDraleNixService.
    /// </summary>
    public interface INextStopService
    {
        Task<RegionResponseModel> GetRegionsAsync(bool includeRunBy = false, string userId = null);
        Task<RegionModel> GetRegionAsync(int regionId, bool includeRunBy = false);
        /// <summary>
        /// Null date and canBook leave those arguments unset. Every include flag defaults to false.
        /// </summary>
        Task<NextStopServicesModel> GetServicesForRegionAsync(int regionId, DateTime? date = null, bool? canBook = null, bool includeRunBy = false, bool includeWaypoints = false);
        Task<ServiceItem> GetJourneyPatternsForRegionAndServiceAsync(int regionId, int serviceId);
        Task<ServiceItem> GetJourneyPatternAsync(int regionId, int serviceId, int journeyPatternId);
    }
}
