/*
 * Converts a list of RssModelModel entries into ServiceUpdateViewModel rows in an
 * ObservableCollection. Each row copies the title, the When text, the description and the titles
 * of affected services.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.ViewModels
{
    public class ServiceUpdatesViewModel : BaseViewModelExtendable
    {
        public ServiceUpdatesViewModel(List<RssModelModel> items)
        {
            // A null list leaves Items null rather than empty, so bindings see no collection.
            if (items != null)
                Items = new ObservableCollection<ServiceUpdateViewModel>(items.Select(x => new ServiceUpdateViewModel(x)).ToList());
        }

        public ObservableCollection<ServiceUpdateViewModel> Items { get; set; }
    }

    public class ServiceUpdateViewModel : BaseViewModelExtendable
    {
        public ServiceUpdateViewModel()
        {
            
        }

        public ServiceUpdateViewModel(RssModelModel x)
        {
            Title = x.Title;
            SubTitle = x.When;
            // AffectedServices stays null, not an empty list, when the source list is null or
            // empty.
            if (x.AffectedServices != null && x.AffectedServices.Any())
            {
                AffectedServices = x.AffectedServices.Select(a => a.Title).ToList();
            }
            Description = x.Description;
        }

        /// <summary>
        /// This hides the base class's notifying Title with a plain auto-property.
        /// </summary>
        public string Title { get; set; }

        public string SubTitle { get; set; }

        public List<string> AffectedServices { get; set; }

        public string Description { get; set; }
    }
}
