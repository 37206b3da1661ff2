/*
 * Shows a slide-in panel for a selected bus and lets the user dismiss it, open its service page or
 * send feedback about it. Binding a non-null Vehicle hands its VehicleRef to the status child and
 * animates the panel up into view; binding null animates it back below the screen. Tapping or
 * swiping runs a slide-out animation and then calls Unselect, which clears Vehicle and Service and
 * raises OnClosed for the host. BindingContext is the component itself, so its XAML binds straight
 * to these properties.
 */
using Dralenix.App.ViewModels.Travel;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.ViewModels;
using System;
using Dralenix.App;
using Xamarin.Essentials;
using Xamarin.Forms;
using Dralenix.Companies.Models;
using Dralenix.App.Events;
using Dralenix.PassengerApp.Helpers;
using Dralenix.PassengerApp.Views.Account;
using Dralenix.App.Services.Models.Api.Request;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusPinComponent : Grid
    {
        /// <summary>
        /// Raised by Unselect after Vehicle and Service are cleared, whether the panel was
        /// dismissed by tap or by swipe.
        /// </summary>
        public event EventHandler OnClosed;

        /// <summary>
        /// Read once in the constructor; its Height and Width set the off-screen distances used by
        /// the tap and swipe animations.
        /// </summary>
        public DisplayInfo mainDisplayInfo { get; set; }

        public BusPinComponent()
        {
            InitializeComponent();

            this.mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            // Parks the panel one full screen height below its resting place, so it stays hidden
            // until a vehicle is bound.
            this.ViewSelectedBus.TranslationY = mainDisplayInfo.Height;

            BindingContext = this;
        }

        /// <summary>
        /// Set only around the navigation in Tapped_ViewService.
        /// </summary>
        bool isLoading;
        public bool IsLoading
        {
            get => isLoading;
            set
            {
                isLoading = value;
                OnPropertyChanged();
            }
        }

        #region Properties

        public static readonly BindableProperty VehicleProperty =
            BindableProperty.Create(
                "Vehicle",
                typeof(LiveBusInfoModel),
                typeof(BusPinComponent),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnVehiclePropertyChanged);

        public LiveBusInfoModel Vehicle
        {
            get => (LiveBusInfoModel)GetValue(VehicleProperty);
            set
            {
                SetValue(VehicleProperty, value);
                OnPropertyChanged();
            }
        }

        public static readonly BindableProperty ServiceProperty =
            BindableProperty.Create(
                "Service",
                typeof(BusServiceItemViewModel),
                typeof(BusPinComponent),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnServicePropertyChanged);

        public BusServiceItemViewModel Service
        {
            get => (BusServiceItemViewModel)GetValue(ServiceProperty);
            set
            {
                SetValue(ServiceProperty, value);
                OnPropertyChanged();
            }
        }

        bool _HasStatus = true;
        public bool HasStatus
        {
            get => _HasStatus;
            set
            {
                _HasStatus = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The animation is not awaited by the binding system, so a new value can arrive while an
        /// earlier slide is still running.
        /// </summary>
        public static async void OnVehiclePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var component = (BusPinComponent)bindable;
            var val = (LiveBusInfoModel)newValue;

            component.Vehicle = val;

            if (component.Vehicle != null)
            {
                component.VehicleStatusComponent.VehicleRef = component.Vehicle.VehicleRef;

                // Slides to the resting position over 1000 ms with a bounce. A null vehicle
                // instead slides down over 500 ms, using a fresh display height.
                await component.ViewSelectedBus.TranslateTo(0, 0, 1000, Easing.BounceOut);
            }
            else
            {
                await component.ViewSelectedBus.TranslateTo(0, DeviceDisplay.MainDisplayInfo.Height, 500, Easing.SpringOut);
            }
        }

        public static async void OnServicePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var component = (BusPinComponent)bindable;
            var val = (BusServiceItemViewModel)newValue;

            component.Service = val;
        }

        private static void OnHasStatusPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var component = (BusPinComponent)bindable;
            var val = (bool)newValue;

            component.HasStatus = val;
        }

        #endregion

        #region Commands

        async void UnselectBus(object sender, EventArgs e)
        {
            // Unselect runs only after the slide-out finishes, so the panel keeps its content
            // until it is off screen.
            await ViewSelectedBus.TranslateTo(0, mainDisplayInfo.Height, 500, Easing.SpringOut);
            Unselect();
        }

        /// <summary>
        /// Moves the panel off screen in the swipe direction; for example, Left targets X = -Width
        /// and Up targets Y = -Height.
        /// </summary>
        async void SwipeUnselectBus(object sender, SwipedEventArgs e)
        {
            var easing = Easing.SpringOut;

            switch (e.Direction)
            {
                case SwipeDirection.Up:
                    await ViewSelectedBus.TranslateTo(0, (mainDisplayInfo.Height * -1), 1000, easing);
                    break;
                case SwipeDirection.Down:
                    await ViewSelectedBus.TranslateTo(0, mainDisplayInfo.Height, 1000, easing);
                    break;
                case SwipeDirection.Left:
                    await ViewSelectedBus.TranslateTo((mainDisplayInfo.Width * -1), 0, 1000, easing);
                    break;
                case SwipeDirection.Right:
                    await ViewSelectedBus.TranslateTo(mainDisplayInfo.Width, 0, 1000, easing);
                    break;
            }

            // Puts the panel back at its hidden spot below the screen, so the next selection rises
            // from the bottom as OnVehiclePropertyChanged expects.
            ViewSelectedBus.TranslationX = 0;
            ViewSelectedBus.TranslationY = mainDisplayInfo.Height;

            Unselect();
        }

        #endregion


        /// <summary>
        /// Setting Vehicle to null runs the change handler's slide-down branch toward a position
        /// the panel already holds after a tap or swipe.
        /// </summary>
        void Unselect()
        {   
            this.Vehicle = null;
            this.Service = null;

            if (OnClosed != null)
            {
                OnClosed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Without a bound Service there is nothing to open, so the tap does nothing.
        /// </summary>
        async void Tapped_ViewService(object sender, EventArgs e)
        {
            if(this.Service == null)
            {
                return;
            }

            IsLoading = true;

            await NavigationHelper.BusServicesPage(this.Service);

            IsLoading = false;
        }

        async void SendFeedback(object sender, EventArgs e)
        {
            // Uses the app's main page navigation, not this component's, because the help page is
            // opened from the root.
            var navigation = App.Current.MainPage.Navigation;

            // With LineRef "12" and VehicleRef "A7", the help text starts as "Service:
            // 12\nVehicle: A7\n\n".
            var changePage = new PageChangeEvent()
            {
                TabbedPage = new HelpPage(HelpIssue.App, $"Service: {Vehicle.LineRef}\nVehicle: {Vehicle.VehicleRef}\n\n"),
                NavigateAfterGoingToRoot = true
            };

            await NavigationHelper.ChangePage(navigation, changePage);
        }
    }
}
