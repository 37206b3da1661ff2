namespace Dralenix.App.ViewModels.Payment
{
    /// <summary>
    /// The address of the hosted payment page a web view shows.
    /// </summary>
    public class PaymentsViewModel : BaseViewModelExtendable
    {
        private string _URL;

        public string URL
        {
            get => _URL;
            set
            {
                _URL = value;
                RaisePropertyChanged(() => URL);
            }
        }
    }
}
