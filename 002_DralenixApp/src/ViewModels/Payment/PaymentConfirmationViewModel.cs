using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.ViewModels.Payment
{
    /// <summary>
    /// The outcome of a payment, as the server reports it for the payment's token.
    /// </summary>
    public class PaymentConfirmationViewModel : BaseViewModelExtendable
    {
        private PaymentOrderModel _Order;

        public PaymentOrderModel Order
        {
            get => _Order;
            set
            {
                _Order = value;
                RaisePropertyChanged(() => Order);
            }
        }
    }
}
