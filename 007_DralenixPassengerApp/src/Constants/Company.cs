/*
 * Supplies the fixed list of service regions, each with coordinates, a description, empty tags and
 * an operator code.
 */
using System.Collections.Generic;

using Dralenix.App.Services.Models;

namespace Dralenix.PassengerApp.Constants
{
    public class Company
    {
        /// <summary>
        /// Expression-bodied, so every access builds a fresh list, and a caller changing it does
        /// not affect later readers.
        /// </summary>
        public static List<Region> Regions => new List<Region>{
            // Heathrow
            new Region{
                Id = "",
                Name = "Heathrow area",
                Latitude = 51.471852,
                Longitude = -0.453789,
                Description = "For services in and around Heathrow airport",
                Tags = new List<Tag>(),
                OperatorCode = "TGM"
            },
        };
    }
}
