using System;
using System.Collections.Generic;
using System.Linq;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.ViewModels.Tickets
{
    /// <summary>
    /// A ticket on sale, or one fare of it. A plain holder with no change notification; the
    /// purchased-ticket view model adds its own.
    /// </summary>
    public class TicketViewModel
    {
        public int Id { get; set; }
        public int TripId { get; set; }
        public string Name { get; set; }
        public string Colour { get; set; }
        public string Colour2 { get; set; }
        public string Image { get; set; }
        public string Content { get; set; }
        public string Terms { get; set; }
        public decimal Price { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public bool SoldOut { get; set; }

        /// <summary>
        /// Null for a fare; the fares of a ticket otherwise.
        /// </summary>
        public List<TicketViewModel> Fares { get; set; }

        /// <summary>
        /// One entry per fare, named "ticket - fare", for the list that shows every fare on its
        /// own. Buying an entry buys that fare, so its Id is the fare's.
        /// </summary>
        public static IEnumerable<TicketViewModel> Convert(TicketTypeViewModel x)
        {
            return x.Fares.Select(f =>
            {
                var fare = Fare(x, f);
                fare.Name = $"{x.Name} - {f.Type}";
                return fare;
            });
        }

        /// <summary>
        /// The ticket with its fares, each named by its fare type. The ticket shows the price of
        /// its cheapest fare, and is sold out when it has no more to sell.
        /// </summary>
        public static TicketViewModel ConvertToFares(TicketTypeViewModel x)
        {
            var fares = x.Fares.Select(f => Fare(x, f)).ToList();
            return new TicketViewModel
            {
                Id = x.Id,
                Name = x.Name,
                Colour = x.Colour,
                Colour2 = x.Colour2,
                Image = x.Image,
                Content = x.Content,
                Terms = x.Terms,
                StartDate = x.StartDate,
                EndDate = x.EndDate,
                Price = fares.Any() ? fares.Min(f => f.Price) : 0,
                SoldOut = x.MaximumAvailable == 0,
                Fares = fares
            };
        }

        /// <summary>
        /// The fares a ticket detail lists.
        /// </summary>
        public static List<TicketViewModel> ConvertToFares(TicketViewModel x) => x.Fares;

        /// <summary>
        /// A fare with no limit on how many are available is never sold out.
        /// </summary>
        private static TicketViewModel Fare(TicketTypeViewModel x, TicketFaresViewModel f)
        {
            return new TicketViewModel
            {
                Id = f.Id,
                Name = f.Type,
                Colour = x.Colour,
                Colour2 = x.Colour2,
                Image = x.Image,
                Content = x.Content,
                Terms = x.Terms,
                StartDate = x.StartDate,
                EndDate = x.EndDate,
                Price = f.Price,
                SoldOut = f.MaximumAvailable == 0
            };
        }
    }
}
