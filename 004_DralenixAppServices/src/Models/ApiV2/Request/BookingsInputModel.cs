/*
 * Request body that wraps one or more BookingInputModel entries in an Objects list. Each entry
 * carries a date, pickup and dropoff codes, line, direction, passenger count and ticket and fare
 * id lists.
 */
using System.Collections.Generic;
using System.Linq;

namespace Dralenix.App.Services.Models.ApiV2.Request
{
    public class BookingsInputModel
    {
        /// <summary>
        /// Leaves Objects null, so the list must be assigned before it is enumerated.
        /// </summary>
        public BookingsInputModel()
        {
        
        }
        /// <summary>
        /// Calling this with no arguments gives an empty list rather than null.
        /// </summary>
        public BookingsInputModel(params BookingInputModel[] tempBooking)
        {
            Objects = tempBooking.ToList();
        }

        public List<BookingInputModel> Objects { get; set; }
    }


    public class BookingInputModel
    {
        public System.DateTime Date { get; set; }

        public string PickupAtcocode { get; set; }
        public string DropoffAtcocode { get; set; }
        /// <summary>
        /// Nullable, so it can stay unset, which is distinct from false.
        /// </summary>
        public bool? Request { get; set; }
        
        public string Direction { get; set; }
        public int LineId { get; set; }
        public int Passengers { get; set; }
        public List<int> Tickets { get; set; }
        public List<int> Fares { get; set; }
    }
}
