/*
 * Presents one company as a bindable list item whose Name, Description and ItemSelected setters
 * raise property-change notifications for the view. Selecting an item through SelectedCommand
 * stores that item's Id as the app's current company in the settings service and then calls the
 * app's Authorize.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Dralenix.App.ViewModels;
using Dralenix.Companies.Models;
using Xamarin.Forms;

namespace Dralenix.PassengerApp.ViewModels
{
    public class CompanyItemViewModel : ExtendedBindableObject
    {
        bool _ItemSelected;
        string _Name;
        string _Description;

        /// <summary>
        /// Each setter stores the value and raises a change notification, even when the new value
        /// equals the old one.
        /// </summary>
        public bool ItemSelected
        {
            get { return _ItemSelected; }
            set
            {
                _ItemSelected = value;
                base.RaisePropertyChanged(() => ItemSelected);
            }
        }

        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                base.RaisePropertyChanged(() => Name);
            }
        }

        public CompanyEnum Id { get; set; }

        public CompanyItemViewModel()
        {
        }

        public CompanyItemViewModel(CompanyEnum id, String name, String description)
        {
            Id = id;
            Name = name;
            Description = description;
        }

        public string Description
        {
            get { return _Description; }
            set
            {
                _Description = value;
                base.RaisePropertyChanged(() => Description);
            }
        }

        /// <summary>
        /// A new Command is built on every read, and it acts on the item passed as the command
        /// parameter rather than on this instance.
        /// </summary>
        public ICommand SelectedCommand => new Command<CompanyItemViewModel>(async (r) => { await SelectedCommandAsync(r); });

        public async Task SelectedCommandAsync(CompanyItemViewModel r)
        {
            // The company is saved before Authorize is called.
            Dralenix.PassengerApp.App.Current.SettingsService.Company = r.Id;
            Dralenix.PassengerApp.App.Current.Authorize();
        }
    }
}
