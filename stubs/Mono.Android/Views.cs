// Stand-in of Android.Views (Mono.Android): views that keep their state and fire their listeners when the stand-in
// is told of a tap, view groups, the window, the layout inflater (which builds views from the app's layout files)
// and the input method manager. A view of a shown window touched from another thread than the UI thread throws
// CalledFromWrongThreadException, as on Android.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;

namespace Android.Views
{
    public class CalledFromWrongThreadException : Java.Lang.RuntimeException
    {
        public CalledFromWrongThreadException()
            : base("Only the original thread that created a view hierarchy can touch its views.") { }
    }

    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum WindowFeatures { NoTitle = 1, ActionBar = 8 }
    [Flags] public enum SoftInput { AdjustPan = 0x20, AdjustResize = 0x10, StateHidden = 0x2, StateAlwaysHidden = 0x3 }
    [Flags] public enum WindowManagerFlags { Secure = 0x2000, Fullscreen = 0x400, KeepScreenOn = 0x80, DrawsSystemBarBackgrounds = unchecked((int)0x80000000), TranslucentStatus = 0x4000000 }
    public enum KeyEventActions { Down = 0, Up = 1 }
    public enum Keycode { Back = 4, Enter = 66, Del = 67, Search = 84 }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public interface IViewParent : Runtime.IJavaObject
    {
        IViewParent Parent { get; }
    }

    public class View : Java.Lang.Object
    {
        /// <summary>
        /// The first generated id is 0x00ff0002, and later ids keep counting up past 0x00ffffff.
        /// Android instead hands out ids from 1 and wraps around before 0x01000000.
        /// </summary>
        static int nextGeneratedId = 0x00ff0001;

        ViewStates visibility;
        Drawable background;
        bool enabled = true;

        public View(Context context) { Context = context; }
        public View(Context context, Util.IAttributeSet attrs) : this(context) { }

        public Context Context { get; }
        public int Id { get; set; } = -1;
        public Java.Lang.Object Tag { get; set; }
        public Content.Res.Resources Resources => Context?.Resources ?? Content.Res.Resources.ForApp;
        public IViewParent Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public bool Clickable { get; set; }
        public bool LongClickable { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public bool IsFocused { get; private set; }
        public float Alpha { get; set; } = 1f;
        public int Width { get; set; }
        public int Height { get; set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        /// <summary>
        /// Each read gives a new Binder, so two reads on the same attached view are different
        /// objects. On Android, every view of a window returns that window's one token.
        /// </summary>
        public OS.IBinder WindowToken => IsAttachedToWindow ? new OS.Binder() : null;
        /// <summary>The drawable resource set as background (the stand-in keeps which one).</summary>
        public int BackgroundResource { get; private set; }
        /// <summary>The plain colour set as background, if one was.</summary>
        public Color? BackgroundColor { get; private set; }

        /// <summary>The activity (or dialog's activity) whose window shows the view's root, or null.</summary>
        internal Activity AttachedTo { get; set; }

        public bool IsAttachedToWindow
        {
            get
            {
                View v = this;
                while (v.Parent is View p) v = p;
                return v.AttachedTo != null;
            }
        }

        /// <summary>As on Android: a view of a shown hierarchy may be changed only on the UI thread.</summary>
        protected void CheckThread()
        {
            if (IsAttachedToWindow && !AndroidDevice.IsUiThread)
                throw new CalledFromWrongThreadException();
        }

        public ViewStates Visibility
        {
            get => visibility;
            set { CheckThread(); visibility = value; }
        }

        public bool Enabled
        {
            get => enabled;
            set { CheckThread(); enabled = value; }
        }

        public Drawable Background
        {
            get => background;
            set { SetBackgroundDrawable(value); }
        }

        public void SetBackgroundDrawable(Drawable drawable) { CheckThread(); background = drawable; BackgroundColor = null; }
        public void SetBackgroundResource(int resid) { CheckThread(); BackgroundResource = resid; background = Content.Res.Resources.ForApp.GetDrawable(resid); BackgroundColor = null; }
        public virtual void SetBackgroundColor(Color color) { CheckThread(); BackgroundColor = color; background = new ColorDrawable(color); }
        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }

        /// <summary>
        /// Focus is always taken and true is returned, even for a view that is not focusable. No
        /// other view loses focus, unlike Android, which refuses focus to such a view and moves
        /// focus away from the view that held it.
        /// </summary>
        public bool RequestFocus()
        {
            IsFocused = true;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            return true;
        }

        public bool Post(Action action) { AndroidDevice.Post(action); return true; }
        public bool PostDelayed(Action action, long delayMillis) => new Handler().PostDelayed(action, delayMillis);

        public static int GenerateViewId() => System.Threading.Interlocked.Increment(ref nextGeneratedId);

        // ---- events and listeners ----

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        IOnClickListener clickListener;

        public bool HasOnClickListeners => Click != null || clickListener != null;

        public void SetOnClickListener(IOnClickListener l)
        {
            clickListener = l;
            if (l != null) Clickable = true;
        }

        /// <summary>A tap on the view: its click listener and Click handlers run. True when one did.</summary>
        public virtual bool PerformClick()
        {
            var handled = false;
            if (clickListener != null) { clickListener.OnClick(this); handled = true; }
            if (Click != null) { Click(this, EventArgs.Empty); handled = true; }
            return handled;
        }

        public interface IOnClickListener : Runtime.IJavaObject
        {
            void OnClick(View v);
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
        }

        // ---- lookup ----

        public View FindViewById(int id) => Find(id);
        public T FindViewById<T>(int id) where T : View => (T)Find(id);

        internal virtual View Find(int id) => Id == id ? this : null;

        public override string ToString()
        {
            var name = Content.Res.ResourceTable.Name("Id", Id);
            return GetType().Name + (name != null ? " #" + name : "");
        }
    }

