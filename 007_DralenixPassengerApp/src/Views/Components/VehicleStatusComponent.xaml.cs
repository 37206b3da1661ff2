/*
 * A Xamarin.Forms grid that loads and shows live status for one vehicle, named by the bindable
 * VehicleRef. Setting VehicleRef, tapping, or running the Refresh command calls GetStatus, which
 * fetches the vehicle for the current region and stores it in Vehicle. Change notifications on
 * Vehicle, HasLiveInfo and IsLoading update the XAML bindings. After each fetch, whether it
 * succeeds or fails, a 15-second background delay sets IsTimeToRefresh. Starting a new fetch
 * cancels the delay that is still pending.
 */
using Plugin.Connectivity;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Dralenix.App.Services.Models.ApiV2.Response;
using System.Linq;
using System.Windows.Input;

namespace Dralenix.PassengerApp.Views.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VehicleStatusComponent : Grid
    {
        public DisplayInfo mainDisplayInfo { get; set; }
        bool isLoading = false;
        private bool _IsTimeToRefresh;

        CancellationTokenSource _CancellationTokenSource;

        public static readonly BindableProperty VehicleRefProperty =
                BindableProperty.Create(nameof(VehicleRef),
                                    returnType: typeof(string),
                                    propertyChanged: OnVehicleRefPropertyChanged,
                                    declaringType: typeof(VehicleStatusComponent),
                                    defaultValue: default(string));

        public string VehicleRef
        {
            get { return (string)GetValue(VehicleRefProperty); }
            set
            {
                SetValue(VehicleRefProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Fetches status only for a non-null reference, so clearing VehicleRef leaves the last
        /// loaded Vehicle in place.
        /// </summary>
        public static async void OnVehicleRefPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var component = (VehicleStatusComponent)bindable;
            var vehicleRef = (string)newValue;

            component.VehicleRef = vehicleRef;

            if (component.VehicleRef != null)
            {
                await component.GetStatus(component.VehicleRef);
            }

        }

        Vehicle _Vehicle { get; set; }

        /// <summary>
        /// Getter / setter that contains raising of property changes
        /// </summary>
        public Vehicle Vehicle
        {
            get => _Vehicle;
            set
            {
                _Vehicle = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(HasLiveInfo));
            }
        }

        public bool IsLoading
        {
            get => isLoading;
            set
            {
                isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        /// <summary>
        /// Returns false when Vehicle is null or when occupancy, timing status and last-cleaned are
        /// all null. The Vehicle setter raises this property's change so that bindings recompute
        /// it.
        /// </summary>
        public bool HasLiveInfo
        {
            get
            {
                if (Vehicle?.Occupancy == null &&
                    Vehicle?.TimingStatus == null &&
                    Vehicle?.LastCleaned == null)
                    return false;

                return true;
            }
        }

        public bool IsTimeToRefresh
        {
            get => _IsTimeToRefresh;
            set
            {
                _IsTimeToRefresh = value;
                OnPropertyChanged(nameof(IsTimeToRefresh));
            }
        }

        public VehicleStatusComponent()
        {
            // Read once, before BindingContext is set at the end of the constructor, so bindings
            // see it even though its setter raises no change.
            HasBusTimingStatus = App.Current.CompanyConfiguration.AppConfiguration.DralenixPassenger.HasBusTimingStatus;

            InitializeComponent();
            mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            BindingContext = this;
        }

        public ICommand Refresh
        {
            get
            {
                // A new Command is built on each get, and its parameter, not VehicleRef, supplies
                // the reference.
                return new Command<string>(async (s) => await GetStatus(s));
            }
        }

        public bool HasBusTimingStatus { get; private set; }

        public async Task GetStatus(string vehicleRef)
        {
            try
            {
                IsTimeToRefresh = false;
                IsLoading = true;

                // Cancels the timer from the previous fetch so it cannot set IsTimeToRefresh
                // during or just after this one.
                if (_CancellationTokenSource != null)
                {
                    if (_CancellationTokenSource.Token.CanBeCanceled)
                    {
                        _CancellationTokenSource.Cancel();
                    }
                }

                var response = await App.Current.NextStopApiService.GetVehicle(vehicleRef, App.Current.SettingsService.Region.Id, true, true, HasBusTimingStatus, false);

                // FirstOrDefault gives null when no objects come back, which makes HasLiveInfo
                // false.
                Vehicle = response.Objects.FirstOrDefault();
            }
            catch (Exception)
            {
            }
            finally
            {
                IsTimeToRefresh = false;
                IsLoading = false;
                // This source is the one the next call to GetStatus cancels.
                _CancellationTokenSource = new CancellationTokenSource();

                _ = Task.Run(async () =>
                {
                    // If a fetch ends at t=1s, the flag becomes true at t=16s, unless another
                    // fetch starts first. Cancellation makes Delay throw, so the next line is
                    // skipped.
                    await Task.Delay(TimeSpan.FromSeconds(15), _CancellationTokenSource.Token);
                    IsTimeToRefresh = true;
                });
            }
        }

        /// <summary>
        /// Tap handler from the XAML that refreshes using the bound VehicleRef.
        /// </summary>
        private async void RefreshTap(object sender, EventArgs e)
        {
            await GetStatus(VehicleRef);
        }
    }
}
