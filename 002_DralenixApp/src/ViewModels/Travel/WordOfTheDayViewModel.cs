/*
 * Exposes a bindable collection of WordOfTheDayItem entries that starts empty. Replacing Items
 * raises a change, while adds and removes are reported by the collection itself.
 */
using System.Collections.ObjectModel;
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.ViewModels;
using Xamarin.Essentials;

namespace Dralenix.App.ViewModels.Travel
{
    public class WordOfTheDayViewModel : BaseViewModelExtendable
    {
        public WordOfTheDayViewModel()
        {
            // The collection is assigned through the setter, so Items is never null after
            // construction.
            this.Items = new ObservableCollection<WordOfTheDayItem>();
        }

        private ObservableCollection<WordOfTheDayItem> _items;
        public ObservableCollection<WordOfTheDayItem> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }
    };
}
