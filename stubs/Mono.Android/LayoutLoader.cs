// Stand-in of Android's layout inflation (Mono.Android): builds the views of a layout from the app's layout file
// Resources/layout/NAME.xml (NAME: the Resource.Layout constant of the id), gives each view the id value of its
// Resource.Id constant, and places the fragments that the layout names (a MapFragment for a map).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Widget;

namespace Android.Views
{
    static class LayoutLoader
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        public static View Load(Context context, int resource, ViewGroup root, bool attachToRoot)
        {
            var assembly = (context as Activity)?.GetType().Assembly ?? AndroidDevice.AppAssembly;
            var name = ResourceTable.Name("Layout", resource, assembly) ?? ResourceTable.Name("Layout", resource);
            if (name == null)
                throw new Resources.NotFoundException("Resource ID #0x" + resource.ToString("x") + " is no layout");
            var path = ResourceTable.File("layout", name, assembly) ?? ResourceTable.File("layout", name);
            if (path == null)
                throw new Resources.NotFoundException("Layout " + name + " (Resources/layout/" + name + ".xml) not found");
            var element = XDocument.Load(path).Root;
            if (element.Name.LocalName == "merge")
            {
                foreach (var child in element.Elements()) root.AddView(Build(context, child, assembly));
                return null;
            }
            var view = Build(context, element, assembly);
            if (root != null) view.LayoutParameters = Params(root, element);
            return view;
        }

        static View Build(Context context, XElement e, System.Reflection.Assembly assembly)
        {
            var tag = e.Name.LocalName;
            View view;
            if (tag == "include")
            {
                var layout = Ref((string)e.Attribute("layout"));
                var id = ResourceTable.Value("Layout", layout, assembly);
                view = LayoutInflater.From(context).Inflate(id, null);
            }
            else if (tag == "fragment")
            {
                var container = new FrameLayout(context);
                SetAttributes(container, e, assembly);
                var className = (string)e.Attribute(android + "name") ?? (string)e.Attribute("class");
                var fragment = CreateFragment(className);
                if (context is Activity activity && fragment != null)
                {
                    activity.FragmentManager.Add(container.Id, (string)e.Attribute(android + "tag"), fragment);
                    fragment.OnCreate(null);
                    var fragmentView = fragment.OnCreateView(activity.LayoutInflater, container, null);
                    fragment.View = fragmentView ?? container;
                    if (fragmentView != null) container.AddView(fragmentView);
                }
                return container;
            }
            else
            {
                view = Create(context, tag, assembly, e.HasElements);
            }
            SetAttributes(view, e, assembly);
            if (view is ViewGroup group && tag != "include")
                foreach (var child in e.Elements())
                {
                    if (child.Name.LocalName == "requestFocus") continue;
                    var childView = Build(context, child, assembly);
                    childView.LayoutParameters = Params(group, child);
                    group.AddView(childView);
                }
            return view;
        }

        /// <summary>The layout parameters of a child, of its parent's kind (android:layout_width/height).</summary>
        static ViewGroup.LayoutParams Params(ViewGroup parent, XElement e)
        {
            var width = Size((string)e.Attribute(android + "layout_width"));
            var height = Size((string)e.Attribute(android + "layout_height"));
            if (parent is LinearLayout)
            {
                var weight = (string)e.Attribute(android + "layout_weight");
                return new LinearLayout.LayoutParams(width, height, weight == null ? 0 : float.Parse(weight, System.Globalization.CultureInfo.InvariantCulture));
            }
            if (parent is RelativeLayout) return new RelativeLayout.LayoutParams(width, height);
            if (parent is FrameLayout) return new FrameLayout.LayoutParams(width, height);
            return new ViewGroup.MarginLayoutParams(width, height);
        }

        static int Size(string value)
        {
            if (value == null || value == "wrap_content") return ViewGroup.LayoutParams.WrapContent;
            if (value == "match_parent" || value == "fill_parent") return ViewGroup.LayoutParams.MatchParent;
            var number = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
            if (!float.TryParse(number, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var size)) return ViewGroup.LayoutParams.WrapContent;
            return value.EndsWith("dp") || value.EndsWith("dip") || value.EndsWith("sp") ? (int)(size * Resources.ForApp.DisplayMetrics.Density + 0.5f) : (int)size;
        }

