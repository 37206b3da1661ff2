using System.Collections.ObjectModel;
using Dralenix.App.Services.Models.ApiV2.Response;

namespace Dralenix.App.ViewModels.Payment
{
    /// <summary>
    /// The basket as the server last sent it. The pages build a new one for each answer, so only
    /// the loading flag and the promo entry change while it is shown.
    /// </summary>
    public class CartViewModel : BaseViewModelExtendable
    {
        private string _PromoCodeEntry;

        public ObservableCollection<CartItemViewModel> Items { get; set; }
        public decimal Total { get; set; }
        public bool HasItems { get; set; }
        public bool BasketEmpty { get; set; }
        public string WarningMessage { get; set; }
        public bool HasMultipleProductInOrder { get; set; }
        public PromoCode PromoCode { get; set; }

        /// <summary>
        /// The code the user types in before applying it.
        /// </summary>
        public string PromoCodeEntry
        {
            get => _PromoCodeEntry;
            set
            {
                _PromoCodeEntry = value;
                RaisePropertyChanged(() => PromoCodeEntry);
            }
        }
    }
}
