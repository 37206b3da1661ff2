/*
 * Holds a list of DralenixPin records, each pairing an id with a vehicle reference and a line
 * name. The list starts empty rather than null.
 */
using System.Collections.Generic;
using Xamarin.Forms.Maps;

namespace Dralenix.App.Controls
{
    public class DralenixMap
    {

        public DralenixMap()
        {
            Buses = new List<DralenixPin>();
        }

        public List<DralenixPin> Buses { get; set; }

    }

    public class DralenixPin
    {

        public DralenixPinType Id { get; set; }

        public string VehicleRef { get; set; }

        public string LineName { get; set; }

    }
}
