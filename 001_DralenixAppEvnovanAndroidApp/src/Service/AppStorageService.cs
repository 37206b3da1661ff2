/*
 * Keeps four JSON-backed lists on device storage: saved bus services, recent bus services, saved
 * stops and recent stops. Each list is held in its own file, named by FileNameHelper. Every add or
 * delete reads the whole file, changes the list in memory, then overwrites the file with the
 * complete reserialized list. Bus services are keyed by LineName and stops by DisplayName, except
 * IsPlaceSaved, which matches on AtcoCode. The recent lists are capped by Constants.AppLimit, and
 * the oldest DateAdded entry is evicted to make room.
 */
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.Services;
using Dralenix.Services.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dralenix.App.Evnovan.AndroidApp.Service
{
    public class AppStorageService
    {
        /// <summary>
        /// Static helpers only, with no cached state, so each call reflects what is currently in
        /// the file.
        /// </summary>
        public class Buses
        {
            /// <summary>
            /// Returns the list as stored after the call, or an empty list when service is null;
            /// saved picks the saved or recent file.
            /// </summary>
            public static List<BusService> Add(BusService service, bool saved = true)
            {
                var service_list = new List<BusService>();

                var file_name = "";
                bool saved_new = false;

                if (service != null)
                {
                    if (saved)
                    {
                        file_name = FileNameHelper.SavedBusService();
                        service_list = GetSavedBusServices();

                        // A LineName already present means the service is not re-added and the
                        // file is left untouched, but the current list is still returned.
                        var line_names = service_list.Select(x => x.LineName);

                        if (line_names != null && !line_names.Contains(service.LineName))
                            saved_new = true;
                    }
                    else
                    {
                        file_name = FileNameHelper.RecentBusService();
                        service_list = GetRecentBusServices();

                        var line_names = service_list.Select(x => x.LineName);

                        if (line_names != null && !line_names.Contains(service.LineName))
                        {
                            // Eviction happens only when a new entry is about to be added. Exactly
                            // one entry is removed, so a full list of limit entries stays at limit
                            // after the add.
                            if (service_list.Count >= Constants.AppLimit.RecentRoutes)
                            {
                                // Ordering by DateAdded ascending picks the earliest-added entry;
                                // Remove then drops that instance.
                                var oldest = service_list.OrderBy(x => x.DateAdded).FirstOrDefault();

                                service_list.Remove(oldest);
                            }

                            saved_new = true;
                        }
                    }

                    if (saved_new)
                    {
                        // The timestamp is written onto the caller's object itself, in local time,
                        // and later drives eviction order.
                        service.DateAdded = DateTime.Now;
                        service_list.Add(service);

                        var new_service_list = JsonConvert.SerializeObject(service_list);

                        // The whole list is rewritten, replacing the previous file contents.
                        FileService.Overwrite(file_name, new_service_list);
                    }
                }

                return service_list;
            }

            /// <summary>
            /// Works like the BusService overload but keyed by DisplayName, with the stop limit
            /// applied to the recent list.
            /// </summary>
            public static List<PlacesResult> Add(PlacesResult place, bool saved = true)
            {
                var place_list = new List<PlacesResult>();

                var file_name = "";
                bool saved_new = false;

                if (saved)
                {
                    file_name = FileNameHelper.SavedBusStops();
                    place_list = GetSavedBusStops();

                    var line_names = place_list.Select(x => x.DisplayName);

                    if (line_names != null && !line_names.Contains(place.DisplayName))
                        saved_new = true;
                }
                else
                {
                    file_name = FileNameHelper.RecentBusStops();
                    place_list = GetRecentBusStops();

                    var line_names = place_list.Select(x => x.DisplayName);

                    if (line_names != null && !line_names.Contains(place.DisplayName))
                    {
                        if (place_list.Count >= Constants.AppLimit.RecentStops)
                        {
                            var oldest = place_list.OrderBy(x => x.DateAdded).FirstOrDefault();

                            place_list.Remove(oldest);
                        }

                        saved_new = true;
                    }
                }

                if (saved_new)
                {
                    place.DateAdded = DateTime.Now;
                    place_list.Add(place);

                    var new_place_list = JsonConvert.SerializeObject(place_list);

                    FileService.Overwrite(file_name, new_place_list);
                }

                return place_list;
            }

            /// <summary>
            /// Removes every stop whose DisplayName matches and rewrites the file even if nothing
            /// matched. A null place returns an empty list without touching storage.
            /// </summary>
            internal static List<PlacesResult> Delete(PlacesResult place, bool saved)
            {
                var services = new List<PlacesResult>();

                if (place != null)
                {
                    string file_name;

                    if (saved)
                    {
                        file_name = FileNameHelper.SavedBusStops();
                        services = GetSavedBusStops();
                    }
                    else
                    {
                        file_name = FileNameHelper.RecentBusStops();
                        services = GetRecentBusStops();
                    }

                    services = services.Where(x => x.DisplayName != place.DisplayName).ToList();

                    var new_place_list = JsonConvert.SerializeObject(services);

                    FileService.Overwrite(file_name, new_place_list);
                }

                return services;
            }

            /// <summary>
            /// Removes every service with the same LineName and returns what remains. A null
            /// service skips file access and returns an empty list.
            /// </summary>
            internal static List<BusService> Delete(BusService service, bool saved)
            {
                var services = new List<BusService>();
                if (service != null)
                {
                    string file_name;

                    if (saved)
                    {
                        file_name = FileNameHelper.SavedBusService();
                        services = GetSavedBusServices();
                    }
                    else
                    {
                        file_name = FileNameHelper.RecentBusService();
                        services = GetRecentBusServices();
                    }

                    services = services.Where(x => x.LineName != service.LineName).ToList();

                    var new_service_list = JsonConvert.SerializeObject(services);

                    FileService.Overwrite(file_name, new_service_list);
                }

                return services;
            }

            /// <summary>
            /// Each getter reads its file fresh on every call and parses it through BusServices or
            /// BusStops.
            /// </summary>
            public static List<BusService> GetSavedBusServices()
            {
                var file_name = FileNameHelper.SavedBusService();
                var file_str = FileService.ReadAll(file_name);

                return BusServices(file_str);
            }

            public static List<BusService> GetRecentBusServices()
            {
                var file_name = FileNameHelper.RecentBusService();
                var file_str = FileService.ReadAll(file_name);

                return BusServices(file_str);
            }

            public static List<PlacesResult> GetRecentBusStops()
            {
                var file_name = FileNameHelper.RecentBusStops();
                var file_str = FileService.ReadAll(file_name);

                return BusStops(file_str);
            }

            public static List<PlacesResult> GetSavedBusStops()
            {
                var file_name = FileNameHelper.SavedBusStops();
                var file_str = FileService.ReadAll(file_name);

                return BusStops(file_str);
            }

            /// <summary>
            /// Never returns null: unparseable text or JSON null both give an empty list, so
            /// callers can call Select and Add directly.
            /// </summary>
            private static List<BusService> BusServices(string services)
            {
                try
                {
                    // Newtonsoft returns null for empty text, which is the case the null check
                    // below handles.
                    var result = JsonConvert.DeserializeObject<List<BusService>>(services);

                    if (result == null)
                        return new List<BusService>();

                    return result;
                }
                catch (Exception)
                {
                    return new List<BusService>();
                }
            }

            private static List<PlacesResult> BusStops(string stops)
            {
                try
                {
                    var result = JsonConvert.DeserializeObject<List<PlacesResult>>(stops);

                    if (result == null)
                        return new List<PlacesResult>();

                    return result;
                }
                catch (Exception)
                {
                    return new List<PlacesResult>();
                }
            }

            /// <summary>
            /// Looks up by LineName, the same key Add and Delete use for services.
            /// </summary>
            internal static bool IsServiceSaved(string name)
            {
                var services = GetSavedBusServices();

                return services.FirstOrDefault(x => x.LineName == name) != null;
            }

            /// <summary>
            /// Matches on AtcoCode rather than the DisplayName key that Add and Delete use for
            /// stops.
            /// </summary>
            internal static bool IsPlaceSaved(string atcoCode)
            {
                var places = GetSavedBusStops();

                return places.FirstOrDefault(x => x.AtcoCode == atcoCode) != null;
            }
        }
    }
}
