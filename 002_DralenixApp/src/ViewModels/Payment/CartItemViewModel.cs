using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.ViewModels.Payment
{
    /// <summary>
    /// One line of the basket; Id is the line's, which the quantity and delete calls take.
    /// </summary>
    public class CartItemViewModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public int Quantity { get; set; }
        public decimal Total { get; set; }

        /// <summary>
        /// The line's total is its unit price times its quantity.
        /// </summary>
        public static CartItemViewModel Convert(OrderDetailsModel x)
        {
            return new CartItemViewModel
            {
                Id = x.Id,
                Name = x.Name,
                Image = x.Image,
                Quantity = x.Quantity,
                Total = x.Price * x.Quantity
            };
        }
    }
}
