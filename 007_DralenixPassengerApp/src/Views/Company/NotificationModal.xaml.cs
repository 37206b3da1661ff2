/*
 * Shows the next-stop and audio announcement toggles and saves them to the shared Notifications
 * settings. The constructor copies the current settings into a view model. The toggle handlers
 * change that view model as the switches move. Cancel_Clicked writes the view-model values back to
 * the settings, broadcasts the old and new pairs, and closes the modal. OnAppearing first checks
 * location permission, since next-stop alerts depend on it.
 */
using System;
using Dralenix.App.Utils;
using Dralenix.App.ViewModels;
using Plugin.Geolocator;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Company {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationModal : ContentPage {
        NotificationModalViewModel ViewModel => (NotificationModalViewModel)BindingContext;

        /// <summary>
        /// Captured once at construction so the Notification_Change message can report what the
        /// settings were before this modal changed them.
        /// </summary>
        bool HasAudioNotificationsOriginal { get; set; }
        bool HasNextStopNotificationsOriginal { get; set; }

        public NotificationModal() {
            InitializeComponent();

            HasAudioNotificationsOriginal = Dralenix.App.Utils.Notifications.AudioAnnouncementEnabled;
            HasNextStopNotificationsOriginal = Dralenix.App.Utils.Notifications.NextStopAlertEnabled;

            BindingContext = new NotificationModalViewModel {
                HasAudioAlertNotifications = this.HasAudioNotificationsOriginal,
                HasNextStopNotifications = this.HasNextStopNotificationsOriginal
            };
        }


        /// <summary>
        /// Commits the view-model choices to the settings, sends old and new values under
        /// "Notification_Change", then dismisses the modal.
        /// </summary>
        async void Cancel_Clicked(object sender, EventArgs e) {
            // IsBusy stops a second tap from saving and popping again while the first pop is still
            // awaited.
            if (ViewModel.IsBusy == true) {
                return;
            }

            ViewModel.IsBusy = true;
            Dralenix.App.Utils.Notifications.NextStopAlertEnabled = this.ViewModel.HasNextStopNotifications;
            Dralenix.App.Utils.Notifications.AudioAnnouncementEnabled = this.ViewModel.HasAudioAlertNotifications;

            MessagingCenter.Send(this, "Notification_Change", new NotificationEventArgs() {
                HasAudioNotificationsOld = this.HasAudioNotificationsOriginal,
                HasNextStopNotificationsOld = this.HasNextStopNotificationsOriginal,
                HasAudioNotificationsNew = this.ViewModel.HasAudioAlertNotifications,
                HasNextStopNotificationsNew = this.ViewModel.HasNextStopNotifications
            });

            // Pops only when something is on the modal stack, so it does not fail when the page
            // was shown without a modal push.
            if (Navigation.ModalStack.Count > 0)
                await Navigation.PopModalAsync();
            ViewModel.IsBusy = false;
        }

        /// <summary>
        /// base.OnAppearing runs only after permission is granted; on refusal, an error or an
        /// Unknown status, the method returns before it.
        /// </summary>
        protected override async void OnAppearing() {
            bool status = await CheckPermissions();
            if (status == false) {
                return;
            }
            base.OnAppearing();
        }


        /// <summary>
        /// Returns true only when the location status ends up Granted, either already or after a
        /// request. Any exception is swallowed and yields false.
        /// </summary>
        async System.Threading.Tasks.Task<bool> CheckPermissions() {

            try {
                var currentStatus = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Location);
                if (currentStatus != Plugin.Permissions.Abstractions.PermissionStatus.Granted) {


                    if (await Plugin.Permissions.CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Plugin.Permissions.Abstractions.Permission.Location)) {

                        await DisplayAlert("Your location is needed", "We need to your loaction to announce the next stop", "OK");
                    }

                    var results = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Location);

                    // If the request result lacks a Location entry, the earlier non-granted status
                    // is kept.
                    if (results.ContainsKey(Plugin.Permissions.Abstractions.Permission.Location)) {
                        currentStatus = results[Plugin.Permissions.Abstractions.Permission.Location];
                    }
                }

                if (currentStatus == Plugin.Permissions.Abstractions.PermissionStatus.Granted) {
                    return true;
                } else if (currentStatus != Plugin.Permissions.Abstractions.PermissionStatus.Unknown) {
                    await DisplayAlert("Location Denied", "Can not continue, try again.", "OK");
                }
            } catch (Exception) {
            }
            return false;
        }

        /// <summary>
        /// Turning the switch on keeps next-stop alerts on only if geolocation is both available
        /// and enabled. For example, available but disabled shows "Enable Location" and forces
        /// false. The choice is saved only when Cancel_Clicked runs.
        /// </summary>
        private void Alert_Toggled(object sender, ToggledEventArgs e) {

            var geoLocator = CrossGeolocator.Current;
            if (e.Value && geoLocator.IsGeolocationAvailable && geoLocator.IsGeolocationEnabled) {
                ViewModel.HasNextStopNotifications = e.Value;
            } else if (e.Value && !geoLocator.IsGeolocationAvailable) {
                App.Current.MainPage.DisplayAlert("Location needed", "Your device doesn't seem to be able to share your location", "OK");
                ViewModel.HasNextStopNotifications = false;
            } else if (e.Value && !geoLocator.IsGeolocationEnabled) {
                App.Current.MainPage.DisplayAlert("Enable Location", "We need access to your location to use this feature. Please turn it on", "OK");
                ViewModel.HasNextStopNotifications = false;
            } else {
                ViewModel.HasNextStopNotifications = false;
            }
        }

        /// <summary>
        /// Unlike the next-stop switch, this writes the audio setting right away.
        /// </summary>
        private void Audio_Toggled(object sender, ToggledEventArgs e) {
            ViewModel.HasAudioAlertNotifications = e.Value;
            Dralenix.App.Utils.Notifications.AudioAnnouncementEnabled = e.Value;
        }
    }
}
