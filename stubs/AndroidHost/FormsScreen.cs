// The stand-in device's part for Xamarin.Forms apps: prints the page on screen (title, texts,
// entries with their placeholders, buttons, list rows, tabs, toolbar and menu items) and hands a
// typed tap or text to the view that shows it, as a touch would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AndroidHost
{
    class FormsScreen
    {
        /// <summary>One thing shown: its text, and what a tap on it does (null: nothing).</summary>
        class Shown
        {
            public string Text;
            public string Line;
            public int Depth;
            public Element Element;
            public Action Tap;
        }

        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        static readonly ConditionalWeakTable<View, object> itemOf = new ConditionalWeakTable<View, object>();

        public static bool HasPage => Application.Current?.MainPage != null;

        public void Print(TextWriter o)
        {
            var page = Screen.VisiblePage(Application.Current);
            if (page == null)
            {
                o.WriteLine("(no page)");
                return;
            }
            var modal = Application.Current.MainPage.Navigation.ModalStack.Count > 0 ? " (modal)" : "";
            o.WriteLine($"=== {Title(page)}{modal} ===");
            foreach (var s in Collect(page).Where(s => s.Line != null))
                o.WriteLine(new string(' ', 2 * s.Depth) + s.Line);
        }

        static string Title(Page page)
        {
            var titles = new List<string>();
            for (Element e = page; e != null && !(e is Application); e = e.Parent)
                if (e is Page p && !string.IsNullOrEmpty(p.Title) && !titles.Contains(p.Title))
                    titles.Insert(0, p.Title);
            return titles.Count == 0 ? page.GetType().Name : string.Join(" > ", titles);
        }

        /// <summary>What the page on screen shows, in order: tabs, toolbar, content, then the menu.</summary>
        List<Shown> Collect(Page page)
        {
            var all = new List<Shown>();
            for (Element e = page; e != null && !(e is Application); e = e.Parent)
                if (e is TabbedPage tabbed)
                {
                    var tabs = tabbed.Children.Select(c => new Shown
                    {
                        Text = c.Title, Element = c, Line = c == tabbed.CurrentPage ? $"*{c.Title}*" : c.Title,
                        Tap = () => tabbed.CurrentPage = c
                    }).ToList();
                    all.Add(new Shown { Line = "tabs: " + string.Join(" | ", tabs.Select(t => t.Line)) });
                    all.AddRange(tabs.Select(t => { t.Line = null; return t; }));
                }
            var toolbar = new List<ToolbarItem>();
            for (Element e = page; e != null && !(e is Application); e = e.Parent)
                if (e is Page p)
                    toolbar.AddRange(p.ToolbarItems.Where(t => !toolbar.Contains(t)));
            if (toolbar.Count > 0)
            {
                all.Add(new Shown { Line = "toolbar: " + string.Join(" | ", toolbar.Select(t => t.Text ?? ImageName(t.IconImageSource))) });
                all.AddRange(toolbar.Select(t => new Shown { Text = t.Text ?? ImageName(t.IconImageSource), Element = t, Tap = () => ((IMenuItemController)t).Activate() }));
            }
            Walk(page, 0, all);
            var menu = Menu(page);
            if (menu != null)
            {
                var items = new List<Shown>();
                Walk(menu, 1, items);
                all.Add(new Shown { Line = "menu:" });
                all.AddRange(items);
            }
            return all;
        }

        static Page Menu(Page page)
        {
            for (Element e = page; e != null && !(e is Application); e = e.Parent)
            {
                if (e is FlyoutPage f && !f.IsPresented) return f.Flyout;
#pragma warning disable CS0618
                if (e is MasterDetailPage m && !m.IsPresented) return m.Master;
#pragma warning restore CS0618
            }
            return null;
        }

        static void Walk(Element element, int depth, List<Shown> all)
        {
            if (element is VisualElement v && !v.IsVisible)
                return;
            var text = TextOf(element);
            // A field with no placeholder goes by the label shown just before it.
            if (text != null && string.IsNullOrEmpty(text.Item1) && (element is InputView || element is Picker) && all.LastOrDefault()?.Element is Label label)
                text = Tuple.Create(label.Text, "[" + label.Text + text.Item2.Substring(text.Item2.IndexOf(':')));
            if (text != null)
                all.Add(new Shown { Text = text.Item1, Line = text.Item2, Depth = depth, Element = element, Tap = TapOf(element) });

            if (element is ListView list)
            {
                foreach (var child in ((IElementController)list).LogicalChildren)
                    Walk(child, depth, all);
                Rows(list, depth, all);
                return;
            }
            if (element is WebView web)
                Web(web, depth, all);
            if (element is Xamarin.Forms.Maps.Map map)
            {
                all.Add(new Shown { Line = $"map: {map.Pins.Count} pins", Depth = depth });
                foreach (var pin in map.Pins.ToList())
                    all.Add(new Shown { Text = pin.Label, Line = $"* {pin.Label}{(string.IsNullOrEmpty(pin.Address) ? "" : " (" + pin.Address + ")")}", Depth = depth + 1, Element = pin, Tap = () => pin.SendMarkerClick() });
            }
            if (element is ItemsView items)
            {
                Items(items, depth, all);
                return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                Walk(child, depth, all);
        }

        static void Rows(ListView list, int depth, List<Shown> all)
        {
            var templated = list.TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (var g = 0; g < templated.Count; g++)
                {
                    var group = ((ITemplatedItemsList<Cell>)templated).GetGroup(g);
                    Row(group.HeaderContent, depth, all, null);
                    for (var i = 0; i < group.Count; i++)
                    {
                        var (gi, ii) = (g, i);
                        Row(group[i], depth + 1, all, cell => list.NotifyRowTapped(gi, ii, cell));
                    }
                }
                return;
            }
            for (var i = 0; i < templated.Count; i++)
            {
                var index = i;
                Row(templated[i], depth, all, cell => list.NotifyRowTapped(index, cell));
            }
        }

        static void Row(Cell cell, int depth, List<Shown> all, Action<Cell> tap)
        {
            if (cell == null || !cell.IsEnabled && tap == null)
                return;
            var inside = new List<Shown>();
            Walk(cell, depth + 1, inside);
            var texts = inside.Where(s => !string.IsNullOrWhiteSpace(s.Text)).Select(s => s.Text).ToList();
            // A tap handler on the cell's own view takes the touch before the list does.
            var own = cell is ViewCell viewCell && viewCell.View != null && Tappable(viewCell.View) ? TapOf(viewCell.View) : null;
            all.Add(new Shown { Text = string.Join(" | ", texts), Line = "- " + string.Join(" | ", texts), Depth = depth, Element = cell, Tap = own ?? (tap == null ? null : () => tap(cell)) });
            foreach (var s in inside)
            {
                s.Line = null;
                s.Tap ??= tap == null ? null : () => tap(cell);
            }
            all.AddRange(inside);
        }

        static void Items(ItemsView items, int depth, List<Shown> all)
        {
            var source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (source.Count == 0)
            {
                if (items.EmptyView is string empty) all.Add(new Shown { Text = empty, Line = empty, Depth = depth });
                else if (items.EmptyView is View emptyView) Walk(emptyView, depth, all);
                return;
            }
            var grouped = items is GroupableItemsView g && g.IsGrouped;
            foreach (var item in source)
            {
                if (grouped)
                {
                    ItemRow(items, ((GroupableItemsView)items).GroupHeaderTemplate, item, depth, all, false);
                    foreach (var inner in ((IEnumerable)item).Cast<object>())
                        ItemRow(items, items.ItemTemplate, inner, depth + 1, all, true);
                }
                else
                    ItemRow(items, items.ItemTemplate, item, depth, all, true);
            }
        }

        static void ItemRow(ItemsView items, DataTemplate template, object item, int depth, List<Shown> all, bool selectable)
        {
            View view;
            var views = itemViews.GetOrCreateValue(items);
            if (!views.TryGetValue(item, out view))
            {
                if (template is DataTemplateSelector selector)
                    template = selector.SelectTemplate(item, items);
                view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                view.BindingContext = item;
                // A device's RecyclerView creates item views as they scroll in and reuses them for
                // other items; here each item gets its own view on first print, kept for as long
                // as the CollectionView lives, so every item is printed and tappable whatever the
                // scroll position.
                items.AddLogicalChild(view);
                views[item] = view;
                itemOf.Add(view, item);
            }
            Action tap = null;
            if (selectable && items is SelectableItemsView s && s.SelectionMode != SelectionMode.None)
                tap = () =>
                {
                    // On a device a tap on an already selected item in Multiple mode deselects it;
                    // here each tap adds the item to SelectedItems again.
                    if (s.SelectionMode == SelectionMode.Multiple) s.SelectedItems.Add(item);
                    else s.SelectedItem = item;
                };
            var inside = new List<Shown>();
            Walk(view, depth + 1, inside);
            var texts = inside.Where(x => !string.IsNullOrWhiteSpace(x.Text)).Select(x => x.Text).ToList();
            all.Add(new Shown { Text = string.Join(" | ", texts), Line = "- " + string.Join(" | ", texts), Depth = depth, Element = view, Tap = TapOf(view) ?? tap });
            foreach (var x in inside)
            {
                x.Line = null;
                x.Tap ??= tap;
            }
            all.AddRange(inside);
        }

        class WebPage
        {
            public string Url;
            public string Html;
        }

        static readonly ConditionalWeakTable<WebView, WebPage> webPages = new ConditionalWeakTable<WebView, WebPage>();
        static readonly System.Net.Http.HttpClient browser = new System.Net.Http.HttpClient();

        /// <summary>A web view shows its page as text, its links to tap; it loads the page as its renderer would.</summary>
        static void Web(WebView web, int depth, List<Shown> all)
        {
            // Unlike a device's browser engine, nothing here runs scripts or lays the page out:
            // the HTML is fetched once per new Source URL as a string, its text is cut into lines
            // by regular expressions, and each link becomes a tap that sets a new UrlWebViewSource
            // rather than navigating within the page.
            var url = (web.Source as UrlWebViewSource)?.Url;
            var page = webPages.GetOrCreateValue(web);
            if (url != null && page.Url != url)
            {
                page.Url = url;
                page.Html = null;
                Load(web, page, url);
            }
            var html = url == null ? (web.Source as HtmlWebViewSource)?.Html : page.Html;
            all.Add(new Shown { Line = html == null ? $"[web page {url}: loading]" : $"[web page {url}]", Depth = depth });
            if (html == null)
                return;
            var links = System.Text.RegularExpressions.Regex.Matches(html, "<a [^>]*href=\"([^\"]*)\"[^>]*>(.*?)</a>");
            var text = System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(html, "<a .*?</a>|<title>.*?</title>", ""), "<[^>]+>", "\n");
            foreach (var line in text.Split('\n').Select(l => System.Net.WebUtility.HtmlDecode(l).Trim()).Where(l => l.Length > 0))
                all.Add(new Shown { Text = line, Line = $"\"{line}\"", Depth = depth + 1 });
            foreach (System.Text.RegularExpressions.Match link in links)
            {
                var href = System.Net.WebUtility.HtmlDecode(link.Groups[1].Value);
                var name = System.Net.WebUtility.HtmlDecode(link.Groups[2].Value);
                all.Add(new Shown { Text = name, Line = $"<{name}>", Depth = depth + 1, Element = web, Tap = () => web.Source = new UrlWebViewSource { Url = href } });
            }
        }

        static async void Load(WebView web, WebPage page, string url)
        {
            // On a device Navigating is also raised for links followed inside the page; here it is
            // raised only when the Source URL changes, and a failed fetch shows the exception
            // message as the page.
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, web.Source, url);
            web.SendNavigating(navigating);
            if (navigating.Cancel)
                return;
            string html;
            var result = WebNavigationResult.Success;
            try { html = await browser.GetStringAsync(url); }
            catch (Exception e) { html = "<p>" + System.Net.WebUtility.HtmlEncode(e.Message) + "</p>"; result = WebNavigationResult.Failure; }
            Android.App.AndroidDevice.Post(() =>
            {
                if (page.Url != url)
                    return;
                page.Html = html;
                web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, web.Source, url, result));
            });
        }

        /// <summary>The text an element shows (to match a typed action) and its printed line; null for containers.</summary>
        static Tuple<string, string> TextOf(Element e)
        {
            switch (e)
            {
                case Label l:
                    var label = l.FormattedText?.ToString() ?? l.Text;
                    return string.IsNullOrWhiteSpace(label) ? null : Tuple.Create(label.Trim(), "\"" + label.Trim() + "\"");
                case Button b:
                    return Tuple.Create(b.Text, $"<{b.Text}>");
                case ImageButton ib:
                    var name = ib.AutomationId ?? ImageName(ib.Source);
                    return Tuple.Create(name, $"<{name}>");
                case Entry en:
                    return Tuple.Create(en.Placeholder, $"[{en.Placeholder}: {(en.IsPassword ? new string('*', en.Text?.Length ?? 0) : en.Text)}]");
                case Editor ed:
                    return Tuple.Create(ed.Placeholder, $"[{ed.Placeholder}: {ed.Text}]");
                case SearchBar sb:
                    return Tuple.Create(sb.Placeholder, $"[search {sb.Placeholder}: {sb.Text}]");
                case Picker p:
                    return Tuple.Create(p.Title, $"[{p.Title}: {Choices(p).ElementAtOrDefault(p.SelectedIndex)} ({string.Join(", ", Choices(p))})]");
                case DatePicker dp:
                    return Tuple.Create(dp.AutomationId ?? "date", $"[{dp.AutomationId ?? "date"}: {dp.Date:yyyy-MM-dd}]");
                case TimePicker tp:
                    return Tuple.Create(tp.AutomationId ?? "time", $"[{tp.AutomationId ?? "time"}: {tp.Time}]");
                case Switch sw:
                    return Tuple.Create(sw.AutomationId, sw.IsToggled ? "(on)" : "(off)");
                case CheckBox cb:
                    return Tuple.Create(cb.AutomationId, cb.IsChecked ? "[x]" : "[ ]");
                case RadioButton rb:
                    return Tuple.Create(rb.Content?.ToString(), (rb.IsChecked ? "(o) " : "( ) ") + rb.Content);
                case TextCell tc:
                    var cell = string.IsNullOrEmpty(tc.Detail) ? tc.Text : tc.Text + " | " + tc.Detail;
                    return Tuple.Create(cell, cell);
                case SwitchCell sc:
                    return Tuple.Create(sc.Text, $"{sc.Text} {(sc.On ? "(on)" : "(off)")}");
                case EntryCell ec:
                    return Tuple.Create(ec.Placeholder ?? ec.Label, $"{ec.Label} [{ec.Placeholder}: {ec.Text}]");
                case Image i when Tappable(i):
                    var image = i.AutomationId ?? ImageName(i.Source);
                    return Tuple.Create(image, $"<{image}>");
                default:
                    return null;
            }
        }

        static string ImageName(ImageSource source) => source is FileImageSource file ? file.File : "icon";

        static IEnumerable<string> Choices(Picker p) =>
            p.ItemsSource == null ? p.Items : p.ItemsSource.Cast<object>().Select(i => p.ItemDisplayBinding == null ? i?.ToString() : Display(p, i));

        static string Display(Picker p, object item)
        {
            // A binding serves one target: the picker's own is copied for the probe.
            var binding = (Binding)p.ItemDisplayBinding;
            var probe = new Label { BindingContext = item };
            probe.SetBinding(Label.TextProperty, new Binding(binding.Path, BindingMode.OneWay, binding.Converter, binding.ConverterParameter, binding.StringFormat));
            return probe.Text;
        }

        static bool Tappable(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        /// <summary>What a tap on the element does, as a touch would: the element's own action, else the nearest tap handler around it.</summary>
        static Action TapOf(Element e)
        {
            switch (e)
            {
                case Button b: return () => b.SendClicked();
                case ImageButton ib: return () => ((IButtonController)ib).SendClicked();
                case Switch sw: return () => sw.IsToggled = !sw.IsToggled;
                case CheckBox cb: return () => cb.IsChecked = !cb.IsChecked;
                case RadioButton rb: return () => rb.IsChecked = true;
                case SwitchCell sc: return () => sc.On = !sc.On;
            }
            if (e is Label l && l.FormattedText != null)
                foreach (var span in l.FormattedText.Spans)
                    foreach (var g in span.GestureRecognizers.OfType<TapGestureRecognizer>())
                        return () => g.SendTapped(l);
            for (var x = e; x != null && !(x is Page) && !(x is Cell) && !(x is ItemsView); x = x.Parent)
            {
                if (x is View v)
                {
                    var tap = v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    if (tap != null)
                        return () => tap.SendTapped(v);
                    if (x != e && itemOf.TryGetValue(v, out _))
                        return null;
                }
            }
            return null;
        }

        /// <summary>Taps what shows text: an exact match first, else the first that contains it; "TEXT #N" taps the Nth of them, in the printed order.</summary>
        public string Tap(string text)
        {
            var nth = System.Text.RegularExpressions.Regex.Match(text, @"^(.*\S)\s+#(\d+)$");
            var n = nth.Success ? int.Parse(nth.Groups[2].Value) : 1;
            if (nth.Success)
                text = nth.Groups[1].Value;
            var all = Collect(Screen.VisiblePage(Application.Current)).Where(s => s.Tap != null && !string.IsNullOrWhiteSpace(s.Text)).ToList();
            var hits = all.Where(s => string.Equals(s.Text.Trim(), text, StringComparison.OrdinalIgnoreCase)).ToList();
            if (hits.Count == 0)
                hits = all.Where(s => s.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            var hit = hits.ElementAtOrDefault(n - 1);
            if (hit == null)
                return $"nothing to tap shows \"{text}\"" + (n > 1 ? $" {n} times ({hits.Count})" : "");
            hit.Tap();
            return null;
        }

        static readonly BindablePropertyKey isFocusedKey = (BindablePropertyKey)typeof(VisualElement)
            .GetField("IsFocusedPropertyKey", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(null);
        VisualElement focused;

        /// <summary>Types into the entry whose placeholder (or title) starts the line; the rest is the text.</summary>
        public string Enter(string line)
        {
            // A placeholder is matched with or without its trailing dots ("Origin..." or "Origin").
            var fields = Collect(Screen.VisiblePage(Application.Current))
                .Where(s => s.Element is InputView || s.Element is SearchBar || s.Element is Picker || s.Element is DatePicker || s.Element is TimePicker || s.Element is EntryCell)
                .Where(s => !string.IsNullOrEmpty(s.Text))
                .SelectMany(s => new[] { s.Text, s.Text.TrimEnd('.', '\u2026', ':', ' ') }.Distinct().Select(name => (Name: name, Shown: s)))
                .Where(f => line.StartsWith(f.Name + " ", StringComparison.OrdinalIgnoreCase) || line.StartsWith(f.Name + ": ", StringComparison.OrdinalIgnoreCase) || line.Equals(f.Name, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(f => f.Name.Length).ToList();
            if (fields.Count == 0)
                return $"no entry to type in: \"{line}\"";
            var field = fields[0].Shown;
            var text = line.Length > fields[0].Name.Length ? line.Substring(fields[0].Name.Length).TrimStart(':').Substring(1) : "";
            // The finger first lands on the field: it takes the focus from the one before.
            if (field.Element is VisualElement touched && touched != focused)
            {
                if (focused != null)
                    ((IElementController)focused).SetValueFromRenderer(isFocusedKey, false);
                ((IElementController)touched).SetValueFromRenderer(isFocusedKey, true);
                focused = touched;
            }
            switch (field.Element)
            {
                case SearchBar sb:
                    sb.Text = text;
                    sb.OnSearchButtonPressed();
                    break;
                case InputView input:
                    // On a device each keystroke updates Text, so TextChanged fires once per
                    // character; here it fires once with the whole text, and Completed is never
                    // raised.
                    input.SetValue(input is Entry ? Entry.TextProperty : Editor.TextProperty, text);
                    break;
                case Picker p:
                    var index = Choices(p).ToList().FindIndex(c => string.Equals(c, text, StringComparison.OrdinalIgnoreCase));
                    if (index < 0)
                        return $"\"{field.Text}\" has no choice \"{text}\"";
                    // No choice dialog opens, unlike on a device: the index is set directly from
                    // the shown text, matched ignoring case, and a text matching no choice leaves
                    // the picker unchanged.
                    p.SelectedIndex = index;
                    break;
                case DatePicker dp:
                    // No date dialog opens: the text is parsed in the invariant culture and
                    // assigned directly, and text that does not parse throws a FormatException.
                    dp.Date = DateTime.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case TimePicker tp:
                    tp.Time = TimeSpan.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case EntryCell ec:
                    ec.Text = text;
                    break;
            }
            return null;
        }
    }
}
