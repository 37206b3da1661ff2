/*
 * Holds the name shown by a next-stop modal and notifies bound views when it changes.
 */
namespace Dralenix.App.ViewModels.Travel
{
    public class NextStopModalViewModel : BaseViewModelExtendable
    {

        string name;
        public string Name
        {
            get => name;
            set
            {
                name = value;
                RaisePropertyChanged(() => Name);
            }

        }

    }
}
