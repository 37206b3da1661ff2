/*
 * Shows a vehicle's arrival timing status, fetched from the next-stop API service when VehicleRef
 * is set, when the Refresh command runs or when the tap handler fires. Every fetch goes through
 * GetStatus. It flags loading, cancels the previous countdown, and stores either the result or a
 * NotAvailable fallback in BusTiming. It then starts a 15-second countdown that sets
 * IsTimeToRefresh. The component binds to itself, so its XAML reads these properties directly.
 * When the company configuration disables bus timing status, the constructor stops before building
 * the view.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Dralenix.App.Services.Models.ApiV2.Response;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Components {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VehicleTimingStatusComponent : Grid {

        /// <summary>
        /// Holds the latest fetch result, or the fallback after a failed fetch; it stays null until
        /// the first GetStatus completes.
        /// </summary>
        private BusTimingsModel _BusTiming;
        private bool isLoading;
        private bool _IsTimeToRefresh;
        /// <summary>
        /// Controls the pending 15-second countdown; it is replaced after each fetch so that the
        /// next fetch can cancel it.
        /// </summary>
        private CancellationTokenSource _CancellationTokenSource;

        public DisplayInfo mainDisplayInfo { get; set; }

        public static readonly BindableProperty VehicleRefProperty = BindableProperty.Create(
            "VehicleRef",
            typeof(string),
            typeof(VehicleTimingStatusComponent),
            null,
            BindingMode.TwoWay,
            propertyChanged: OnVehicleRefPropertyChanged);

        public string VehicleRef {
            get { return (string)GetValue(VehicleRefProperty); }
            set {
                SetValue(VehicleRefProperty, value);
                OnPropertyChanged("VehicleRef");
            }
        }

        /// <summary>
        /// Runs when the bindable value changes; a null reference skips the fetch and leaves the
        /// previous BusTiming in place.
        /// </summary>
        public static async void OnVehicleRefPropertyChanged(BindableObject bindable, object oldValue, object newValue) {
            var component = (VehicleTimingStatusComponent)bindable;
            var vehicleRef = (string)newValue;
            component.VehicleRef = vehicleRef;
            if (component.VehicleRef != null) {
                await component.GetStatus(component.VehicleRef);
            }
        }

        public BusTimingsModel BusTiming {
            get { return _BusTiming; }
            set {
                _BusTiming = value;
                OnPropertyChanged("BusTiming");
            }
        }

        public bool IsLoading {
            get { return isLoading; }
            set {
                isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        public bool IsTimeToRefresh {
            get { return _IsTimeToRefresh; }
            set {
                _IsTimeToRefresh = value;
                OnPropertyChanged("IsTimeToRefresh");
            }
        }

        public VehicleTimingStatusComponent() {
            // Returning here leaves the grid without its XAML content and without a binding
            // context.
            if (!App.Current.CompanyConfiguration.AppConfiguration.DralenixPassenger.HasBusTimingStatus) {
                return;
            }
            InitializeComponent();
            mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            BindingContext = this;
        }

        public ICommand Refresh {
            get {
                // The command parameter, not the VehicleRef property, is used as the vehicle
                // reference, and each read of Refresh creates a new command.
                return new Command<string>(async (string s) => {
                    await GetStatus(s);
                });
            }
        }

        public async Task GetStatus(string vehicleRef) {
            try {
                IsTimeToRefresh = false;
                IsLoading = true;
                // Cancelling makes the earlier countdown's Task.Delay throw, so that countdown
                // never sets IsTimeToRefresh.
                if (_CancellationTokenSource != null && _CancellationTokenSource.Token.CanBeCanceled) {
                    _CancellationTokenSource.Cancel();
                }
                BusTiming = await App.Current.NextStopApiService.GetBusTimings(vehicleRef);
            } catch (Exception) {
                // Any exception from the fetch is absorbed here and shown as NotAvailable with 0
                // minutes, so callers never see it.
                BusTiming = new BusTimingsModel { Minutes = 0, Status = BusTimingStatus.NotAvailable };
            } finally {
                IsTimeToRefresh = false;
                IsLoading = false;
                _CancellationTokenSource = new CancellationTokenSource();
                // This task is not awaited, so GetStatus returns right after the fetch; if no
                // other fetch happens within 15 seconds, IsTimeToRefresh becomes true.
                Task.Run(async () => {
                    await Task.Delay(TimeSpan.FromSeconds(15), _CancellationTokenSource.Token);
                    IsTimeToRefresh = true;
                });
            }
        }

        /// <summary>
        /// Passes the current VehicleRef without the null check that the property-changed handler
        /// applies.
        /// </summary>
        private async void RefreshTap(object sender, EventArgs e) {
            await GetStatus(VehicleRef);
        }
    }
}
