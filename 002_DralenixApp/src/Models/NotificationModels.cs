/*
 * Turns a notification's key/value pairs into an action object chosen by the value under the
 * "actionView" key, or returns null. Parse is the only entry point. The three action classes share
 * ActionViewModel's Name, which holds that same value, and each adds the fields its kind reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dralenix.App.Models
{
    public class NotificationModels
    {
        public static object Parse(System.Collections.Generic.List<System.Tuple<string,string>> items)
        {
            // Pairs without an actionView key return null at once; if several pairs share a key,
            // each lookup below uses only the first.
            if (items.Select(x => x.Item1).Contains("actionView"))
            {
                try
                {
                    if (items.FirstOrDefault(x => x.Item1 == "actionView")?.Item2 == "notifications")
                    {
                        return new NotificationsAction { Name = items.FirstOrDefault(x => x.Item1 == "actionView")?.Item2 };
                    }

                    if (items.FirstOrDefault(x => x.Item1 == "actionView")?.Item2 == "bookings")
                    {
                        // A missing userId pair gives a null UserId rather than an error.
                        return new BookingsNotificationAction { Name = items.FirstOrDefault(x => x.Item1 == "actionView")?.Item2, UserId = items.FirstOrDefault(x => x.Item1 == "userId")?.Item2 };
                    }

                    if (items.FirstOrDefault(x => x.Item1 == "actionView")?.Item2 == "booking")
                    {
                        int? id = null;
                        // Id stays null when the id pair is missing or not an integer: "42" gives
                        // 42, "abc" gives null.
                        if (int.TryParse(items.FirstOrDefault(x => x.Item1 == "id")?.Item2, out var idValue))
                        {
                            id = idValue;
                        }

                        return new BookingNotificationAction
                        {
                            Subject = items.FirstOrDefault(x => x.Item1 == "subject")?.Item2,
                            Message = items.FirstOrDefault(x => x.Item1 == "message")?.Item2,
                            Id = id,
                            UserId = items.FirstOrDefault(x => x.Item1 == "userId")?.Item2,
                            Event = items.FirstOrDefault(x => x.Item1 == "event")?.Item2
                        };
                    }


                }
                catch (Exception)
                {
                }
            }

            // Reached when actionView names none of the three views, or when a lookup throws and
            // the catch above discards the exception.
            return null;
        }
    }

    public class BookingNotificationAction : ActionViewModel
    {
        public int? Id { get; set; }

        public string Subject { get; set; }

        public string Message { get; set; }

        public string UserId { get; set; }

        public string Event { get; set; }
    }

    public class BookingsNotificationAction : ActionViewModel
    {
        public string UserId { get; set; }
    }

    public class NotificationsAction : ActionViewModel
    {
    }

    public class ActionViewModel
    {
        public string Name { get; set; }
    }
}
