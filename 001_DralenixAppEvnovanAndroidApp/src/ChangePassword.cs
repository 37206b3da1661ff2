/*
 * Lets the signed-in user change their password. Init binds the three password fields, the buttons
 * and the panels. The Enter key moves focus from old password to new password to confirmation, and
 * on the last field it hides the keyboard. The change button checks the form before UpdatePassword
 * calls AuthenticationService.ChangePassword on a background task and applies the result on the UI
 * thread. On success, the saved user gets the new password and the form is replaced by a
 * completion panel with a home button.
 */
using Android.App;
using System;
using Android.OS;
using Android.Widget;
using Android.Views;
using Dralenix.App.Evnovan.AndroidApp.Service;
using Android.Graphics;
using Android.Provider;
using System.Threading.Tasks;
using System.Net.Http;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Helpers;
using Dralenix.App.Services;

namespace Dralenix.App.Evnovan.AndroidApp
{
    [Activity(Label = "Evnovan Surrey",
        Icon = "@drawable/icon",
        Theme = "@android:style/Theme.Holo.Light",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ChangePassword : BaseActivity
    {
        public static readonly int PickImageId = 1000;

        LinearLayout ll_main;
        LinearLayout ll_complete;
        Button bt_changePassword;
        Button bt_home;
        EditText et_oldPassword, et_newPassword, et_newPasswordConfirm;
        LinearLayout ll_message;
        APIUser user;
        ImageView profileImage;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(Android.Views.WindowFeatures.NoTitle);

            SetContentView(Resource.Layout.change_password);
            user = AuthenticationService.GetCurrentUser();

            // Init still runs when no user is found, after the login screen has been started.
            if (user == null)
            {
                StartActivity(typeof(LoginActivity));
            }

            Init();
        }

        void Init()
        {
            InitBack();
            et_oldPassword = (EditText)FindViewById(Resource.Id.et_oldPassword);
            et_oldPassword.Typeface = Typeface.Default;
            // ImeNull is the action id reported for a plain Enter key. Any other action sets
            // Handled to false so the default editor handling still runs.
            et_oldPassword.EditorAction += (sender, e) => {
                if (e.ActionId == Android.Views.InputMethods.ImeAction.ImeNull)
                    et_newPassword.RequestFocus();
                else
                    e.Handled = false;
            };
            et_newPassword = (EditText)FindViewById(Resource.Id.et_newPassword);
            et_newPassword.Typeface = Typeface.Default;
            et_newPassword.EditorAction += (sender, e) => {
                if (e.ActionId == Android.Views.InputMethods.ImeAction.ImeNull)
                    et_newPasswordConfirm.RequestFocus();
                else
                    e.Handled = false;
            };
            et_newPasswordConfirm = (EditText)FindViewById(Resource.Id.et_newPasswordConfirm);
            et_newPasswordConfirm.Typeface = Typeface.Default;
            et_newPasswordConfirm.EditorAction += (sender, e) => {
                if (e.ActionId == Android.Views.InputMethods.ImeAction.ImeNull)
                {
                    // Hides the soft keyboard once the last field is confirmed, leaving the change
                    // button visible.
                    var mgr = (Android.Views.InputMethods.InputMethodManager)this.GetSystemService(Android.Content.Context.InputMethodService);
                    mgr.HideSoftInputFromWindow(et_newPasswordConfirm.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
                }
                else
                    e.Handled = false;
            };
            bt_changePassword = (Button)FindViewById(Resource.Id.btn_changePassword);
            bt_changePassword.Clickable = true;
            bt_changePassword.Click += bt_changePassword_OnClick;
            bt_home = (Button)FindViewById(Resource.Id.btn_home);
            bt_home.Clickable = true;
            bt_home.Click += bt_home_OnClick;
            ll_message = (LinearLayout)FindViewById(Resource.Id.ll_message);

            this.ll_main = (LinearLayout)FindViewById(Resource.Id.ll_main);
            this.ll_complete = (LinearLayout)FindViewById(Resource.Id.ll_complete);
            // The message and completion panels stay hidden until a change succeeds.
            ll_message.Visibility = ViewStates.Gone;
            ll_complete.Visibility = ViewStates.Gone;
        }

        void bt_home_OnClick(object sender, EventArgs eventArgs)
        {
            StartActivity(typeof(MainActivity));
        }

        void bt_changePassword_OnClick(object sender, EventArgs eventArgs)
        {
            ll_main.Visibility = ViewStates.Visible;
            ll_complete.Visibility = ViewStates.Gone;
            // Old and new passwords must both be non-empty, and the confirmation must equal the
            // new one. Example: new "b" with an empty confirmation fails the match check and shows
            // "Passwords do not match".
            if (!string.IsNullOrEmpty(et_oldPassword.Text) && !string.IsNullOrEmpty(et_newPassword.Text))
            {
                if (et_newPassword.Text == et_newPasswordConfirm.Text)
                {
                    this.UpdatePassword(user.Id, et_oldPassword.Text, et_newPassword.Text);
                }
                else
                {
                    ll_message.Visibility = ViewStates.Gone;
                    Toast.MakeText(this, "Passwords do not match", ToastLength.Long).Show();
                }
            }
            else
            {
                ll_message.Visibility = ViewStates.Gone;
                Toast.MakeText(this, "Form not complete", ToastLength.Long).Show();
            }
        }

       async void UpdatePassword(string id, string text1, string text2)
        {
            loading = ProgressDialog.Show(this, "Please wait...", "updating account info...", true);
            // ChangePassword is called synchronously, so it is wrapped in Task.Run to keep the UI
            // thread free while the dialog shows.
            await Task.Run(() =>
            {
                var result = AuthenticationService.ChangePassword(user.Id, et_oldPassword.Text, et_newPassword.Text);
                this.RunOnUiThread(() =>
                {
                    try
                    {
                        if (result.Success)
                        {
                            // The stored user is updated because other screens reuse the saved
                            // password, for example the checkout's card and payment calls.
                            user.Password = et_newPassword.Text;
                            AuthenticationService.SaveCurrentUser(user);
                            // On success the form is swapped for the completion panel.
                            ll_message.Visibility = ViewStates.Visible;
                            ll_main.Visibility = ViewStates.Gone;
                            ll_complete.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            Toast.MakeText(this, string.Format("{0}", StringHelper.ErrorMessage(result.Messages)), ToastLength.Long).Show();
                            ll_message.Visibility = ViewStates.Gone;
                        }
                    }
                    catch (Exception ex)
                    {
                        Toast.MakeText(this, string.Format("Please try again"), ToastLength.Long).Show();
                    }
                    Loaded();
                });
            });
        }
    }
}
