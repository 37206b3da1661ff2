/*
 * Holds the state of a group tickets view: a list of group items, a code string and a bus pass
 * flag. Each setter stores the value and then raises a property change notice, so bound views
 * refresh whenever a property is reassigned.
 */
using System.Collections.ObjectModel;
using Dralenix.App.Services.Models.Api.Response;
using Xamarin.Forms;

namespace Dralenix.App.ViewModels.Tickets
{
    public class GroupTicketsViewModel
        : BaseViewModelExtendable
    {
        private ObservableCollection<GroupResponseItem> _Items;
        private string _Code;
        private bool _HasBuspass;
        
        /// <summary>
        /// Only replacing the whole collection raises this notice; adding or removing items is
        /// reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<GroupResponseItem> Items
        {
            get => this._Items;
            set
            {
                this._Items = value;
                RaisePropertyChanged(() => Items);
            }
        }
        
        public string Code
        {
            get => this._Code;
            set
            {
                this._Code = value;
                RaisePropertyChanged(() => Code);
            }
        }
        
        public bool HasBuspass
        {
            get => this._HasBuspass;
            set
            {
                this._HasBuspass = value;
                RaisePropertyChanged(() => HasBuspass);
            }
        }
        
    }
}
