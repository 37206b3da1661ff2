/*
 * Holds a saved flag that raises change notification each time it is set.
 */
namespace Dralenix.App.ViewModels.Travel
{
    public class IsSavedViewModel : BaseViewModelExtendable
    {
        private bool isSaved;

        public bool IsSaved
        {
            get
            {
                return isSaved;
            }
            set
            {
                isSaved = value;
                this.RaisePropertyChanged(() => IsSaved);
            }
        }
    }
}
