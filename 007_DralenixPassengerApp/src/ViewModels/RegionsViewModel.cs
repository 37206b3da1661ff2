/*
 * Holds a list of region items and loads the regions to show. GetRegions fetches them from the API
 * and narrows them using the company configuration. The static List method then turns each
 * RegionModel into a RegionItemViewModel for binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dralenix.App;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.Api.Response.NextStop;
using Dralenix.App.ViewModels;
using Dralenix.App.ViewModels.Company;
using Dralenix.App.ViewModels.Notifications;
using Dralenix.Companies.Models;
using Dralenix.PassengerApp.Helpers;
using Xamarin.Forms;

namespace Dralenix.PassengerApp.ViewModels
{
    public class RegionsViewModel : ItemsAndSelectedViewModelBase<RegionItemViewModel>
    {
        /// <summary>
        /// This method is lazy through yield, so the items are built while the caller enumerates
        /// and are built again on each new enumeration.
        /// </summary>
        internal static IEnumerable<RegionItemViewModel> List(IEnumerable<RegionModel> items)
        {
            foreach (RegionModel region in items)
            {
                var model = new RegionItemViewModel
                {
                    Id = region.Id.ToString(),
                    Region = region.Name,
                    DisplayName = region.DisplayName,
                    Country = region.Country,
                    Image = region.Image,
                    ImageInverse = region.ImageInverse,
                    RailStations = region.RailStations,
                    Destinations = region.Destinations,
                    ImageMasthead = region.ImageMasthead,
                    HasPin = region.HasPin == true,
                    CanBookService = region.HasBookableService == true,
                    TwitterHandle = region.TwitterHandle
                };
                yield return model;
            }
        }

        /// <summary>
        /// The filters change the Items of the fetched response and return that same object. The
        /// type filter is applied first. Then RegionsToShow, when it has entries, keeps only the
        /// named regions and RegionsToIgnore is skipped. For example, with RegionsToShow =
        /// ["North"] and RegionsToIgnore = ["North"], North is kept.
        /// </summary>
        public static async Task<RegionResponseModel> GetRegions()
        {
            var regions = await App.Current.NextStopApiService.GetRegionsAsync();
            if (App.Current.CompanyConfiguration.RegionTypesToShow.Any())
                regions.Items = regions.Items.Where(x => App.Current.CompanyConfiguration.RegionTypesToShow.Contains(x.Type))
                    .ToList();
            if (App.Current.CompanyConfiguration.RegionsToShow.Any())
                regions.Items =
                    regions.Items.Where(x => App.Current.CompanyConfiguration.RegionsToShow.Contains(x.Name))
                        .ToList();
            else if (App.Current.CompanyConfiguration.RegionsToIgnore.Any())
                regions.Items =
                    regions.Items.Where(x => !App.Current.CompanyConfiguration.RegionsToIgnore.Contains(x.Name))
                        .ToList();
            return regions;
        }
    }
}