    public class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, Util.IAttributeSet attrs) : base(context, attrs) { }

        IViewParent IViewParent.Parent => Parent;

        public int ChildCount { get { lock (children) return children.Count; } }
        public View GetChildAt(int index) { lock (children) return index >= 0 && index < children.Count ? children[index] : null; }
        /// <summary>The children, in order (the stand-in lets the host walk the tree).</summary>
        public IReadOnlyList<View> Children { get { lock (children) return children.ToList(); } }

        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index)
        {
            CheckThread();
            if (child.Parent != null)
                throw new Java.Lang.Exception("The specified child already has a parent. You must call removeView() on the child's parent first.");
            lock (children)
            {
                if (index < 0 || index > children.Count) children.Add(child);
                else children.Insert(index, child);
            }
            child.Parent = this;
        }

        public virtual void RemoveAllViews()
        {
            CheckThread();
            lock (children)
            {
                foreach (var c in children) c.Parent = null;
                children.Clear();
            }
        }

        internal override View Find(int id)
        {
            if (Id == id) return this;
            foreach (var child in Children)
            {
                var found = child.Find(id);
                if (found != null) return found;
            }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public int MarginStart { get; set; }
        }
    }

    public class Window : Java.Lang.Object
    {
        readonly Activity activity;

        internal Window(Activity activity, View decor) { this.activity = activity; DecorView = decor; }

        public View DecorView { get; }
        public WindowManagerFlags Flags { get; private set; }
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
    }

    public interface IWindowManager : Runtime.IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    internal class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public class Display : Java.Lang.Object
    {
        /// <summary>
        /// Only density, dpi and pixel width and height are copied into outMetrics. Android fills
        /// in every field, such as the scaled density and the x and y dpi.
        /// </summary>
        public void GetMetrics(Util.DisplayMetrics outMetrics)
        {
            var m = Content.Res.Resources.ForApp.DisplayMetrics;
            outMetrics.Density = m.Density;
            outMetrics.DensityDpi = m.DensityDpi;
            outMetrics.WidthPixels = m.WidthPixels;
            outMetrics.HeightPixels = m.HeightPixels;
        }

        public int Width => Content.Res.Resources.ForApp.DisplayMetrics.WidthPixels;
        public int Height => Content.Res.Resources.ForApp.DisplayMetrics.HeightPixels;
    }

    public class LayoutInflater : Java.Lang.Object
    {
        LayoutInflater(Context context) { Context = context; }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>
        /// Builds the views of layout RESOURCE: the name of the Resource.Layout constant of that value, read from
        /// the app's Resources/layout/NAME.xml. With attachToRoot the views are added to root, which is returned.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = LayoutLoader.Load(Context, resource, root, attachToRoot);
            if (root != null && attachToRoot)
            {
                if (view != null) root.AddView(view);
                return root;
            }
            return view;
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { ImeNull = 0, Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7 }
    [Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>Whether the soft keyboard is shown.</summary>
        public bool IsKeyboardShown { get; private set; }
        /// <summary>
        /// The token and flags are ignored, and the keyboard is hidden whatever window they name.
        /// Android hides it only when the token belongs to the window that is taking input.
        /// </summary>
        public bool HideSoftInputFromWindow(OS.IBinder windowToken, HideSoftInputFlags flags) { var was = IsKeyboardShown; IsKeyboardShown = false; return was; }
    }
}
