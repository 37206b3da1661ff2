/*
 * Adds two bindable boolean settings, IsTop and EmulateAndroid, to a tabbed page. Both default to
 * false and bind two-way, and nothing here acts on them.
 */
using Xamarin.Forms;

namespace Dralenix.App.Controls
{
    public class CustomTabbedPage : TabbedPage
    {

        public bool IsTop
        {
            get => (bool)GetValue(_IsTop);
            set => SetValue(_IsTop, value);
        }

        public bool EmulateAndroid
        {
            get => (bool)GetValue(_EmulateAndroid);
            set => SetValue(_EmulateAndroid, value);
        }

        public static readonly BindableProperty _IsTop = BindableProperty.Create(
            "IsTop", typeof(bool), typeof(CustomTabbedPage), default(bool), BindingMode.TwoWay, null, null, null, null, null);

        /// <summary>
        /// An alias of _IsTop, so both names refer to one property. It must stay below _IsTop
        /// because static fields initialise in text order, and above it would copy null.
        /// </summary>
        public static readonly BindableProperty IsTopProperty = _IsTop;

        public static readonly BindableProperty _EmulateAndroid = BindableProperty.Create(
            "EmulateAndroid", typeof(bool), typeof(CustomTabbedPage), default(bool), BindingMode.TwoWay, null, null, null, null, null);

        public static readonly BindableProperty EmulateAndroidProperty = _EmulateAndroid;
    }
}
