/*
 * Holds main page state. Only HasRegister raises a change on set; HasMultipleCompanies, Company
 * and Region are plain auto-properties. CompanyViewModel copies a CompanyInfo's name and
 * description.
 */
using Dralenix.App.Services.Models.Api.Response.NextStop;
using Dralenix.Companies;
using Xamarin.Forms;

namespace Dralenix.App.ViewModels
{
    public class MainPageViewModel : BaseViewModelExtendable
    {
        public MainPageViewModel()
        {
        
        }

        public bool HasMultipleCompanies { get; set; }

        public CompanyViewModel Company { get; set; }

        public RegionModel Region { get; set; }

        private bool _HasRegister;
        public bool HasRegister
        {
            get { return _HasRegister; }
            set
            {
                _HasRegister = value;
                RaisePropertyChanged(() => HasRegister);
            }
        }
    }

    public class CompanyViewModel
    {
        /// <summary>
        /// A null company yields null Name and Description instead of throwing, because both reads
        /// are null-conditional.
        /// </summary>
        public CompanyViewModel(CompanyInfo company)
        {
            Name = company?.Name;
            Description = company?.Description;
        }

        public string Name { get; set; }

        public string Description { get; set; }
    }
}
