/*
 * Declares list view models for companies and destinations. The company one adds a static mapper
 * that turns company models into item view models holding id, name and description.
 */
using System.Collections.Generic;
using Dralenix.App.ViewModels.Company;
using Dralenix.Companies;

namespace Dralenix.PassengerApp.ViewModels
{
    public class CompanysViewModel
        : ItemsAndSelectedViewModelBase<CompanyItemViewModel>
    {
        /// <summary>
        /// This is a lazy iterator, so each item is built only when the result is enumerated, and
        /// every model must carry a non-null Company.
        /// </summary>
        internal static IEnumerable<CompanyItemViewModel> List(
            List<CompanyModel> items)
        {
            foreach (var i in items)
            {
                yield return new CompanyItemViewModel(
                    i.Id,
                    i.Company.Name,
                    i.Company.Description);
            }
        }
    }

    public class DestinationViewModel
        : ItemsAndSelectedViewModelBase<DestinationItemViewModel>
    {
    }
}
