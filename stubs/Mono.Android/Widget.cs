// Stand-in of Android.Widget (Mono.Android): layouts, texts and edit fields that keep what was set or typed,
// buttons and images, pickers, the search view and toasts (recorded on the stand-in device).
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Java.Lang;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }
    public enum ToastLength { Short = 0, Long = 1 }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Orientation Orientation { get; set; }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public float Weight { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Nothing scrolls here, unlike Android, where the scroll position moves to x and y.
        /// </summary>
        public void ScrollTo(int x, int y) { }
    }

    public class TextView : View
    {
        ICharSequence text = new Java.Lang.String("");
        string hint;

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string Text
        {
            get => text.ToString();
            set => SetText(new Java.Lang.String(value), BufferType.Normal);
        }

        public ICharSequence TextFormatted
        {
            get => text;
            set => SetText(value, BufferType.Spannable);
        }

        public string Hint
        {
            get => hint;
            set { CheckThread(); hint = value; }
        }

        public Color? TextColor { get; private set; }
        public float TextSize { get; private set; }
        public Typeface Typeface { get; set; }
        public ImeAction ImeOptions { get; set; }
        public InputTypes InputType { get; set; }
        public bool LinksClickable { get; set; }
        public Android.Text.Method.IMovementMethod MovementMethod { get; set; }
        public int MaxLines { get; private set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public void SetText(string value, BufferType type) => SetText(new Java.Lang.String(value), type);

        public void SetText(ICharSequence value, BufferType type)
        {
            CheckThread();
            var before = text;
            text = value ?? new Java.Lang.String("");
            // Setting text equal to the current text fires no events. Android runs its text
            // watchers on every SetText, even when nothing changed.
            if (before.ToString() == text.ToString()) return;
            TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, before.Length(), text.Length()));
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new Editable(text.ToString())));
        }

        public void SetText(int resid) => Text = Resources.GetString(resid);
        /// <summary>
        /// The TextChanged event reports the whole text as replaced from position 0. Android's
        /// append reports a change that starts at the old end, with nothing removed.
        /// </summary>
        public void Append(string value) => Text += value;
        public void SetTextColor(Color color) { CheckThread(); TextColor = color; }
        /// <summary>
        /// The unit is ignored, and the raw size is kept as given. Android converts the size to
        /// pixels, and its TextSize reports that pixel value.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) { CheckThread(); TextSize = size; }
        public void SetLines(int lines) { MaxLines = lines; }
        public void SetMaxLines(int maxLines) { MaxLines = maxLines; }
        public void SetSingleLine(bool singleLine) { if (singleLine) MaxLines = 1; }
        public void SetSingleLine() => SetSingleLine(true);
        public void SetRawInputType(InputTypes type) { InputType = type; }

        /// <summary>The keyboard's action key pressed in this field; true when a handler took it.</summary>
        public void OnEditorAction(ImeAction actionCode)
        {
            var args = new EditorActionEventArgs(false, actionCode, null);
            EditorAction?.Invoke(this, args);
        }

        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        public override string ToString() => base.ToString() + " \"" + Text + "\"";
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Focusable = true; }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { Clickable = true; }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
    }

    public class CompoundButton : Button
    {
        bool isChecked;

        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                CheckThread();
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public override bool PerformClick()
        {
            Checked = !Checked;
            return base.PerformClick();
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>
    /// A tap on a checked radio button unchecks it, because the toggle comes from CompoundButton.
    /// On Android, tapping only ever checks a radio button.
    /// </summary>
    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>What the image shows: the drawable resource, the bitmap or the drawable that was set.</summary>
        public int ImageResource { get; private set; }
        public Bitmap ImageBitmap { get; private set; }
        public Drawable Drawable { get; private set; }

        public void SetImageResource(int resId) { CheckThread(); ImageResource = resId; ImageBitmap = null; Drawable = resId == 0 ? null : new ResourceDrawable(resId); }
        public void SetImageBitmap(Bitmap bm) { CheckThread(); ImageBitmap = bm; ImageResource = 0; Drawable = bm == null ? null : new BitmapDrawable(bm); }
        public void SetImageDrawable(Drawable drawable) { CheckThread(); Drawable = drawable; ImageResource = (drawable as ResourceDrawable)?.ResourceId ?? 0; ImageBitmap = (drawable as BitmapDrawable)?.Bitmap; }
        /// <summary>
        /// The filter is dropped, and the image is not tinted, unlike Android.
        /// </summary>
        public void SetColorFilter(Color color) { }

    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { Clickable = true; }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { UpdateDate(DateTime.Today.Year, DateTime.Today.Month - 1, DateTime.Today.Day); }
        public DatePicker(Context context, IAttributeSet attrs) : this(context) { }

        public int Year { get; private set; }
        /// <summary>Month, 0-11 as on Android.</summary>
        public int Month { get; private set; }
        public int DayOfMonth { get; private set; }
        public DateTime DateTime => new DateTime(Year, Month + 1, DayOfMonth);
        public long MinDate { get; set; }

        public void UpdateDate(int year, int month, int dayOfMonth) { Year = year; Month = month; DayOfMonth = dayOfMonth; }
    }

    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context) { }
        public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int Hour { get; set; }
        public int Minute { get; set; }
    }

    /// <summary>A search view: its framework children search_mag_icon, search_plate and search_src_text, as on Android.</summary>
    public class SearchView : LinearLayout
    {
        readonly EditText query;

        public SearchView(Context context) : base(context)
        {
            var plate = new LinearLayout(context) { Id = Content.Res.FrameworkIds.Get("search_plate") };
            query = new EditText(context) { Id = Content.Res.FrameworkIds.Get("search_src_text") };
            plate.AddView(query);
            AddView(new ImageView(context) { Id = Content.Res.FrameworkIds.Get("search_mag_icon") });
            AddView(plate);
        }

        public SearchView(Context context, IAttributeSet attrs) : this(context) { }

        public string Query => query.Text;
    }

    public class Toast : Java.Lang.Object
    {
        Toast(string text) { Text = text; }

        public string Text { get; private set; }
        public ToastLength Duration { get; set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text) { Duration = duration };
        public static Toast MakeText(Context context, ICharSequence text, ToastLength duration) => new Toast(text?.ToString()) { Duration = duration };
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.Resources.GetString(resId)) { Duration = duration };

        public void SetText(string text) => Text = text;

        /// <summary>Shows the toast: the stand-in device records its text.</summary>
        public void Show()
        {
            lock (AndroidDevice.Toasts) AndroidDevice.Toasts.Add(Text);
            Console.WriteLine("[device] toast: " + Text);
        }
    }
}

namespace Android.Webkit
{
    public class WebView : Android.Widget.FrameLayout
    {
        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string Url { get; private set; }
        public string Data { get; private set; }
    }
}
