/*
 * Turns a bus-stop position change into a NextStopResult and supplies fixed sample stop lists.
 * CalculateResult looks up the stop at the event's position and compares its name with the name
 * last spoken. It marks an announcement only when the event asks for one and the name differs, and
 * the result carries the current name so it can be passed back with the next event. DummyData
 * reads one of the TestData lists and wraps each stop as a BusStopViewModel, flagging the first
 * and last. The TestData properties build new lists on every read.
 */
using System;
using System.Collections.Generic;
using Dralenix.App.ViewModels.Travel;
using Dralenix.NextStop;
using Dralenix.NextStop.Models;

namespace Dralenix.App.Utils
{
    public class NextStopUtil
    {
        /// <summary>
        /// Returns null when the position is past the end of the list. Otherwise the result's
        /// CurrentBusStop is the stop at that position and its CurrentlySpokenStop is that stop's
        /// name.
        /// </summary>
        public static Models.NextStopResult CalculateResult(List<BusStopModel> busStops, NextStopChangeEvent e, string currentlySpokenStop)
        {
            // With 9 stops, Count - 1 is 8, so position 8 gives the last stop and position 9
            // returns null. With an empty list, Count - 1 is -1, so every non-negative position
            // returns null.
            if (e.CurrentPosition > busStops.Count - 1) return null;

            // Stays false when the stop at this position has the same name as the one already
            // spoken.
            var stopChanged = false;

            // Starts from the caller's spoken name, so the same value comes back when the stop has
            // not changed.
            var result = new Models.NextStopResult()
            {
                CurrentlySpokenStop = currentlySpokenStop
            };

            var model = busStops[e.CurrentPosition];

            // A change is found by Name with an ordinal string comparison, not by Atcocode. A null
            // spoken name against any non-null stop name counts as a change, and two different
            // stops with the same name do not.
            if (currentlySpokenStop != model.Name)
            {
                stopChanged = true;
                // Storing the new name means a caller that passes this value back with the next
                // event at the same stop gets stopChanged false, so each stop is flagged once.
                result.CurrentlySpokenStop = model.Name;
            }

            result.CurrentBusStop = model;
            // Copies the stored audio setting from Notifications, which reads false when nothing
            // has been saved.
            result.AudioAnnouncement = Notifications.AudioAnnouncementEnabled;

            // Both must hold. AnnounceChange true at a stop whose name equals currentlySpokenStop
            // gives false. AnnounceChange false at a new stop also gives false, though
            // CurrentlySpokenStop is still updated.
            result.AnounceMe = e.AnnounceChange && stopChanged;

            return result;
        }

        /// <summary>
        /// Returns view models in the same order as the chosen sample list, and the fourth argument
        /// to Convert is always true.
        /// </summary>
        public static List<BusStopViewModel> DummyData(bool nearFenmenix = false)
        {
            List<BusStopViewModel> busStopViewModels = new List<BusStopViewModel>();

            // Reading the property once gives one fresh list, which the loop then indexes;
            // nearFenmenix true takes the six-entry list, and false takes the nine-entry one.
            List<BusStopModel> busStops = nearFenmenix ? TestData.GetBusStopModelsNearFenmenix : TestData.GetBusStopModelsAroundOffice;

            for (int i = 0; i < busStops.Count; i++)
            {
                // i == 0 is true only for the first stop, and i + 1 == Count only for the last.
                // With the six-entry list, index 0 passes true, false and index 5 passes false,
                // true; a one-stop list would pass true for both.
                busStopViewModels.Add(BusStopViewModel.Convert(busStops[i], i == 0, i + 1 == busStops.Count, true));
            }

            return busStopViewModels;
        }

