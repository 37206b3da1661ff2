/*
 * Declares list view models for regions and destinations that add nothing to their base.
 */
using Dralenix.App.ViewModels.Company;

namespace Dralenix.PassengerApp.ViewModels
{
    public class YourRegionViewModel
        : ItemsViewModelBase<RegionItemViewModel>
    {
    }

    public class YourDestinationViewModel
        : ItemsViewModelBase<DestinationItemViewModel>
    {
    }
}
