/*
 * Builds the full paths of the app's text data files by joining a fixed file name to the current
 * user's Personal special folder. The folder is looked up again on every call, so each caller gets
 * the same location for the same data.
 */
using System;
using System.IO;

namespace Dralenix.Services.Helpers
{
    public class FileNameHelper
    {
        public static string CurrentService(string currentService)
        {
            // The argument goes straight into the file name, so "7" gives Service-7.txt in that
            // folder, and a null argument gives Service-.txt.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), string.Format("Service-{0}.txt", currentService));
        }

        /// <summary>
        /// This method and all those below follow the same pattern and differ only in their
        /// constant file name.
        /// </summary>
        public static string AppUser()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "user.txt");
        }

        public static string LocalTickets()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "LocalTickets.txt");
        }

        public static string LocalTicketDetails()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "LocalTicketDetails.txt");
        }

        public static string BusService()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "BusServices.txt");
        }

        public static string SavedBusService()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SavedBusServices.txt");
        }

        public static string RecentBusService()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "RecentBusServices.txt");
        }

        public static string SavedBusStops()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SavedBusStops.txt");
        }

        public static string RecentBusStops()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "RecentBusStops.txt");
        }
    }
}