        /// <summary>
        /// Fixed sample stop lists. Each getter builds new BusStopModel and LocationModel objects
        /// every time it is read, so no instance is shared between reads.
        /// </summary>
        public static class TestData
        {
            /// <summary>
            /// Seven stops that return to the start: the first and last entries have the same
            /// Atcocode, name and coordinates.
            /// </summary>
            public static List<BusStopModel> BusStopModelsNearCynora
            {
                get
                {
                    // Entries are in stop order, and CalculateResult uses a position as an index
                    // here, so positions 0 and 6 both yield the first stop's name.
                    var busStopModels = new List<BusStopModel>()
                    {
                        new BusStopModel()
                        {
                            Atcocode = "450010666",
                            Name = "My house",
                            Location = new LocationModel()
                            {
                                Lat = 50.840188,
                                Lon = 4.399102
                            }
                        },

                        new BusStopModel()
                        {
                            Atcocode = "450010920",
                            Name = "Rue Gerard",
                            Location = new LocationModel()
                            {
                                Lat =  50.841148,
                                Lon =  4.399182
                            }
                        },
                        new BusStopModel()
                        {
                            Atcocode = "450010914",
                            Name = "Rue de l'Oultremont",
                            Location = new LocationModel()
                            {
                                Lat =  50.841577,
                                Lon =  4.397956
                            }
                        },
                        new BusStopModel()
                        {
                            Atcocode = "450026534",
                            Name = "Avenue d'Yser",
                            Location = new LocationModel()
                            {
                                Lat =  50.839823,
                                Lon =  4.397736
                            }
                        },
                        new BusStopModel()
                        {
                            Atcocode = "450026533",
                            Name = "Rue des Tongres (near bottom)",
                            Location = new LocationModel()
                            {
                                Lat =  50.839620,
                                Lon =  4.399567
                            }
                        },
                        new BusStopModel()
                        {
                            Atcocode = "450026531",
                            Name = "Rue des Tongres (near top)",
                            Location = new LocationModel()
                            {
                                Lat =  50.840634,
                                Lon =  4.400792
                            }
                        },
                        new BusStopModel()
                        {
                            Atcocode = "450010666",
                            Name = "My house",
                            Location = new LocationModel()
                            {
                                Lat = 50.840188,
                                Lon = 4.399102
                            }
                        }
                    };

                    return busStopModels;
                }
            }

            /// <summary>
            /// Seven entries. The second matches BusStopModelsNearCynora, and the next four are
            /// that list's third to sixth entries in reverse order. The first and last share name
            /// and coordinates but carry different Atcocode values.
            /// </summary>
            public static List<BusStopModel> BusStopModelsNearCynora2
            {
                get
                {
                    var busStopModels = new List<BusStopModel>()
                    {
                        new BusStopModel()
                        {
                            // CalculateResult matches on Name, so it treats this entry and the
                            // last one as the same stop despite their different Atcocode values.
                            Atcocode = "4510010666",
                            Name = "My house 2",
                            Location = new LocationModel()
                            {
                                Lat = 50.840188,
                                Lon = 4.399102
                            }
                        },
                        new BusStopModel()
                        {
                            Atcocode = "450010920",
                            Name = "Rue Gerard",
                            Location = new LocationModel()
                            {
                                Lat =  50.841148,
                                Lon =  4.399182
                            }
                        },
                        new BusStopModel()
                        {
                            Atcocode = "450026531",
                            Name = "Rue des Tongres (near top)",
                            Location = new LocationModel()
                            {
                                Lat =  50.840634,
                                Lon =  4.400792
                            }
                        },
                        new BusStopModel()
                        {
                            Atcocode = "450026533",
                            Name = "Rue des Tongres (near bottom)",
                            Location = new LocationModel()
                            {
                                Lat =  50.839620,
                                Lon =  4.399567
                            }
                        },
                        new BusStopModel()
                        {
                            Atcocode = "450026534",
                            Name = "Avenue d'Yser",
                            Location = new LocationModel()
                            {
                                Lat =  50.839823,
                                Lon =  4.397736
                            }
                        },
                        new BusStopModel()
                        {
                            Atcocode = "450010914",
                            Name = "Rue de l'Oultremont",
                            Location = new LocationModel()
                            {
                                Lat =  50.841577,
                                Lon =  4.397956
                            }
                        },
                        new BusStopModel()
                        {
                            Atcocode = "4500810666",
                            Name = "My house 2",
                            Location = new LocationModel()
                            {
                                Lat = 50.840188,
                                Lon = 4.399102
                            }
                        }
                    };

                    // Returned as built with seven entries, so CalculateResult accepts positions 0
                    // to 6 and returns null for 7 or more.
                    return busStopModels;
                }
            }

