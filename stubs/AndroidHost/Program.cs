// The stand-in device's part: loads an app assembly, creates its MainLauncher activity and runs its
// lifecycle, prints what is on screen, then takes the user's actions typed on standard input, one a
// line (tap TEXT, enter FIELD TEXT, back, show, quit), and prints the screen after each.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xamarin.Forms.Platform.Android;

namespace AndroidHost
{
    static class Program
    {
        static readonly FormsScreen forms = new FormsScreen();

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
            var launcher = app.GetTypes().FirstOrDefault(IsLauncher);
            if (launcher == null)
            {
                Console.Error.WriteLine($"{app.GetName().Name} has no MainLauncher activity");
                return 2;
            }

            Settle.Watch();
            MainLoop.Crashed += e => Console.WriteLine("[the app threw] " + e);
            MainLoop.Start();
            Console.WriteLine($"starting {launcher.FullName}");
            MainLoop.Post(() => Launcher.Start(launcher));
            Settle.Wait();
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
                        MainLoop.Invoke(() => error = forms.Tap(rest));
                        break;
                    case "enter":
                        MainLoop.Invoke(() => error = forms.Enter(rest));
                        break;
                    case "back":
                        MainLoop.Invoke(() => Launcher.Back());
                        break;
                    default:
                        error = "actions: tap TEXT, enter FIELD TEXT, back, show, quit";
                        break;
                }
                if (error != null)
                    Console.WriteLine(error);
                Settle.Wait();
                Print();
            }
            return 0;
        }

        static bool IsLauncher(Type type) =>
            type.GetCustomAttributesData().Any(a => a.AttributeType.Name == "ActivityAttribute"
                && a.NamedArguments.Any(n => n.MemberName == "MainLauncher" && Equals(n.TypedValue.Value, true)));

        static void Print()
        {
            Console.WriteLine();
            MainLoop.Invoke(() =>
            {
                if (FormsScreen.HasPage)
                    forms.Print(Console.Out);
                else
                    Console.WriteLine("(nothing on screen)");
            });
            Console.WriteLine();
        }
    }
}
