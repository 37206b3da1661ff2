/*
 * Shows modal dialogs over a dimming backdrop and lets callers await them. Each public dialog
 * method stores a fresh TaskCompletionSource in SuccessTask, sets the bound text and image
 * properties, hides all five template frames, fades the backdrop and one frame in, then awaits
 * that task. The task completes when the Lottie success animation finishes (Success only) or when
 * CloseCommand runs. CloseCommand fades the backdrop out, hides every frame and then sets true or
 * a "Cancelled" exception. Only one SuccessTask is held, so only the most recently opened dialog's
 * task can be completed by these paths.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Dralenix.App.Converters;
using Dralenix.App.Resources;
using Dralenix.App.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalComponent : ContentView
    {
        /// <summary>
        /// Captured once in the constructor from the device's main display.
        /// </summary>
        public DisplayInfo mainDisplayInfo { get; set; }

        private string _Message { get; set; }

        /// <summary>
        /// Each text property raises a change notification on set, so XAML bindings against this
        /// control update when a dialog method assigns it.
        /// </summary>
        public string Message {

            get {
                return _Message;
            }

            set
            {
                _Message = value;

                OnPropertyChanged("Message");
            }
        }

        private string _Title { get; set; }

        public string Title
        {

            get
            {
                return _Title;
            }

            set
            {
                _Title = value;

                OnPropertyChanged("Title");
            }
        }

        private string _ButtonText { get; set; }

        public string ButtonText
        {

            get
            {
                return _ButtonText;
            }

            set
            {
                _ButtonText = value;

                OnPropertyChanged("ButtonText");

            }
        }

        public ImageSource _Image { get; set; }

        public ImageSource Image
        {
            get
            {
                return _Image;
            }

            set
            {
                _Image = value;

                OnPropertyChanged("Image");
            }

        }


        private string _CancelButtonText { get; set; }

        public string CancelButtonText
        {

            get
            {
                return _CancelButtonText;
            }

            set
            {
                _CancelButtonText = value;

                OnPropertyChanged("CancelButtonText");
            }
        }


        /// <summary>
        /// Shared completion source of the dialog that is currently open; each dialog method
        /// replaces it before showing anything.
        /// </summary>
        TaskCompletionSource<bool> SuccessTask;


        Easing easing = Easing.CubicInOut;

        /// <summary>
        /// Fade duration in milliseconds, used for both the backdrop and the frames.
        /// </summary>
        uint t = 250;

        public ModalComponent()
        {

            this.mainDisplayInfo = DeviceDisplay.MainDisplayInfo;

            // Binding to itself lets the template bind Title, Message, ButtonText,
            // CancelButtonText, Image and CloseCommand straight to this control's properties.
            this.BindingContext = this;

            this.InitializeComponent();

            // Started without awaiting; it fades the backdrop to 0, makes it invisible and hides
            // every frame, so the control starts empty.
            this.Backdrop(false);
        }


        Frame GenericSuccess;
        Frame GenericSuccessWithClose;
        Frame GenericMessageWithClose;
        Frame GenericConfirm;
        Frame GenericForm;

        //Animations

        Lottie.Forms.AnimationView GenericSuccessAnimation;
        Lottie.Forms.AnimationView GenericSuccessWithCloseAnimation;


        /// <summary>
        /// Resolves the named frames and animation views from the control template; the dialog
        /// methods and HideAllModals use these fields directly.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            GenericSuccess = (Frame)this.GetTemplateChild("GenericSuccess");
            GenericSuccessWithClose = (Frame)this.GetTemplateChild("GenericSuccessWithClose");
            GenericMessageWithClose = (Frame)this.GetTemplateChild("GenericMessageWithClose");
            GenericConfirm = (Frame)this.GetTemplateChild("GenericConfirm");
            GenericForm = (Frame)this.GetTemplateChild("GenericForm");

            GenericSuccessAnimation = (Lottie.Forms.AnimationView)this.GetTemplateChild("GenericSuccessAnimation");
            GenericSuccessWithCloseAnimation = (Lottie.Forms.AnimationView)this.GetTemplateChild("GenericSuccessWithCloseAnimation");

        }

        /// <summary>
        /// Both branches fade to the same target, so this is a fade to 1 or 0 followed by a
        /// visibility switch. Visibility is changed only after the fade, so a hide stays visible
        /// while it fades out.
        /// </summary>
        async Task Backdrop(bool show)
        {
            if (show)
            {
                await this.ModalBackdrop.FadeTo(show ? 1 : 0, t);
            }
            else
            {
                await this.ModalBackdrop.FadeTo(show ? 1 : 0, t);
            }

            this.ModalBackdrop.IsVisible = show;

            // Hiding also resets every frame, so the next dialog starts from opacity 0.
            if (!show)
            {
                this.HideAllModals();
            }
        }

        /// <summary>
        /// Opacity is zeroed as well as visibility, so that the FadeTo(1) in each dialog method
        /// visibly fades a frame in.
        /// </summary>
        void HideAllModals()
        {
            this.GenericSuccess.Opacity = 0;
            this.GenericSuccessWithClose.Opacity = 0;
            this.GenericMessageWithClose.Opacity = 0;
            this.GenericConfirm.Opacity = 0;
            this.GenericForm.Opacity = 0;

            this.GenericSuccess.IsVisible = false;
            this.GenericSuccessWithClose.IsVisible = false;
            this.GenericMessageWithClose.IsVisible = false;
            this.GenericConfirm.IsVisible = false;
            this.GenericForm.IsVisible = false;

        }


       /// <summary>
       /// Completes on its own when the success animation ends, not through CloseCommand.
       /// </summary>
       public async Task  Success(string title = "", string message = "")
        {

            this.SuccessTask = new TaskCompletionSource<bool>();

            this.Title = title;

            this.Message = message;

            this.HideAllModals();

            // Not awaited: the backdrop and the frame fade in together over the same duration.
            this.Backdrop(true);

            this.GenericSuccess.IsVisible = true;

            await this.GenericSuccess.FadeTo(1, t);

            // Removing before adding keeps exactly one subscription when Success is called
            // repeatedly.
            this.GenericSuccessAnimation.OnFinishedAnimation -= GenericSuccessAnimation_OnFinishedAnimation;
            this.GenericSuccessAnimation.OnFinishedAnimation += GenericSuccessAnimation_OnFinishedAnimation;

            // Plays only if the view exists and is not already animating, so a second call during
            // playback does not restart it.
            Device.BeginInvokeOnMainThread(() => {

                if (this.GenericSuccessAnimation != null && !this.GenericSuccessAnimation.IsAnimating)
                {
                    this.GenericSuccessAnimation.PlayAnimation();
                }

            });


            // Returns once the finished-animation handler has set SuccessTask.
            await this.SuccessTask.Task;

        }

        /// <summary>
        /// Hides the overlay first, then completes the task, so the caller resumes with the dialog
        /// gone.
        /// </summary>
        private async void GenericSuccessAnimation_OnFinishedAnimation(object sender, EventArgs e)
        {
            var Animation = (Lottie.Forms.AnimationView)sender;

            await this.Backdrop(false);


            // The completed check stops SetResult from throwing if the task already has a result.
            if (this.SuccessTask != null && !this.SuccessTask.Task.IsCompleted)
            {
                this.SuccessTask.SetResult(true);
            }

        }

        /// <summary>
        /// Unlike Success, no finished-animation handler is attached, so this returns only after
        /// CloseCommand runs.
        /// </summary>
        public async Task SuccessWithClose(string title = "", string message = "", string buttonText = "OK")
        {

            this.SuccessTask = new TaskCompletionSource<bool>();

            this.Title = title;

            this.Message = message;

            this.ButtonText = buttonText;

            this.HideAllModals();

            this.Backdrop(true);

            this.GenericSuccessWithClose.IsVisible = true;

            await this.GenericSuccessWithClose.FadeTo(1, t);

            Device.BeginInvokeOnMainThread(() => {

                if (this.GenericSuccessWithCloseAnimation != null && !this.GenericSuccessWithCloseAnimation.IsAnimating)
                {
                    this.GenericSuccessWithCloseAnimation.PlayAnimation();
                }

            });


            await this.SuccessTask.Task;

        }


        public async Task MessageWithClose(string title = "", string message = "", string buttonText = "OK", string image = null, string icon = null)
        {

            this.SuccessTask = new TaskCompletionSource<bool>();

            this.Title = title;

            this.Message = message;

            this.ButtonText = buttonText;

            // Image is assigned only when an image or icon is given; otherwise it keeps the value
            // left by an earlier dialog.
            if (image != null)
            {
                this.Image = ImageSource.FromResource(image);
            }

            // TryGetValue overwrites color through its out parameter, so White is only a
            // placeholder and the converter runs only when the "ColorPrimary" resource exists.
            object color = Color.White;
            if (icon != null && Application.Current.Resources.TryGetValue("ColorPrimary", out color))
            {

                // Runs after the resource-image branch, so when both image and icon are given, the
                // icon image replaces it.
                this.Image = (ImageSource)(new FontAwesomeConverter().Convert(icon, null, color, System.Globalization.CultureInfo.CurrentCulture));
            }



            this.HideAllModals();

            this.Backdrop(true);

            this.GenericMessageWithClose.IsVisible = true;

            await this.GenericMessageWithClose.FadeTo(1, t);

            await this.SuccessTask.Task;

        }

        /// <summary>
        /// With a false CloseCommand parameter the awaited task faults with "Cancelled", so callers
        /// must catch that exception to detect cancel.
        /// </summary>
        public async Task Confirm(string title = "", string message = "", string buttonText = null, string cancelButtonText = null, string image = null, string icon = null)
        {

            // A null or empty button text falls back to the upper-cased localized OK text;
            // cancelButtonText gets no fallback and may be null.
            if (string.IsNullOrEmpty(buttonText))
                buttonText = AppResources.OK.ToUpper();

            this.SuccessTask = new TaskCompletionSource<bool>();

            this.Title = title;

            this.Message = message;

            this.ButtonText = buttonText;

            this.CancelButtonText = cancelButtonText;

            if (image != null)
            {
                this.Image = ImageSource.FromResource(image);
            }

            object color = Color.White;
            if (icon != null && Application.Current.Resources.TryGetValue("ColorPrimary", out color))
            {

                this.Image = (ImageSource)(new FontAwesomeConverter().Convert(icon, null, color, System.Globalization.CultureInfo.CurrentCulture));
            }

            this.HideAllModals();

            this.Backdrop(true);

            this.GenericConfirm.IsVisible = true;

            await this.GenericConfirm.FadeTo(1, t);

            await this.SuccessTask.Task;

        }



        /// <summary>
        /// Sets no ButtonText or CancelButtonText, so the form frame shows whatever values the
        /// previous dialog left.
        /// </summary>
        public async Task CustomForm(string title = "", string message = "", string image = null, string icon = null)
        {

            this.SuccessTask = new TaskCompletionSource<bool>();

            this.Title = title;

            this.Message = message;

            

            if (image != null)
            {
                this.Image = ImageSource.FromResource(image);
            }

            object color = Color.White;
            if (icon != null && Application.Current.Resources.TryGetValue("ColorPrimary", out color))
            {

                this.Image = (ImageSource)(new FontAwesomeConverter().Convert(icon, null, color, System.Globalization.CultureInfo.CurrentCulture));
            }

            this.HideAllModals();

            this.Backdrop(true);

            this.GenericForm.IsVisible = true;

            await this.GenericForm.FadeTo(1, t);

            await this.SuccessTask.Task;

        }



        /// <summary>
        /// Each read builds a new Command whose bool parameter chooses between confirming and
        /// cancelling.
        /// </summary>
        public System.Windows.Input.ICommand CloseCommand{
            get{
                return new Command<bool>(async r => await CloseCommandAsync(r));
            }
        }


        async Task CloseCommandAsync(bool r)
        {
            // The dialog's task is taken at the tap, so a tap completes only the dialog it was
            // made on, not one opened while the overlay was hiding.
            var successTask = this.SuccessTask;

            // The hide and the result both run on the main thread, hide first, so the
            // overlay is fully hidden before the awaiting caller resumes.
            await Device.InvokeOnMainThreadAsync(async () => {

                await this.Backdrop(false);
            });

            // The completed check skips a task that was already finished, for example by the
            // success animation handler.
            if (successTask != null && !successTask.Task.IsCompleted)
            {

                Device.BeginInvokeOnMainThread(() => {
                
                    // True gives the awaiting caller a normal return; false makes its await throw
                    // an exception with the message "Cancelled".
                    if (r)
                    {
                        successTask.TrySetResult(true);
                    }
                    else
                    {
                        successTask.TrySetException(new Exception("Cancelled"));
                    }
                
                });
            }
        }
    }
}