            /// <summary>
            /// Nine stops with distinct names, and the last entry differs from the first. DummyData
            /// uses this list when nearFenmenix is false.
            /// </summary>
            public static List<BusStopModel> GetBusStopModelsAroundOffice
            {
                get
                {
                    var busStopModels = new List<BusStopModel>()
                    {
                        new BusStopModel()
                        {
                            // These Atcocode strings reuse values found in
                            // BusStopModelsNearCynora, so the codes do not tell the lists apart.
                            Atcocode = "450010666",
                            Name = "The Vibe Bar",
                            Location = new LocationModel()
                                {
                                    Lat = 51.521703,
                                    Lon = -0.071798
                                }
                            },
                            new BusStopModel()
                            {
                                Atcocode = "450010920",
                                Name = "Cerial Killer Cafe",
                                Location = new LocationModel()
                                {
                                    Lat = 51.523926,
                                    Lon = -0.071476
                                }
                            },
                            new BusStopModel()
                            {
                                Atcocode = "450010914",
                                Name = "Brew dog",
                                Location = new LocationModel()
                                {
                                    Lat = 51.524674,
                                    Lon = -0.072109
                                }
                            },
                            new BusStopModel()
                            {
                                Atcocode = "450026534",
                                Name = "Sainsbury's Local",
                                Location = new LocationModel()
                                {
                                    Lat = 51.524074,
                                    Lon = -0.073529
                                }
                            },
                            new BusStopModel()
                            {
                                Atcocode = "450026533",
                                Name = "Box park",
                                Location = new LocationModel()
                                {
                                    Lat = 51.523640,
                                    Lon = -0.075819
                                }
                            },
                            new BusStopModel()
                            {
                                Atcocode = "450026531",
                                Name = "Great Eastern junction",
                                Location = new LocationModel()
                                {
                                    Lat = 51.523006,
                                    Lon = -0.077555
                                }
                            },
                            new BusStopModel()
                            {
                                Atcocode = "450026530",
                                Name = "The Hawksmoor",
                                Location = new LocationModel()
                                {
                                    Lat = 51.521464,
                                    Lon = -0.075765
                                }
                            },
                            new BusStopModel()
                            {
                                Atcocode = "450026529",
                                Name = "All Saints",
                                Location = new LocationModel()
                                {
                                    Lat = 51.520335,
                                    Lon = -0.074514
                                }
                            },
                            new BusStopModel()
                            {
                                Atcocode = "450010662",
                                Name = "Chinese restaurant on right",
                                Location = new LocationModel()
                                {
                                    Lat = 51.520275,
                                    Lon = -0.072464
                                }
                            }
                    };

                    // Nine entries, so CalculateResult accepts positions 0 to 8 with this list.
                    return busStopModels;
                }
            }

            /// <summary>
            /// Six entries that loop back: the first and last share name and coordinates but have
            /// different Atcocode values. DummyData uses this list when nearFenmenix is true.
            /// </summary>
            public static List<BusStopModel> GetBusStopModelsNearFenmenix
            {
                get
                {
                    // Entry order is the stop order that DummyData keeps when it builds view
                    // models.
                    var busStopModels = new List<BusStopModel>()
                    {
                        new BusStopModel()
                        {
                            Atcocode = "450010666",
                            Name = "Corelliand and Holburne",
                            Location = new LocationModel()
                            {
                                Lat = 51.470259,
                                Lon = 0.044239
                            }
                        },
                        new BusStopModel()
                        {
                            Atcocode = "450010920",
                            Name = "Greenwich Rescue",
                            Location = new LocationModel()
                            {
                                Lat = 51.470768,
                                Lon = 0.041206
                            }
                        },
                        new BusStopModel()
                        {
                            Atcocode = "450010914",
                            Name = "Dursley Road",
                            Location = new LocationModel()
                            {
                                Lat = 51.469228,
                                Lon = 0.037158
                            }
                        },
                        new BusStopModel()
                        {
                            Atcocode = "450026534",
                            Name = "Hargood Road",
                            Location = new LocationModel()
                            {
                                Lat = 51.471548,
                                Lon = 0.032179
                            }
                        },
                        new BusStopModel()
                        {
                            Atcocode = "450026533",
                            Name = "Wrinklemarsh Road",
                            Location = new LocationModel()
                            {
                                Lat = 51.471997,
                                Lon = 0.038972
                            }
                        },
                        new BusStopModel()
                        {
                            Atcocode = "450026531",
                            Name = "Corelliand and Holburne",
                            Location = new LocationModel()
                            {
                                Lat = 51.470259,
                                Lon = 0.044239
                            }
                        }
                    };

                    // DummyData turns each of these six entries into a view model and flags the
                    // last one as final.
                    return busStopModels;
                }
            }
        }
    }
}
