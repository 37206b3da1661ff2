using System.Linq;
using System.Threading.Tasks;
using Dralenix.App.Utils;

namespace Dralenix.App.ViewModels.Travel
{
    /// <summary>
    /// The bus services of the user's region, searchable; a service can be saved as a favourite
    /// in that region.
    /// </summary>
    public class BusServicesViewModel : BaseBusServicesViewModel
    {
        /// <summary>
        /// Selecting marks the service; the page opens it.
        /// </summary>
        protected override Task SelectedServiceCommandAsync(BusServiceItemViewModel serviceItem)
        {
            SelectedService = serviceItem;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Saves the service in the user's region, or removes it when it is saved there already.
        /// </summary>
        protected override void ToggleSaveServiceCommandAsync(BusServiceItemViewModel serviceItem)
        {
            var regionId = new SettingsService().Region?.Id;
            var services = Favourites.BusServices;
            var saved = services.FirstOrDefault(x => x.Service == serviceItem.Service && x.RegionId == regionId);

            if (saved != null)
            {
                services.Remove(saved);
            }
            else
            {
                services.Add(new BusServiceModel(serviceItem, regionId));
            }

            Favourites.BusServices = services;
            serviceItem.IsSaved = saved == null;
        }
    }
}