        static Fragment CreateFragment(string className)
        {
            if (className == null) return null;
            var simple = className.Substring(className.LastIndexOf('.') + 1);
            var type = FindType(className) ?? typeof(LayoutLoader).Assembly.GetTypes().FirstOrDefault(t => t.Name == simple && typeof(Fragment).IsAssignableFrom(t));
            return type == null ? new Fragment() : (Fragment)Activator.CreateInstance(type);
        }

        static Type FindType(string fullName)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(fullName, false);
                if (t != null) return t;
            }
            return null;
        }

        static readonly string[] widgetNamespaces = { "Android.Widget.", "Android.Views.", "Android.Webkit." };

        static View Create(Context context, string tag, System.Reflection.Assembly assembly, bool hasChildren)
        {
            Type type = null;
            if (tag.Contains('.'))
            {
                type = assembly?.GetType(tag, false) ?? FindType(tag);
                if (type == null)
                {
                    // a library widget (e.g. androidx...CardView): the stand-in's widget of that simple name, if any
                    var simple = tag.Substring(tag.LastIndexOf('.') + 1);
                    type = widgetNamespaces.Select(ns => typeof(View).Assembly.GetType(ns + simple, false)).FirstOrDefault(t => t != null);
                }
            }
            else
            {
                type = widgetNamespaces.Select(ns => typeof(View).Assembly.GetType(ns + tag, false)).FirstOrDefault(t => t != null);
            }
            if (type == null || !typeof(View).IsAssignableFrom(type) || type.IsAbstract)
                type = hasChildren ? typeof(FrameLayout) : typeof(View);
            var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(Util.IAttributeSet) });
            if (withAttrs != null) return (View)withAttrs.Invoke(new object[] { context, null });
            return (View)Activator.CreateInstance(type, context);
        }

        static string Ref(string value) => value?.Substring(value.IndexOf('/') + 1);

        static void SetAttributes(View view, XElement e, System.Reflection.Assembly assembly)
        {
            var id = (string)e.Attribute(android + "id");
            if (id != null)
            {
                var name = Ref(id);
                var value = id.StartsWith("@android:") ? 0 : ResourceTable.Value("Id", name, assembly);
                view.Id = value != 0 ? value : View.GenerateViewId();
            }
            switch ((string)e.Attribute(android + "visibility"))
            {
                case "gone": view.Visibility = ViewStates.Gone; break;
                case "invisible": view.Visibility = ViewStates.Invisible; break;
            }
            var clickable = (string)e.Attribute(android + "clickable");
            if (clickable != null) view.Clickable = clickable == "true";
            var enabled = (string)e.Attribute(android + "enabled");
            if (enabled != null) view.Enabled = enabled == "true";
            var background = (string)e.Attribute(android + "background");
            if (background != null) SetBackground(view, background, assembly);
            if (view is TextView text)
            {
                var value = (string)e.Attribute(android + "text");
                if (value != null) text.Text = Text(value);
                var hint = (string)e.Attribute(android + "hint");
                if (hint != null) text.Hint = Text(hint);
                var inputType = (string)e.Attribute(android + "inputType");
                if (inputType != null && inputType.Contains("Password")) text.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
            }
            if (view is CompoundButton check && (string)e.Attribute(android + "checked") == "true")
                check.Checked = true;
            if (view is ImageView image)
            {
                var src = (string)e.Attribute(android + "src");
                if (src != null && src.StartsWith("@drawable/"))
                    image.SetImageResource(ResourceTable.Value("Drawable", Ref(src), assembly));
            }
            if (view is LinearLayout linear)
                linear.Orientation = (string)e.Attribute(android + "orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
        }

        static void SetBackground(View view, string value, System.Reflection.Assembly assembly)
        {
            if (value.StartsWith("@drawable/"))
                view.SetBackgroundResource(ResourceTable.Value("Drawable", Ref(value), assembly));
            else if (value.StartsWith("@color/") && ResourceTable.Colors.TryGetValue(Ref(value), out var colour))
                view.SetBackgroundColor(Graphics.Color.ParseColor(colour));
            else if (value.StartsWith("#"))
                view.SetBackgroundColor(Graphics.Color.ParseColor(value));
        }

        static string Text(string value)
        {
            if (value.StartsWith("@string/"))
                return ResourceTable.Strings.TryGetValue(Ref(value), out var s) ? s : Ref(value);
            return value.Replace("\\n", "\n").Replace("\\'", "'");
        }
    }
}
