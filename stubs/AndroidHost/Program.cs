// The stand-in device's part: loads an app assembly, starts its MainLauncher activity on the
// stand-in device, prints what is on screen, then takes the user's actions typed on standard input,
// one a line (tap TEXT, enter FIELD TEXT, back, show, quit; and the device's own events: push TITLE | BODY,
// move LAT,LON), and prints the screen after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Loader;
using Android.App;
using Android.OS;
using Xamarin.Essentials;

namespace AndroidHost
{
    static class Program
    {
        static readonly FormsScreen forms = new FormsScreen();
        static readonly ViewsScreen views = new ViewsScreen();

        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: AndroidHost APP-ASSEMBLY.dll");
                return 2;
            }
            var path = Path.GetFullPath(args[0]);
            var folder = Path.GetDirectoryName(path);
            AssemblyLoadContext.Default.Resolving += (context, name) =>
            {
                var file = Path.Combine(folder, name.Name + ".dll");
                return File.Exists(file) ? context.LoadFromAssemblyPath(file) : null;
            };
            var app = AssemblyLoadContext.Default.LoadFromAssemblyPath(path);
            var launcher = app.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t)
                && ((ActivityAttribute)Attribute.GetCustomAttribute(t, typeof(ActivityAttribute)))?.MainLauncher == true);
            if (launcher == null)
            {
                Console.Error.WriteLine($"{app.GetName().Name} has no MainLauncher activity");
                return 2;
            }

            Settle.Watch();
            Console.WriteLine($"starting {launcher.FullName}");
            AndroidDevice.Launch(launcher);
            Print();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                var space = line.IndexOf(' ');
                var verb = space < 0 ? line : line.Substring(0, space);
                var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
                Console.WriteLine("> " + line);
                string error = null;
                switch (verb.ToLowerInvariant())
                {
                    case "quit":
                        return 0;
                    case "show":
                        break;
                    case "tap":
                        AndroidDevice.Run(() => error = FormsScreen.HasPage ? forms.Tap(rest) : views.Tap(rest));
                        // On a device a notification is tapped from the opened shade; here a tap
                        // that matches nothing on screen falls back to the first posted
                        // notification whose text contains the words, and the screen's error is
                        // then dropped.
                        if (error != null && TapNotification(rest))
                            error = null;
                        break;
                    case "enter":
                        AndroidDevice.Run(() => error = FormsScreen.HasPage ? forms.Enter(rest) : views.Enter(rest));
                        break;
                    case "back":
                        AndroidDevice.Run(() => views.Back());
                        break;
                    case "push":
                        // A message as Firebase sends it: its notification's title and body, then its data as KEY=VALUE.
                        var parts = rest.Split('|').Select(p => p.Trim()).ToList();
                        var message = new Bundle();
                        message.PutString("gcm.notification.title", parts[0]);
                        message.PutString("gcm.notification.body", parts.ElementAtOrDefault(1));
                        foreach (var pair in parts.Skip(2).Select(p => p.Split('=', 2)).Where(p => p.Length == 2))
                            message.PutString(pair[0].Trim(), pair[1].Trim());
                        AndroidDevice.Push(message);
                        break;
                    case "move":
                        var at = rest.Split(',');
                        if (at.Length != 2 || !double.TryParse(at[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat) || !double.TryParse(at[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon))
                        {
                            error = "move LAT,LON";
                            break;
                        }
                        // Both the position that Essentials and the Geolocator plugin read and Android's location manager's.
                        AndroidDevice.Run(() => StandInDevice.SetLocation(lat, lon));
                        AndroidDevice.SetLocation(lat, lon);
                        break;
                    default:
                        error = "actions: tap TEXT, tap TEXT #N, enter FIELD TEXT, back, show, quit, push TITLE | BODY, move LAT,LON";
                        break;
                }
                if (error != null)
                    Console.WriteLine(error);
                Print();
            }
            return 0;
        }

        /// <summary>A tap on a posted notification that shows the text: it opens what the app set it to open.</summary>
        static bool TapNotification(string text)
        {
            KeyValuePair<int, Notification> hit;
            lock (AndroidDevice.Notifications)
                hit = AndroidDevice.Notifications.FirstOrDefault(n => n.Value.ToString().IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
            if (hit.Value == null)
                return false;
            if (hit.Value.AutoCancel)
                lock (AndroidDevice.Notifications) AndroidDevice.Notifications.Remove(hit.Key);
            AndroidDevice.Run(() => hit.Value.ContentIntent?.Send());
            return true;
        }

        static string Screen()
        {
            var text = new StringWriter();
            try
            {
                AndroidDevice.Run(() =>
                {
                    if (FormsScreen.HasPage)
                        forms.Print(text);
                    else if (ViewsScreen.HasActivity)
                        views.Print(text);
                    else
                        text.WriteLine("(nothing on screen)");
                });
            }
            catch (Exception e)
            {
                // On a device the renderer drawing this would close the app.
                e = e.GetBaseException();
                text.WriteLine("[the screen could not be drawn] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split(new[] { "\n" }, StringSplitOptions.None).FirstOrDefault()?.Trim());
            }
            return text.ToString();
        }

        static void Print()
        {
            Settle.Wait(Screen);
            Console.WriteLine();
            Console.Write(Screen());
            Console.WriteLine();
            views.ToastsSeen();
        }
    }
}
