/*
 * Models the journey patterns of a route: the ordered stops along a service, their route
 * references and waypoints, and helpers that build display strings. JourneyPattern builds a
 * comma-separated stop list from its JourneyPatternModel stops, adding localities to repeated
 * names, or it builds a list of distinct localities. The copy constructor shares the source's
 * lists and fixes the chosen label and direction at construction. JourneyPatternModel holds a
 * single stop and builds keys from name, locality and approximated coordinates. WaypointItemModel
 * parses coordinate strings.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Dralenix.App.Services.Helpers;
using Dralenix.App.Services.Models.ApiV2.Request;

namespace Dralenix.App.Services.Models.Api.Response.NextStop
{
    public class JourneyPattern
    {
        /// <summary>
        /// Starts with empty lists so the name getters can enumerate JourneyPatterns. Waypoints
        /// stays null.
        /// </summary>
        public JourneyPattern()
        {
            DraleNixRouteRefs = new List<int>();
            JourneyPatterns = new List<JourneyPatternModel>();

        }

        /// <summary>
        /// Assigns the source's list references instead of cloning them, so changes to a list show
        /// in both instances. LocalityOrNames is worked out once here and does not update if
        /// JourneyPatterns changes later.
        /// </summary>
        public JourneyPattern(JourneyPattern x, bool useLocalities = false)
        {
            DraleNixRouteRefs = x.DraleNixRouteRefs;
            JourneyPatterns = x.JourneyPatterns;
            Waypoints = x.Waypoints;

            LocalityOrNames = useLocalities ? Localities : Names;
            // With no stops, the null-conditional falls through to DirectionEnum.Unknown.
            Direction = JourneyPatterns.FirstOrDefault()?.Direction ?? DirectionEnum.Unknown;
        }

        public List<int> DraleNixRouteRefs { get; set; }

        public List<JourneyPatternModel> JourneyPatterns { get; set; }

        public List<WaypointItemModel> Waypoints { get; set; }


        /// <summary>
        /// Joins the non-null stop names with ", ". When a name repeats, each occurrence becomes
        /// "Locality Name" if another stop has that name with a different ATCO code. Example: names
        /// A, B, A, where the A stops have codes X and Y and localities P and Q, give "P A, B, Q
        /// A". If both A stops share one code, the names stay bare.
        /// </summary>
        public string Names
        {
            get
            {
                var names = NamesList;
                var result = names.ToList();

                // Distinct().SequenceEqual(names) holds only when no name occurs twice, and in
                // that case the plain join is returned.
                if (names.Distinct().SequenceEqual(names))
                {
                    return string.Join(", ", names);
                }

                for (var i = 0; i < names.Count(); i++)
                {
                    var name = names.ElementAt(i);
                    // The count covers the whole list, so every occurrence of a repeated name goes
                    // through the locality check, the first one included.
                    if (names.Count(x => x == name) > 1)
                    {
                        var current = JourneyPatterns.ElementAt(i);
                        // Looks for a stop with the same name at a different ATCO code. A stop
                        // that repeats with the same code keeps its bare name.
                        var other = JourneyPatterns.Find(p => p.Name == current.Name && p.AtcoCode != current.AtcoCode);
                        name = other == null ? current.Name : $"{current.Locality} {current.Name}";
                    }

                    result[i] = name;
                }

                return string.Join(", ", result);
            }
        }

        /// <summary>
        /// Joins the distinct non-null localities, so localities P, P, Q give "P, Q". When every
        /// stop has a null locality, it falls back to Names.
        /// </summary>
        public string Localities
        {
            get
            {
                var localities = LocalitityList.Distinct();


                if (localities.Count() > 0)
                {
                    return string.Join(", ", localities);
                }


                return Names;
            }
        }


        /// <summary>
        /// Stop names in stop order with null entries removed. Empty strings are kept.
        /// </summary>
        public List<string> NamesList
        {
            get
            {
                var result = JourneyPatterns.Select(x => x.Name).ToList();

                result.RemoveAll(x => x == null);

                return result;
            }
        }

        /// <summary>
        /// Stop localities with null entries removed. Empty strings are kept and count as a
        /// distinct value in Localities.
        /// </summary>
        public List<string> LocalitityList
        {
            get
            {
                var result = JourneyPatterns.Select(x => x.Locality).ToList();

                result.RemoveAll(x => x == null);

                return result;
            }
        }

        /// <summary>
        /// Set only by the copy constructor, to Localities or Names depending on useLocalities. The
        /// default constructor leaves it null.
        /// </summary>
        public string LocalityOrNames { get; set; }

        /// <summary>
        /// Gets the direction from one of the journey patterns
        /// as all patterns will contain the same direction.
        /// </summary>
        public DirectionEnum Direction { get; }
    }

    /// <summary>
    /// Wraps a copied pattern with a position. The base call leaves useLocalities false, so
    /// LocalityOrNames holds Names.
    /// </summary>
    public class JourneyPatternIndex : JourneyPattern
    {
        public JourneyPatternIndex(int index, JourneyPattern x) : base(x)
        {
            Index = index;
        }

        public int Index { get; set; }
    }

    public class JourneyPatternModel
    {
        public JourneyPatternModel()
        {

        }

        /// <summary>
        /// Copies the stop fields one by one into a new instance. StopType, BusStopType and
        /// TimingStatus are not copied and stay null.
        /// </summary>
        public JourneyPatternModel(JourneyPatternModel previous)
        {
            AtcoCode = previous.AtcoCode;
            Name = previous.Name;
            Locality = previous.Locality;
            Bearing = previous.Bearing;
            Indicator = previous.Indicator;
            Location = previous.Location;
            Direction = previous.Direction;
            StationCode = previous.StationCode;
            GeoFenceIn = previous.GeoFenceIn;
            GeoFenceOut = previous.GeoFenceOut;
        }

        public string AtcoCode { get; set; }

        public string Name { get; set; }

        public string Locality { get; set; }

        public string Bearing { get; set; }

        public string Indicator { get; set; }

        public LatitudeLongitude Location { get; set; }

        public DirectionEnum Direction { get; set; }

        public string StationCode { get; set; }

        public int? GeoFenceIn { get; set; }

        public int? GeoFenceOut { get; set; }

        /// <summary>
        /// Builds a comma-separated key from name, locality and Location.Approx(4). The related key
        /// methods differ only in the argument they pass to Approx: 3, 4 or 6.
        /// </summary>
        public string ApproxOppositeBusStopCodeAndSelf()
        {
            return $"{Name},{Locality},{Location.Approx(4)}";
        }

        /// <summary>
        /// Same as the key above, but with Approx(6).
        /// </summary>
        public string ApproxOppositeBusStopCodeExcludeSelf()
        {
            return $"{Name},{Locality},{Location.Approx(6)}";
        }

        /// <summary>
        /// Name and locality only, so stops with the same name in the same locality share this key
        /// whatever their position.
        /// </summary>
        public string BusStopNameLocality()
        {
            return $"{Name},{Locality}";
        }

        /// <summary>
        /// Same key pattern with Approx(3).
        /// </summary>
        public string LocalSmallBusStopCode()
        {
            return $"{Name},{Locality},{Location.Approx(3)}";
        }

        /// <summary>
        /// Locality and Name  : Edinburgh, Haymarket
        /// </summary>
        public string FullName
        {
            // Returns an empty string when Name is null or empty, even if Locality is set.
            // Otherwise it joins the parts that are not empty, so a stop with no locality gives
            // just its name.
            get
            {
                if (string.IsNullOrEmpty(Name))
                {
                    return string.Empty;
                }

                var values = new[] { Locality, Name }.Where(x => !string.IsNullOrEmpty(x)).ToArray();


                return string.Join(", ", values);
            }
        }

        public string LocalityIndicatorOrBearing
        {
            get { return StringHelper.LocalityIndicatorOrBearing(Locality, Indicator, Bearing); }
        }

        /// <summary>
        /// Locality, name (Indicator)   : Edinburgh, Haymarket (Stop W)
        /// </summary>
        public string FullNameWithIndicator
        {
            // Adds the indicator in brackets only when it is not empty. With an empty Name and
            // Indicator "W", FullName is empty, so the result is " (W)".
            get
            {
                if (!string.IsNullOrEmpty(Indicator))
                {
                    return string.Format("{0} ({1})", FullName, Indicator);
                }

                return FullName;
            }
        }

        public string StopType { get; set; }

        public string BusStopType { get; set; }

        public string TimingStatus { get; set; }
    }

    public class WaypointItemModel
    {
        public WaypointItemModel()
        {

        }
        /// <summary>
        /// Parses both strings with the invariant culture, so a dot is the decimal separator and
        /// commas are allowed as thousands separators. A failed parse, null input included, leaves
        /// that coordinate at 0 instead of throwing.
        /// </summary>
        public WaypointItemModel(string latitude, string longitude)
        {

            double.TryParse(latitude, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var x);
            double.TryParse(longitude, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var y);

            Latitude = x;
            Longitude = y;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
