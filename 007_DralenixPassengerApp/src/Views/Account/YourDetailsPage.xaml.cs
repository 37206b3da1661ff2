/*
 * Lets a signed-in passenger replace their profile photo and save edited account details. The
 * photo path runs from an action sheet through permission requests and the media picker into two
 * streams: one feeds an on-page preview that waits for confirmation, the other is downsampled,
 * re-encoded as JPEG and uploaded, and the returned user replaces the stored one. The details path
 * validates the view model, updates the account, logs in again with the stored password and pops
 * to the root page. Both paths read the user captured when the page is created. When opened with
 * payment details, the page shows the photo sheet at once and moves to payment after a successful
 * upload.
 */
using System;
using Xamarin.Forms;
using Dralenix.PassengerApp.Helpers;
using Dralenix.App.Services.Models.Api.Response;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.IO;
using FFImageLoading;
using Xamarin.Essentials;
using Dralenix.App.ViewModels.Account;
using RiseToolkit.Native;

namespace Dralenix.PassengerApp.Views.Account
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class YourDetailsPage : ContentPage
    {

        /// <summary>
        /// Captured once, when the page is built, from the stored user; its id and credentials
        /// drive both the upload and the details update.
        /// </summary>
        private APIUser user = App.Current.SettingsService.User;


        /// <summary>
        /// Is null when the constructor found no stored user, so every handler that uses it assumes
        /// a signed-in user.
        /// </summary>
        private RegisterViewModel ViewModel
        {
            get
            {
                return (RegisterViewModel)BindingContext;
            }
        }

        /// <summary>
        /// When set, the page is part of a purchase: the photo sheet opens on construction and a
        /// successful upload moves on to the payment page.
        /// </summary>
        public PaymentUserDetails PaymentUserDetails { get; internal set; }
        public Stream StreamToPreview { get; set; }
        //The image stream must be open and active to upload properly. This cannot be refreshed.
        public Stream StreamToUpload { get; set; }

        public YourDetailsPage()
        {
            InitializeComponent();
            
            if (App.Current.SettingsService.User != null)
            {
                BindingContext = new RegisterViewModel(App.Current.SettingsService.User, display: true);
            }
           
        }

        public YourDetailsPage(PaymentUserDetails paymentUserDetails)
        {
            InitializeComponent();

            if (App.Current.SettingsService.User != null)
            {
                BindingContext = new RegisterViewModel(App.Current.SettingsService.User, display: true);
            }

            PaymentUserDetails = paymentUserDetails;

            // Fire-and-forget, so the constructor returns while the sheet is still pending.
            DisplaySheet();
        }

        async void DisplaySheet()
        {
            await DisplayActionSheet();
        }

        protected override async void OnAppearing()
        {
        }

        async void Update_photo_Tapped(object sender, EventArgs e)
        {
            await DisplayActionSheet();
        }


        #region photo uploading

        /// <summary>
        /// Shows the choose/take sheet, requests the permissions that choice needs on the current
        /// platform, gets a file from the media picker and hands it to the preview; any other
        /// answer, including Cancel, returns at once.
        /// </summary>
        private async Task DisplayActionSheet()
        {
            string choose = Dralenix.App.Resources.AppResources.PhotoChoose;
            string takePhoto = Dralenix.App.Resources.AppResources.PhotoTake;

            var action =
                    await DisplayActionSheet(Dralenix.App.Resources.AppResources.PhotoUpload, Dralenix.App.Resources.AppResources.Cancel, null, choose, takePhoto);
            // Collected per platform; Android major version 13 or later uses its own pick
            // permission, earlier versions need storage access.
            var permissions = new List<Task<PermissionStatus>>();
            if (action == choose)
            {
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    permissions.Add(CheckAndRequestPermissionAsync(new Permissions.Photos()));
                }
                else if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    if (DeviceInfo.Version.Major >= 13)
                    {
                        permissions.Add(CheckAndRequestPermissionAsync(new PickPhotoPermission()));
                    }
                    else
                    {
                        permissions.Add(CheckAndRequestPermissionAsync(new Permissions.StorageRead()));
                    }

                }
            }
            else if (action == takePhoto)
            {
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    permissions.Add(CheckAndRequestPermissionAsync(new Permissions.Camera()));
                }
                else if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    // Below Android 13, capturing also needs storage write; the camera permission
                    // is requested in every Android case.
                    if (DeviceInfo.Version.Major < 13)
                    {
                        permissions.Add(CheckAndRequestPermissionAsync(new Permissions.StorageWrite()));
                    }

                    permissions.Add(CheckAndRequestPermissionAsync(new Permissions.Camera()));
                }
            }
            else
            {
                return; //user action cancelled
            }

            try
            {
                // Every permission request finishes before the picker opens; a denial then
                // surfaces from the media picker as a PermissionException handled below.
                await Task.WhenAll(permissions);
                FileResult file = null;
                if (action == choose)
                {
                    file = await MediaPicker.PickPhotoAsync();
                }
                else if (action == takePhoto)
                {
                    file = await MediaPicker.CapturePhotoAsync();
                }

                // A dismissed picker yields null; throwing sends it to the silent cancellation
                // handler rather than the generic error alert.
                if (file == null)
                {
                    throw new OperationCanceledException();
                }
                // Opening the file twice gives preview and upload separate streams, so showing the
                // image does not consume the data to be uploaded.
                StreamToPreview = await file.OpenReadAsync();
                StreamToUpload = await file.OpenReadAsync();

                DisplayConfirmModal();
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Feature is not supported on the device
                await DisplayAlert(Dralenix.App.Resources.ErrorResources.NoCameraTitle,
                   Dralenix.App.Resources.ErrorResources.NoCamera, "OK");
            }
            catch (PermissionException pEx)
            {
                var message = pEx.Message + ". " + Dralenix.App.Resources.ErrorResources.PleaseEnablePermissions;

                await App.Current.DisplayErrorMessage(Dralenix.App.Resources.ErrorResources.PermissionsNotGranted, message, "OK");
                // Permissions not granted
            }
            catch (OperationCanceledException)
            {
                return; //user action cancelled 
            }

            catch (Exception ex)
            {
                await App.Current.DisplayErrorMessage(Dralenix.App.Resources.ErrorResources.Error, ex.Message,
                    "OK");
            }
        }

        /// <summary>
        /// Flips the view model into confirm mode and shows the preview; does nothing if no preview
        /// stream was opened.
        /// </summary>
        private async void DisplayConfirmModal()
        {
            if (StreamToPreview == null)
                return;

            ViewModel.ShowConfirmImage = true;

            // Marshalled to the main thread because it can be reached after awaits that may not
            // have resumed there.
            Device.BeginInvokeOnMainThread(() =>
            {
                // The factory hands back the same preview stream on every call rather than opening
                // a new one.
                Image.Source = ImageSource.FromStream(() =>
                {
                    return StreamToPreview;
                });
            });
        }

        /// <summary>
        /// Wraps the held upload stream in a completed task, the shape FFImageLoading's stream
        /// loader expects.
        /// </summary>
        private async Task<Stream> UploadStream()
        {
            return await Task.FromResult(StreamToUpload);
        }

        /// <summary>
        /// Shrinks and re-encodes the held image, uploads it for the captured user id and, on
        /// success, stores and rebinds the returned user; failures show an alert and leave the
        /// stored user unchanged.
        /// </summary>
        private async Task UploadImage()
        {
            if (StreamToUpload == null)
                return;

            ViewModel.IsLoading = true;
            try
            {

            // FFImageLoading scales the image to 200 pixels wide and re-encodes it as JPEG before
            // upload.
            var jpegStream = await ImageService.Instance.LoadStream(token =>
            {
                return UploadStream();
            }).DownSample(200).AsJPGStreamAsync();

            var result = await App.Current.ApiService.UpdatePhoto(user.Id, jpegStream);

            if (!result.Success)
            {
                await DisplayAlert("Photo not uploaded", "We have not been able to upload this photo at this time.", "OK");
            }
            else
            {
                // A successful result with no user still rebinds from whatever user is stored.
                var newUser = result.Result;
                if (newUser != null)
                {
                    // Carries the locally held username and password onto the returned user before
                    // it replaces the stored one.
                    newUser.UserName = user.UserName;
                    newUser.Password = user.Password;
                    
                    App.Current.SettingsService.User = newUser;
                }

                // A new view model is bound, so confirm and loading flags on the old one no longer
                // affect the page.
                BindingContext = new RegisterViewModel(App.Current.SettingsService.User, display: true);

                if (PaymentUserDetails != null)
                {
                    await DisplayAlert("Photo Uploaded", "Photo upload succcessful. You can now continue with your purchase.", "OK");
                    await NavigationHelper.PaymentPage();
                }
            }
            }
            catch (Exception ex)
            {
                await App.Current.DisplayErrorMessage(Dralenix.App.Resources.ErrorResources.Error, ex.Message,
                    "OK");
            }
            // Reached after success or a caught error, so the loading indicator clears either way;
            // the early return above never set it.
            ViewModel.IsLoading = false;
        }
        /// <summary>
        /// Hides the preview before uploading the stream already held.
        /// </summary>
        async void ConfirmPhoto_Button_Clicked(object sender, EventArgs e)
        {
            ViewModel.ShowConfirmImage = false;
            await UploadImage();
        }

        /// <summary>
        /// Hides the preview and starts the sheet again, replacing both streams if a new file is
        /// picked.
        /// </summary>
        async void RetakePhoto_Button_Clicked(object sender, EventArgs e)
        {
            ViewModel.ShowConfirmImage = false;
            await DisplayActionSheet();
        }
        #endregion
        /// <summary>
        /// Does nothing when offline. Otherwise validates, then on a background thread updates the
        /// account, logs in again and stores the logged-in user; only a successful login pops to
        /// the root page.
        /// </summary>
        async void Register_Clicked(object sender, EventArgs e)
        {
            if (await App.IsOnline())
            {

                try
                {

                    ((RegisterViewModel)BindingContext).IsBusy = true;

                    var message = string.Empty;
                    // CanUpdate fills message through the ref argument when validation fails, and
                    // that text is shown in the alert.
                    if (ViewModel.CanUpdate(ref message))
                    {

                        bool updated = false;

                        // The update and login calls run synchronously inside this task, so alerts
                        // raised from it are sent back to the main thread.
                        await Task.Run(async () =>
                        {
                            var response = App.Current.AuthenticationService.UpdateUser(ViewModel, user.UserName, user.Password);

                            if (response.Success)
                            {
                                // Login reuses the stored password, since the view model it is
                                // given may not hold it.
                                ViewModel.Password = user.Password;

                                var result = App.Current.AuthenticationService.Login(ViewModel);
                                updated = result.Success;

                                if (result.Success)
                                {
                                    ((RegisterViewModel)BindingContext).IsBusy = false;
                                    result.Result.UserName = user.UserName;
                                    result.Result.Password = user.Password;
                                    App.Current.SettingsService.User = result.Result;
                                }
                                else
                                {
                                    ((RegisterViewModel)BindingContext).IsBusy = false;

                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        await App.Current.DisplayErrorMessage("Not logged in", "We cannot verify you at this time. Please log out and try again", "OK");
                                    });
                                }
                            }
                            else
                            {
                                ((RegisterViewModel)BindingContext).IsBusy = false;
                                if (!string.IsNullOrEmpty(Dralenix.App.Services.Helpers.StringHelper.ErrorMessage(response.Messages)))
                                {
                                    var errorMessage = Dralenix.App.Services.Helpers.StringHelper.ErrorMessage(response.Messages);
                                }

                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await App.Current.DisplayErrorMessage("Not registered", "Could not update your details at this time. Please log out and try again", "OK");
                                });
                            }

                        });


                        // Set inside the task and read only after it has been awaited.
                        if (updated)
                        {
                            ((RegisterViewModel)BindingContext).IsBusy = false;

                            await Navigation.PopToRootAsync();
                        }

                    }
                    else
                    {
                        ((RegisterViewModel)BindingContext).IsBusy = false;

                        Device.BeginInvokeOnMainThread(async () =>
                        {

                            await App.Current.DisplayErrorMessage("Validation error", message, "OK");
                        });

                    }
                }
                catch (Exception)
                {
                    ((RegisterViewModel)BindingContext).IsBusy = false;
                }
            }

        }

        /// <summary>
        /// Requests the permission only when its current status is not Granted and returns the
        /// status after that request, or the checked status if none was needed.
        /// </summary>
        internal static async Task<PermissionStatus> CheckAndRequestPermissionAsync<T>(T permission) where T : Permissions.BasePermission
        {
            var status = await permission.CheckStatusAsync();
            if (status != PermissionStatus.Granted)
            {
                status = await permission.RequestAsync();
            }
            return status;
        }

    }
}
