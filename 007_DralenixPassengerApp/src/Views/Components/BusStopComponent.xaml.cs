/*
 * A Grid that shows the selected bus stop as a card that slides up from below the screen when
 * BusStop is set and drops back down when it is cleared. Dismissing by tap or swipe animates the
 * card off-screen, snaps it back to its hidden spot below the screen, then clears BusStop and
 * raises OnClosed. Tapping the card awaits navigation to that stop's departures while IsLoading is
 * true.
 */
using System;
using Dralenix.PassengerApp.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Dralenix.App.ViewModels.Travel;

namespace Dralenix.PassengerApp.Views.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusStopComponent : Grid
    {
        /// <summary>
        /// Two-way, so clearing the stop here also clears the bound source; every change runs the
        /// slide animation in OnBusStopPropertyChanged.
        /// </summary>
        public static readonly BindableProperty BusStopProperty = BindableProperty.Create(
            propertyName: "BusStop",
            returnType: typeof(BusStopViewModel),
            declaringType: typeof(BusStopComponent),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnBusStopPropertyChanged);

        private bool isLoading;

        public DisplayInfo mainDisplayInfo { get; set; }

        public event EventHandler OnClosed;

        /// <summary>
        /// Raised through OnPropertyChanged because the component is its own BindingContext, so the
        /// XAML can bind to it.
        /// </summary>
        public bool IsLoading
        {
            get => isLoading;
            set
            {
                isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        public BusStopViewModel BusStop
        {
            get => (BusStopViewModel) GetValue(BusStopProperty);
            set
            {
                SetValue(BusStopProperty, value);
                OnPropertyChanged(nameof(BusStop));
            }
        }

        public static async void OnBusStopPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var component = (BusStopComponent)bindable;
            var busStop = (BusStopViewModel)newValue;

            component.BusStop = busStop;

            if (component.BusStop != null)
            {
                // Translation (0, 0) is the card's resting, visible position; it starts one
                // display height below that.
                await component.ViewSelectedBusStop.TranslateTo(0, 0, 1000, Easing.BounceOut);
            }
            else
            {
                await component.ViewSelectedBusStop.TranslateTo(0, DeviceDisplay.MainDisplayInfo.Height, 500, Easing.SpringOut);
            }
        }

        public BusStopComponent()
        {
            InitializeComponent();

            mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            // Starts the card hidden one display height down, the same spot the dismiss paths
            // return it to.
            ViewSelectedBusStop.TranslationY = mainDisplayInfo.Height;
            BindingContext = this;
        }

        private async void UnselectBus(object sender, EventArgs e)
        {
            await ViewSelectedBusStop.TranslateTo(0, mainDisplayInfo.Height, 500, Easing.SpringOut);

            Unselect();
        }

        private async void SwipeUnselectBus(object sender, SwipedEventArgs e)
        {
            var easing = Easing.SpringOut;

            switch (e.Direction)
            {
                // Swiping up
                case SwipeDirection.Up:
                    // Up moves the card by a negative height, above the screen; left and right use
                    // the display width instead.
                    await ViewSelectedBusStop.TranslateTo(0, mainDisplayInfo.Height * -1, 1000, easing);
                    break;
                // Swiping down
                case SwipeDirection.Down:
                    await ViewSelectedBusStop.TranslateTo(0, mainDisplayInfo.Height, 1000, easing);
                    break;
                // Swiping left
                case SwipeDirection.Left:
                    await ViewSelectedBusStop.TranslateTo(mainDisplayInfo.Width * -1, 0, 1000, easing);
                    break;
                // Swiping right
                case SwipeDirection.Right:
                    await ViewSelectedBusStop.TranslateTo(mainDisplayInfo.Width, 0, 1000, easing);
                    break;
            }

            // Reset card to original position
            ViewSelectedBusStop.TranslationX = 0;
            ViewSelectedBusStop.TranslationY = mainDisplayInfo.Height;

            Unselect();
        }

        private void Unselect()
        {
            // Goes through the bindable property, so it also triggers the hide animation and
            // reaches the two-way source.
            BusStop = null;

            if (OnClosed != null)
            {
                OnClosed(this, EventArgs.Empty);
            }
        }

        private async void Tapped_ViewBusStop(object sender, EventArgs e)
        {
            // Without a stop there is nothing to show departures for.
            if (BusStop == null)
                return;

            IsLoading = true;

            await NavigationHelper.Departures(BusStop);

            IsLoading = false;
        }
    }
}
