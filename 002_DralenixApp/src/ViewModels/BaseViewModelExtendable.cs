/*
 * Adds shared view-model state: four boolean flags and a Title. Each is stored in a backing field
 * whose setter then calls RaisePropertyChanged with a lambda naming the property, so bindings
 * refresh by name. Setters raise the change even when the new value equals the old one.
 * OnAppearing and OnDisappearing are virtual page-lifecycle hooks for derived view models.
 */
namespace Dralenix.App.ViewModels
{
    public class BaseViewModelExtendable : BaseCommands
    {
        private bool isLoading = false;
        public bool IsLoading
        {
            get
            {
                return isLoading;
            }
            set
            {
                isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        private bool isBusy = false;
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        private bool isDownloadingData = false;
        public bool IsDownloadingData
        {
            get
            {
                return isDownloadingData;
            }
            set
            {
                isDownloadingData = value;
                RaisePropertyChanged(() => IsDownloadingData);
            }
        }

        private bool isRefreshing = false;
        public bool IsRefreshing
        {
            get
            {
                return isRefreshing;
            }
            set
            {
                isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// Clears IsLoading whenever the page appears. An override that skips the base call keeps
        /// the previous value.
        /// </summary>
        public virtual void OnAppearing()
        {
            IsLoading = false;
        }

        public virtual void OnDisappearing()
        {
        }
    }
}
