/*
 * Describes the tickets offered for sale, grouped as bus tickets, mobile tickets and smartcards.
 * Each ticket type carries display, availability and date-window data. It also carries its fares,
 * each with a type, price, order and bus points.
 */
using System;
using System.Collections.Generic;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class TicketsViewModel
    {
        /// <summary>
        /// Only MobileTickets is created here. BusTickets and Smartcards stay null unless assigned,
        /// so callers must check them before enumerating.
        /// </summary>
        public TicketsViewModel()
        {
            MobileTickets = new List<TicketTypeViewModel>();
        }

        public List<TicketTypeViewModel> BusTickets { get; set; }
        public List<TicketTypeViewModel> MobileTickets { get; set; }
        public List<TicketTypeViewModel> Smartcards { get; set; }
        public bool HasImage { get; set; }
    }

    public class TicketTypeViewModel
    {
        public TicketTypeViewModel()
        {
            // Fares starts empty, so a type with no fares still enumerates safely.
            Fares = new List<TicketFaresViewModel>();
        }
        public int Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public string Icon { get; set; }
        public string Type { get; set; }
        public string Category { get; set; }
        public string Colour { get; set; }
        public string Colour2 { get; set; }
        public string Content { get; set; }
        public string Terms { get; set; }
        public List<TicketFaresViewModel> Fares { get; set; }
        public int Order { get; set; }
        public bool CanPurchase { get; set; }
        public string MobileTicketImage { get; set; }
        public int ValidLength { get; set; }
        public string ExternalTicketCode { get; set; }
        public int CompanyId { get; set; }
        public int BusPointsMax { get; set; }
        public bool Active { get; set; }
        /// <summary>
        /// A null value means no maximum is recorded. The same applies to StartDate and EndDate,
        /// which leave that side of the window open.
        /// </summary>
        public int? MaximumAvailable { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }

    }

    public class TicketFaresViewModel
    {
        public int Id { get; set; }
        public string Type { get; set; }
        public decimal Price { get; set; }
        public int Order { get; set; }
        public int BusPoints { get; set; }
        public int TicketTypeId { get; set; }
        public int? MaximumAvailable { get; set; }
    }
}
