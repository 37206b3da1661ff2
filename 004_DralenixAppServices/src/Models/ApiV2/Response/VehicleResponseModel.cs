/*
 * Vehicle list response. Each Vehicle carries timing status, depots, features, accessibility, size
 * and occupancy, with two computed getters. LastCleanedHumanised turns LastCleaned into short
 * relative text. Occupancy hides a NotAvailable status behind null. Capacity is marked Obsolete,
 * so using it produces compiler warnings.
 */
using System;
using System.Collections.Generic;
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public class VehicleResponseModel
    {
        public List<Vehicle> Objects { get; set; }
    }

    public class Vehicle
    {
        /// <summary>
        /// Backing field for Occupancy. It holds whatever was set, including NotAvailable values.
        /// </summary>
        OccupancyItemModel _Occupancy;

        public Vehicle()
        {
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Ref { get; set; }
        public BusTimingsModel TimingStatus { get; set; }
        [Obsolete]
        public Capacity Capacity { get; set; }
        public DateTime? LastCleaned { get; set; }
        /// <summary>
        /// Compares against local DateTime.Now and is recomputed on every read.
        /// </summary>
        public string LastCleanedHumanised
        {
            get
            {
                if (LastCleaned != null)
                {
                    // The null check above makes this unwrap of the nullable value possible.
                    var dateTime = (DateTime)LastCleaned;
                    TimeSpan t = DateTime.Now - dateTime;
                    double totalMinutesAgo = t.TotalMinutes;
                    // A LastCleaned in the future gives a negative span, reported as "now!".
                    if (totalMinutesAgo < 0)
                        return "now!";

                    if (totalMinutesAgo > 1 && totalMinutesAgo < 2)
                        return "1 min ago";

                    if (totalMinutesAgo > 2 && totalMinutesAgo < 59)
                        return String.Format("{0} mins ago", (int)Math.Ceiling(totalMinutesAgo));

                    if (totalMinutesAgo > 59 && totalMinutesAgo < 1440)
                    {
                        // The result is a double that the cast truncates. 150 minutes gives 2.5
                        // and so "2 hours ago", while 61 minutes gives "1 hour ago".
                        var hours = Math.Floor(totalMinutesAgo) / 60;
                        var plural = (int)hours == 1 ? "" : "s";
                        return String.Format("{0} hour{1} ago", (int)hours, plural);
                    }

                    // Used for a day (1440 minutes) or more, e.g. "05/03/24" in dd/MM/yy form.
                    return dateTime.ToString("dd/MM/yy");
                }

                // Null when LastCleaned is unset.
                return null;
            }
        }

        public List<Depot> Depots { get; set; }
        public VehicleFeatureItemModel Features { get; set; }
        public AccessibilityItemModel Accessibility { get; set; }
        public VehicleSize Size { get; set; }
        public OccupancyItemModel Occupancy
        {
            get
            {
                // A NotAvailable status is reported as null, so callers only need one null check to
                // skip occupancy display.
                if (_Occupancy == null || _Occupancy.Status == VehicleOccupancy.NotAvailable) return null;
                return _Occupancy;
            }

            // The raw value is kept even when NotAvailable; only the getter hides it.
            set => _Occupancy = value;
        }
    }

    [Obsolete]
    public class Capacity
    {
        public int Seats { get; set; }
        public float FillUpPercentage { get; set; }
        public int Total { get; set; }
    }

    public class VehicleFeatureItemModel
    {
        public bool? HasWifi { get; set; }
        public bool? HasUSBChargingPort { get; set; }
        public bool? HasAudioAnnouncements { get; set; }
    }

    public class OccupancyItemModel
    {
        /// <summary>
        /// The capacity and occupancy counts are nullable, so each can be missing independently of
        /// Status.
        /// </summary>
        public int? SeatedCapacity { get; set; }
        public int? SeatedOccupancy { get; set; }
        public int? WheelchairCapacity { get; set; }
        public int? WheelchairOccupancy { get; set; }
        public VehicleOccupancy Status { get; set; }
    }

    public class AccessibilityItemModel
    {
        public bool? WheelchairRamp { get; set; }
        /// <summary>
        /// Nullable, like the fields above, so missing data stays distinct from false or zero.
        /// </summary>
        public int? WheelchairCapacity { get; set; }
    }

    public class Depot
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }


    public class  BusTimingsModel
    {
        public int Minutes { get; set; }
        public BusTimingStatus Status { get; set; }
    }
}
