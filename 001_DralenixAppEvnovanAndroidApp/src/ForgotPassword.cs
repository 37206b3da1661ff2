/*
 * Lets the user ask for a password reset by email. The send button rejects an empty field, then
 * SendPasswordReset shows a progress dialog, calls the authentication service on a background task
 * and, back on the UI thread, shows either the confirmation with the form hidden or the service's
 * error text. The reset-form button brings the form back for another try, and the login button
 * opens the login screen.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Threading.Tasks;
using Dralenix.App.Services.Helpers;
namespace Dralenix.App.Evnovan.AndroidApp
{
	[Activity (Label = "Evnovan Surrey", Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]			
	public class ForgotPassword : BaseActivity
	{
		Button yourDetails;

		EditText email;

		TextView message, errorMessage;

		LinearLayout ll_reset, ll_message;

		Button bt_resetForm;

		Button bt_Login;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			RequestWindowFeature (WindowFeatures.NoTitle);

			SetContentView (Resource.Layout.ForgotPassword);

			init ();
		}

		private void init()
		{
			InitBack ();

			yourDetails = (Button)FindViewById(Resource.Id.btnRegister);
			yourDetails.Clickable = true;
			yourDetails.Click += yourDetails_Click;

			email = (EditText)FindViewById(Resource.Id.txtEmail);

			message = (TextView) FindViewById(Resource.Id.txtMessage);
			errorMessage = (TextView) FindViewById(Resource.Id.txtError);

			ll_reset = (LinearLayout) FindViewById(Resource.Id.frameReset);
			ll_message = (LinearLayout) FindViewById(Resource.Id.frameMessage);

			bt_resetForm = (Button)FindViewById(Resource.Id.btnResetForm);
			bt_resetForm.Click += bt_resetForm_Click;

			bt_Login = (Button)FindViewById(Resource.Id.btnLogin);
			bt_Login.Click += bt_Login_Click;
		}

		void bt_Login_Click (object sender, System.EventArgs e)
		{
			StartActivity (typeof(LoginActivity));
		}

		/// <summary>
		/// Hides the message frame and shows the reset form again so another address can be sent.
		/// </summary>
		void bt_resetForm_Click (object sender, System.EventArgs e)
		{
			message.Visibility = ViewStates.Gone;
			ll_message.Visibility = ViewStates.Gone;
			ll_reset.Visibility = ViewStates.Visible;
		}

		void yourDetails_Click (object sender, System.EventArgs e)
		{
			var text = email.Text;

			// A null or empty field only shows a toast; no request is made.
			if (!string.IsNullOrEmpty (text)) {
				SendPasswordReset (text);
			} else {
				Toast.MakeText(this, "Please enter your email address", ToastLength.Long).Show();
			}
		}

		private async void SendPasswordReset (string text)
		{
			loading = ProgressDialog.Show(this, "Please wait...", "Contacting server...", true);
					
			try 
			{
				// The service call runs off the UI thread, so every view change after it is posted
				// back with RunOnUiThread.
				await Task.Run(() => { 
					var result = Service.AuthenticationService.ForgotPassword(email.Text);

					RunOnUiThread (() => {
						ll_message.Visibility = ViewStates.Visible;

						// On failure the form stays visible for a corrected address, and the error
						// text is built from result.Messages by StringHelper.ErrorMessage.
						if(result.Success)
						{									
							ll_reset.Visibility = ViewStates.Gone;
							message.Text = "We have now sent you an email with the instruction of how to reset your password";
							message.Visibility = ViewStates.Visible;
							errorMessage.Visibility = ViewStates.Gone;
						}
						else
						{										
							errorMessage.Text = StringHelper.ErrorMessage(result.Messages);
							errorMessage.Visibility = ViewStates.Visible;
						}

						Loaded ();
					});


				});
			}
			catch (Exception ex) 
			{	
				
			}

			// Runs once the task has finished or its exception has been caught, so Loaded is
			// reached even when the call fails.
			RunOnUiThread (() => {
				Loaded ();
			});
		}
	}
}
