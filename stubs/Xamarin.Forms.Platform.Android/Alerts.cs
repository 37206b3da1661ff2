// Stand-in of the Android platform's dialogs: alerts, action sheets and prompts are printed and
// answered as a user pressing the accept (or first) button would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class Alerts
    {
        static bool subscribed;

        /// <summary>Where the dialogs are printed.</summary>
        public static TextWriter Out { get; set; } = Console.Out;

        internal static void Subscribe()
        {
            if (subscribed)
                return;
            subscribed = true;
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Alerts), Page.AlertSignalName, (page, args) =>
            {
                var pressed = args.Accept ?? args.Cancel;
                Show($"[alert] {args.Title}: {args.Message}", new[] { args.Accept, args.Cancel }, pressed);
                args.SetResult(args.Accept != null);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(Alerts), Page.ActionSheetSignalName, (page, args) =>
            {
                var buttons = (args.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { args.Destruction, args.Cancel }).ToArray();
                var pressed = buttons.FirstOrDefault(b => b != null);
                Show($"[action sheet] {args.Title}", buttons, pressed);
                args.SetResult(pressed);
            });
            MessagingCenter.Subscribe<Page, PromptArguments>(typeof(Alerts), Page.PromptSignalName, (page, args) =>
            {
                // A prompt is answered with its initial value, or an empty string when it has
                // none, so no text is ever typed in; on Android the dialog waits for the user.
                var text = args.InitialValue ?? "";
                Show($"[prompt] {args.Title}: {args.Message}", new[] { args.Accept, args.Cancel }, text);
                args.SetResult(text);
            });
        }

        static void Show(string text, IEnumerable<string> buttons, string pressed)
        {
            Out.WriteLine(text + "  " + string.Join(" ", buttons.Where(b => b != null).Select(b => "[" + b + "]")) + "  -> " + pressed);
        }
    }
}
