/*
 * Keeps the current activity's window out of screenshots by setting its Secure flag while attached
 * and clearing it on detach.
 */
using Android.Views;
using NextStopApp.PassengerApp.Droid.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportEffect(typeof(ScreenshotSecureEffect), nameof(ScreenshotSecureEffect))]
namespace NextStopApp.PassengerApp.Droid.Effects {
	internal class ScreenshotSecureEffect : PlatformEffect {
		/// <summary>
		/// Kept so that detaching clears the flag on the same window it was set on.
		/// </summary>
		Window window;

		protected override void OnAttached() {
			var activity = Xamarin.Essentials.Platform.CurrentActivity;
			window = activity.Window;
			window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);
		}

		protected override void OnDetached() {
			window.ClearFlags(WindowManagerFlags.Secure);
		}
	}
}
