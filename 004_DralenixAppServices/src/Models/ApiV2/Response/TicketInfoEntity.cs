/*
 * Ticket and fare details for display: name, fare, decimal price, optional validity dates,
 * colours, terms, image and banner. HasTheme has no setter and is computed on every read from
 * Theme.
 */
using System;
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public class TicketInfoEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Fare { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// Both dates are nullable, so a ticket may have neither bound set.
        /// </summary>
        public System.DateTime? StartDate { get; set; }
        public System.DateTime? EndDate { get; set; }
        public string PrimaryColour { get; set; }
        public string SecondaryColour { get; set; }
        public string ExternalCode { get; set; }
        public int ValidTimes { get; set; }
        public int MaximumPassengers { get; set; }
        public string Terms { get; set; }
        public string Description { get; set; }
        public ImageModel Image { get; set; }
        /// <summary>
        /// True for every Theme value except ThemeType.None, so setting Theme is the only way to
        /// change it.
        /// </summary>
        public bool HasTheme
        {
            get
            {
                return Theme != ThemeType.None;
            }
        }

        public ThemeType Theme { get; set; }
        public TicketFareBannerType Banner { get; set; }
    }
}
