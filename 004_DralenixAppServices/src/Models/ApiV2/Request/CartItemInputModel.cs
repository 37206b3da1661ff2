/*
 * Cart request shapes keyed by TicketFareId: one with a Quantity, one with a RemoveAll flag, and a
 * wrapper listing quantity items in Objects.
 */
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.ApiV2.Request
{
    public class CartItemInputModel
    {
        public int TicketFareId { get; set; }
        public int Quantity { get; set; }
    }

    public class CartTicketItemInputModel
    {
        public int TicketFareId { get; set; }
        public bool RemoveAll { get; set; }
    }

    public class CartItemsInputModel
    {
        public List<CartItemInputModel> Objects { get; set; }
    }
}
