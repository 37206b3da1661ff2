/*
 * A flyout view whose message, button text, show flag and command are bindable properties, so a
 * page can drive them through bindings. A change callback on Show pushes the new value into the
 * view's own IsVisible. The other three properties only store values, and nothing in this class
 * reads them.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Components
{
    /// <summary>
    /// A message with one button at the bottom of a page, shown while Show is true.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomFlyoutComponent : ContentView
    {
        public static readonly BindableProperty MessageProperty =
            BindableProperty.Create(nameof(Message), typeof(string), typeof(BottomFlyoutComponent));

        public static readonly BindableProperty BtnTextProperty =
            BindableProperty.Create(nameof(BtnText), typeof(string), typeof(BottomFlyoutComponent));

        /// <summary>
        /// The default is false, but the callback runs only when the value changes. Until Show is
        /// first set to true, IsVisible keeps whatever value it already had.
        /// </summary>
        public static readonly BindableProperty ShowProperty =
            BindableProperty.Create(nameof(Show), typeof(bool), typeof(BottomFlyoutComponent), false,
                propertyChanged: (bindable, oldValue, newValue) => ((BottomFlyoutComponent)bindable).IsVisible = (bool)newValue);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(BottomFlyoutComponent));

        public BottomFlyoutComponent()
        {
            InitializeComponent();
        }

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        public string BtnText
        {
            get => (string)GetValue(BtnTextProperty);
            set => SetValue(BtnTextProperty, value);
        }

        /// <summary>
        /// Setting Show goes through SetValue, so code and bindings alike trigger the IsVisible
        /// update.
        /// </summary>
        public bool Show
        {
            get => (bool)GetValue(ShowProperty);
            set => SetValue(ShowProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
    }
}
