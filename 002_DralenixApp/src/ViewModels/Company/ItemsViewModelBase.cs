using System.Collections.ObjectModel;

namespace Dralenix.App.ViewModels.Company
{
    /// <summary>
    /// A screen that lists items.
    /// </summary>
    public class ItemsViewModelBase<T> : BaseViewModelExtendable
    {
        private ObservableCollection<T> items;
        public ObservableCollection<T> Items
        {
            get => items;
            set
            {
                items = value;
                RaisePropertyChanged(() => Items);
            }
        }
    }

    /// <summary>
    /// A screen that lists items, one of which is the selected one.
    /// </summary>
    public class ItemsAndSelectedViewModelBase<T> : ItemsViewModelBase<T>
    {
        private T selected;
        public T Selected
        {
            get => selected;
            set
            {
                selected = value;
                RaisePropertyChanged(() => Selected);
            }
        }
    }

    /// <summary>
    /// A destination row of a region.
    /// </summary>
    public class DestinationItemViewModel : ExtendedBindableObject
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
