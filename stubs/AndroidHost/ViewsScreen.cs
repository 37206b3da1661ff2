// The stand-in device's part for native Android apps: prints the activity on top with its views
// (texts, edit fields with their hints, buttons, rows that take taps, map markers and lines, a marker's
// open info window), its dialogs and the toasts shown, and hands a typed tap or text to the view that shows it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Gms.Maps;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
    class ViewsScreen
    {
        /// <summary>One thing shown: its text or id (to match a typed action), its printed line and what a tap does.</summary>
        class Shown
        {
            public string Text;
            public string Id;
            public string Line;
            public int Depth;
            public View View;
            public Action Tap;
        }

        Dictionary<int, string> idNames;
        int toastsShown;

        public static bool HasActivity => AndroidDevice.Current != null;

        public void Print(TextWriter o)
        {
            var activity = AndroidDevice.Current;
            o.WriteLine($"=== {activity.Title ?? activity.GetType().Name} ({activity.GetType().Name}) ===");
            foreach (var s in Collect(activity).Where(s => s.Line != null))
                o.WriteLine(new string(' ', 2 * s.Depth) + s.Line);
            lock (AndroidDevice.Toasts)
                foreach (var toast in AndroidDevice.Toasts.Skip(toastsShown))
                    o.WriteLine($"[toast] {toast}");
        }

        /// <summary>The toasts printed so far are not printed again.</summary>
        public void ToastsSeen()
        {
            lock (AndroidDevice.Toasts)
                toastsShown = AndroidDevice.Toasts.Count;
        }

        List<Shown> Collect(Activity activity)
        {
            var all = new List<Shown>();
            Walk(activity.ContentView, 0, all);
            foreach (var fragment in activity.FragmentManager.Fragments.OfType<MapFragment>().Where(f => f.Map != null))
                Map(fragment.Map, all);
            foreach (var dialog in AndroidDevice.Dialogs.ToList())
            {
                var alert = dialog as AlertDialog;
                all.Add(new Shown { Line = $"[dialog] {dialog.Title}{(alert?.Message == null ? "" : ": " + alert.Message)}" });
                if (dialog.ContentView != null)
                    Walk(dialog.ContentView, 1, all);
                foreach (var button in alert?.Buttons ?? Enumerable.Empty<Button>())
                    all.Add(new Shown { Text = button.Text, Line = $"<{button.Text}>", Depth = 1, View = button, Tap = () => button.PerformClick() });
            }
            return all;
        }

        void Map(GoogleMap map, List<Shown> all)
        {
            all.Add(new Shown { Line = $"map: {map.Markers.Count} markers, {map.Polylines.Count} lines" });
            foreach (var marker in map.Markers)
            {
                all.Add(new Shown { Text = marker.Title, Line = "* " + marker, Depth = 1, Tap = () => map.PerformMarkerClick(marker) });
                // The open info window's views under its marker; a tap anywhere on it is the map's info-window click.
                if (marker.Equals(map.InfoWindowMarker) && map.InfoWindowView != null)
                {
                    var window = new List<Shown>();
                    Walk(map.InfoWindowView, 2, window);
                    window.ForEach(s => s.Tap = map.PerformInfoWindowClick);
                    all.AddRange(window);
                }
            }
        }

        void Walk(View view, int depth, List<Shown> all)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                return;
            var id = IdName(view.Id);
            switch (view)
            {
                case EditText edit:
                    var password = (edit.InputType & Android.Text.InputTypes.TextVariationVisiblePassword) == Android.Text.InputTypes.TextVariationPassword;
                    all.Add(new Shown { Text = edit.Hint, Id = id, Line = $"[{edit.Hint ?? id}: {(password ? new string('*', edit.Text?.Length ?? 0) : edit.Text)}]", Depth = depth, View = view });
                    return;
                case CompoundButton check:
                    all.Add(new Shown { Text = check.Text, Id = id, Line = $"{(check.Checked ? "[x]" : "[ ]")} {check.Text}", Depth = depth, View = view, Tap = TapOf(view) });
                    return;
                case Button button:
                    all.Add(new Shown { Text = button.Text, Id = id, Line = $"<{button.Text ?? id}>", Depth = depth, View = view, Tap = TapOf(view) });
                    return;
                case TextView text:
                    if (!string.IsNullOrWhiteSpace(text.Text) || TapOf(view) != null)
                        all.Add(new Shown { Text = text.Text, Id = id, Line = $"\"{text.Text?.Trim()}\"", Depth = depth, View = view, Tap = TapOf(view) });
                    return;
                case ImageView image:
                    if (image.Clickable || image.HasOnClickListeners)
                        all.Add(new Shown { Id = id, Line = $"<{id ?? "image"}>", Depth = depth, View = view, Tap = TapOf(view) });
                    return;
                case ViewGroup group:
                    var taps = (group.Clickable || group.HasOnClickListeners) && group != AndroidDevice.Current?.ContentView;
                    var inside = new List<Shown>();
                    for (var i = 0; i < group.ChildCount; i++)
                        Walk(group.GetChildAt(i), taps ? depth + 1 : depth, inside);
                    if (taps)
                    {
                        var texts = inside.Where(s => !string.IsNullOrWhiteSpace(s.Text)).Select(s => s.Text.Trim()).ToList();
                        all.Add(new Shown { Text = string.Join(" | ", texts), Id = id, Line = $"- {(texts.Count > 0 ? string.Join(" | ", texts) : id)}", Depth = depth, View = view, Tap = TapOf(view) });
                        foreach (var s in inside.Where(s => s.Tap == null || s.View is TextView && !(s.View is Button) && !(s.View is EditText)))
                            s.Line = null;
                    }
                    all.AddRange(inside);
                    return;
            }
        }

        static Action TapOf(View view)
        {
            for (var v = view; v != null; v = v.Parent as View)
                if (v.Clickable || v.HasOnClickListeners)
                    return () => AndroidDevice.Tap(view);
            return null;
        }

        /// <summary>The name of a Resource.Id constant of the app, or null.</summary>
        string IdName(int id)
        {
            if (idNames == null)
            {
                var ids = AndroidDevice.AppAssembly?.GetTypes().FirstOrDefault(t => t.Name == "Id" && t.DeclaringType?.Name == "Resource");
                idNames = new Dictionary<int, string>();
                foreach (var field in ids?.GetFields(BindingFlags.Public | BindingFlags.Static) ?? new FieldInfo[0])
                    if (field.FieldType == typeof(int))
                        idNames[(int)field.GetValue(null)] = field.Name;
            }
            return idNames.TryGetValue(id, out var name) ? name : null;
        }

        /// <summary>Taps what shows the text or has the id: an exact match first, else the first that contains it.</summary>
        public string Tap(string text)
        {
            if (AndroidDevice.Current == null)
                return "nothing on screen";
            var all = Collect(AndroidDevice.Current).Where(s => s.Tap != null).ToList();
            var hit = all.FirstOrDefault(s => string.Equals(s.Text?.Trim(), text, StringComparison.OrdinalIgnoreCase) || string.Equals(s.Id, text, StringComparison.OrdinalIgnoreCase))
                ?? all.FirstOrDefault(s => s.Text?.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
            if (hit == null)
                return $"nothing to tap shows \"{text}\"";
            hit.Tap();
            return null;
        }

        /// <summary>Types into the edit field whose hint (or id) starts the line; the rest is the text; then presses the action key.</summary>
        public string Enter(string line)
        {
            if (AndroidDevice.Current == null)
                return "nothing on screen";
            var fields = Collect(AndroidDevice.Current).Where(s => s.View is EditText)
                .SelectMany(s => new[] { s.Text, s.Id }.Where(n => !string.IsNullOrEmpty(n)).Select(n => (Name: n, View: (EditText)s.View)))
                .Where(f => line.StartsWith(f.Name + " ", StringComparison.OrdinalIgnoreCase) || line.Equals(f.Name, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(f => f.Name.Length).ToList();
            if (fields.Count == 0)
                return $"no field to type in: \"{line}\"";
            var field = fields[0];
            field.View.Text = line.Length > field.Name.Length ? line.Substring(field.Name.Length + 1) : "";
            // Then the keyboard's action key of the field, which its EditorAction handlers hear (as the Forms search bar searches).
            field.View.OnEditorAction(field.View.ImeOptions);
            return null;
        }

        /// <summary>The back button: it closes the dialog on top, else goes to the activity.</summary>
        public void Back()
        {
            var dialog = AndroidDevice.Dialogs.LastOrDefault();
            if (dialog != null)
                dialog.Cancel();
            else
                AndroidDevice.Current?.OnBackPressed();
        }
    }
}
