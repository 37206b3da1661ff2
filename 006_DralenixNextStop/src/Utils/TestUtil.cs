/*
 * Builds fixed stop lists for trying the services by hand or in tests. Each getter returns a newly
 * built list, so the geofence state that WatcherService writes onto stops never carries over from
 * one read to the next. The lists differ in size and in whether they close into a loop the way
 * NextStopService detects one, with the last stop repeating the first's Atcocode.
 */
using System.Collections.Generic;
using Dralenix.NextStop.Models;

namespace Dralenix.NextStop.Utils
{
    /// <summary>
    /// Holds only static getters; nothing here keeps state.
    /// </summary>
    public class TestUtil
    {

        /// <summary>
        /// Nine stops with no repeated Atcocode, so NextStopService follows them as a one-way route
        /// and stays at index 8 once there, where NextStop returns null.
        /// </summary>
        public static List<BusStopModel> GetBustopModelsAroundOffice
        {
            get
            {
                // Store the result in a variable when the same stop objects must go to a service
                // and to later checks, because each read builds new objects.
                return new List<BusStopModel>()
                {
                    new BusStopModel { Atcocode = "450010666", Name = "The Vibe Bar", Location = new LocationModel { Lat = 51.521703, Lon =  -0.071798 } },
                    new BusStopModel { Atcocode = "450010920", Name = "Cerial Killer Cafe", Location = new LocationModel { Lat = 51.523926, Lon =  -0.071476 } },
                    new BusStopModel { Atcocode = "450010914", Name = "Brew dog", Location = new LocationModel { Lat = 51.524674, Lon =  -0.072109 } },
                    new BusStopModel { Atcocode = "450026534", Name = "Sainsbury's Local", Location = new LocationModel { Lat = 51.524074, Lon =  -0.073529 } },
                    new BusStopModel { Atcocode = "450026533", Name = "Box park", Location = new LocationModel { Lat = 51.523640, Lon =  -0.075819 } },
                    new BusStopModel { Atcocode = "450026531", Name = "Great Eastern junction", Location = new LocationModel { Lat = 51.523006, Lon =  -0.077555 } },
                    new BusStopModel { Atcocode = "450026530", Name = "The Hawksmoor", Location = new LocationModel { Lat = 51.521464, Lon =  -0.075765 } },
                    new BusStopModel { Atcocode = "450026529", Name = "All Saints", Location = new LocationModel { Lat = 51.520335, Lon =  -0.074514 } },
                    new BusStopModel { Atcocode = "450010662", Name = "Chinese restaurant on right", Location = new LocationModel { Lat = 51.520275, Lon =  -0.072464 } },
                };
            }
        }

        /// <summary>
        /// Six stops whose Atcocodes are the first six of the previous list, so code keyed on
        /// Atcocode alone treats stops from the two lists as the same.
        /// </summary>
        public static List<BusStopModel> GetBustopModelsNearKelvin
        {
            get
            {
                return new List<BusStopModel>()
                {
                    new BusStopModel { Atcocode = "450010666", Name = "My house", Location = new LocationModel { Lat = 50.840188, Lon =  4.399102 } },
                    new BusStopModel { Atcocode = "450010920", Name = "Rue Gerard", Location = new LocationModel { Lat = 50.841148, Lon =  4.399182 } },
                    new BusStopModel { Atcocode = "450010914", Name = "Rue de l'Oultremont", Location = new LocationModel { Lat = 50.841577, Lon =  4.397956 } },
                    new BusStopModel { Atcocode = "450026534", Name = "Avenue d'Yser", Location = new LocationModel { Lat = 50.839823, Lon =  4.397736 } },
                    new BusStopModel { Atcocode = "450026533", Name = "Parc du Cinquantenaire", Location = new LocationModel { Lat = 50.839620, Lon =  4.399567 } },
                    new BusStopModel { Atcocode = "450026531", Name = "Rue des Tongres", Location = new LocationModel { Lat = 50.840634, Lon =  4.400792 } },
                };
            }
        }

        /// <summary>
        /// Six stops whose last entry repeats the first's name and coordinates but not its
        /// Atcocode. The Atcocode-based loop checks in NextStopService therefore do not match, and
        /// the route is followed one way, ending where it began. At that shared point, a
        /// nearest-stop search within the cap picks index 0, since ties keep the earlier stop.
        /// </summary>
        public static List<BusStopModel> GetBustopModelsNearScott
        {
            get
            {
                return new List<BusStopModel>()
                {
                    new BusStopModel { Atcocode = "450010666", Name = "Corelliand and Holburne", Location = new LocationModel { Lat = 51.470259, Lon =  0.044239 } },
                    new BusStopModel { Atcocode = "450010920", Name = "Greenwich Rescue", Location = new LocationModel { Lat = 51.470768, Lon =  0.041206 } },
                    new BusStopModel { Atcocode = "450010914", Name = "Dursley Road", Location = new LocationModel { Lat = 51.469228, Lon =  0.037158 } },
                    new BusStopModel { Atcocode = "450026534", Name = "Hargood Road", Location = new LocationModel { Lat = 51.471548, Lon =  0.032179 } },
                    new BusStopModel { Atcocode = "450026533", Name = "Wrinklemarsh Road", Location = new LocationModel { Lat = 51.471997, Lon =  0.038972 } },
                    new BusStopModel { Atcocode = "450026531", Name = "Corelliand and Holburne", Location = new LocationModel { Lat = 51.470259, Lon =  0.044239 } },
                };
            }
        }


        /// <summary>
        /// Eight entries where the last repeats the first stop's Atcocode and coordinates, forming
        /// a loop: NextStopService wraps from index 7 back to 0, and while at the last index it
        /// uses index 1 as the following stop.
        /// </summary>
        public static List<BusStopModel> GetBustopModelsRombas
        {
            get
            {
                return new List<BusStopModel>()
                {
                    new BusStopModel { Atcocode = "1", Name = "Rue des Mageron", Location = new LocationModel { Lat = 49.252186, Lon =  6.090255 } },
                    new BusStopModel { Atcocode = "2", Name = "Les pompier", Location = new LocationModel { Lat = 49.251581, Lon =  6.088108  } },
                    new BusStopModel { Atcocode = "3", Name = "Rue Aunette", Location = new LocationModel { Lat = 49.251294, Lon =  6.084989 } },
                    new BusStopModel { Atcocode = "4", Name = "Rue de Guissebonne", Location = new LocationModel { Lat = 49.250206, Lon =  6.081235 } },
                    new BusStopModel { Atcocode = "5", Name = "Grand rue", Location = new LocationModel { Lat = 49.249648, Lon =  6.083609  } },
                    new BusStopModel { Atcocode = "6", Name = "Restaurant la cocarde", Location = new LocationModel { Lat = 49.250856, Lon =  6.088409 } },
                    new BusStopModel { Atcocode = "7", Name = "Rue de l'eglise", Location = new LocationModel { Lat = 49.251772, Lon =  6.091120  } },
                    new BusStopModel { Atcocode = "1", Name = "Rue des Mageron", Location = new LocationModel { Lat = 49.252186, Lon =  6.090255 } },
                };
            }
        }


    }
}
