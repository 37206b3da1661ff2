/*
 * The launcher activity doubles as the login screen. On create it shows a progress dialog while
 * Init checks for a saved user. With no connection it opens MainActivity directly. Online, it logs
 * in again, then either saves the refreshed user and opens MainActivity or clears the saved user;
 * an exception also opens MainActivity. The form's fields and buttons are then wired on the UI
 * thread in every case. A manual login runs the service call on a background thread and handles
 * the result back on the UI thread.
 */
using System;

using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Content;
using Android.Content.PM;
using Dralenix.App.Evnovan.AndroidApp.Service;
using Newtonsoft.Json;
using Dralenix.App.Services.Models.Api;
using Dralenix.App.Services.Models.Api.Response;
using System.Threading.Tasks;
using Android.Graphics;
using Dralenix.App.Services.Helpers;
namespace Dralenix.App.Evnovan.AndroidApp
{
    [Activity(Label = "Evnovan Surrey", MainLauncher = true, Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LoginActivity : BaseActivity
    {
        private Button ll_login;
        private Button btn_register;
        private EditText password;
        private EditText username;
        private int count = 1;
        private LinearLayout forgotPassword;
        private LinearLayout ll_guest;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The window feature has to be requested before SetContentView, which is why these two
            // calls stay in this order.
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.LoginLayout);
            // Because StartInit is async void, only exceptions thrown before its first await reach
            // this catch.
            try
            {
                StartInit();
            }
            catch (Exception ex)
            {
            }
        }

        private async void StartInit()
        {
            // The dialog is indeterminate and stays up until the whole of Init, including the
            // re-login and UI wiring, has finished.
            var progress = ProgressDialog.Show(this, "Please wait...", "Checking account info...", true);
            await Init();
            progress.Hide();
        }
        private async Task Init()
        {
            var user = AuthenticationService.GetCurrentUser();
            if (user != null)
            {
                if (!IsOnline)
                {
                    StartActivity(typeof(MainActivity));
                }
                else
                {
                    try
                    {
                        //check current login
                        ResultWithResponseModel<APIUser> result = await Task.Run(() => AuthenticationService.Login(AppService.user.UserName, AppService.user.Password));
                        if (result.Success)
                        {
                            // The response carries no credentials, so the stored username and
                            // password are copied onto it and saved for the next start-up check.
                            result.Result.UserName = user.UserName;
                            result.Result.Password = user.Password;
                            AuthenticationService.SaveCurrentUser(result.Result);
                            StartActivity(typeof(MainActivity));
                        }
                        else
                        {
                            // Clearing the saved user means the next launch skips this automatic
                            // check; the login form below is still set up.
                            AuthenticationService.SaveCurrentUser(null);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed check still lets the user into the main screen with the cached
                        // account.
                        StartActivity(typeof(MainActivity));
                    }
                }
            }
            // This runs in every path, including after MainActivity was started, since this
            // activity is never finished here.
            this.RunOnUiThread(() =>
            {
                var mainLayout = FindViewById<FrameLayout>(Resource.Id.mainLayout);
                mainLayout.SetBackgroundColor(Color.White);
                password = FindViewById<EditText>(Resource.Id.ui_edit_password);
                password.Typeface = Typeface.Default;
                password.EditorAction += (sender, e) =>
                {
                    // ImeNull comes from the Enter key on the password field and hides the soft
                    // keyboard; any other action falls back to default handling.
                    if (e.ActionId == ImeAction.ImeNull)
                    {
                        InputMethodManager inputManager = (InputMethodManager)GetSystemService(Activity.InputMethodService);
                        inputManager.HideSoftInputFromWindow(password.WindowToken, HideSoftInputFlags.None);
                    }
                    else
                    {
                        e.Handled = false;
                    }
                };
                username = FindViewById<EditText>(Resource.Id.ui_edit_username);
                username.EditorAction += (sender, e) =>
                {
                    if (e.ActionId == ImeAction.ImeNull)
                    {
                        // Enter on the username field moves focus to the password field instead of
                        // submitting.
                        password.RequestFocus();
                    }
                    else
                    {
                        e.Handled = false;
                    }
                };

                ll_login = FindViewById<Button>(Resource.Id.ll_login);
                ll_login.Clickable = true;
                ll_login.Click += Login_OnClick;

                btn_register = FindViewById<Button>(Resource.Id.btn_register);
                btn_register.Clickable = true;
                btn_register.Click += Btn_register_Click;

                forgotPassword = FindViewById<LinearLayout>(Resource.Id.ll_forgot_password);
                forgotPassword.Clickable = true;
                forgotPassword.Click += forgotPassword_Click;
                ll_guest = FindViewById<LinearLayout>(Resource.Id.ll_guest);
                ll_guest.Clickable = true;
                ll_guest.Click += Ll_guest_Click;

            });

        }

        private void Ll_guest_Click(object sender, EventArgs e)
        {
            StartActivity(typeof(MainActivity));
        }

        #region BUTTON EVENT
        void Btn_register_Click(object sender, EventArgs e)
        {
            StartActivity(typeof(RegisterActivity));
        }

        void Login_OnClick(object sender, EventArgs eventArgs)
        {
            // The fields are read at click time, so whatever is currently typed is what gets sent.
            string username = this.username.Text;
            string password = this.password.Text;
            LogIn(username, password);

        }
        #endregion
        async void LogIn(string username, string password)
        {
            // The dialog is kept in the inherited loading field rather than a local.
            loading = ProgressDialog.Show(this, "Please wait...", "Checking account info...", true);
            try
            {
                // The login call blocks, so it runs off the UI thread; its result is posted back
                // because toasts and StartActivity need the UI thread.
                await Task.Run(() =>
                {
                    ResultWithResponseModel<APIUser> result = AuthenticationService.Login(username, password);
                    this.RunOnUiThread(() =>
                    {
                        if (result.Success)
                        {
                            result.Result.UserName = username;
                            result.Result.Password = password;
                            AuthenticationService.SaveCurrentUser(result.Result);
                            Loaded();
                            StartActivity(typeof(MainActivity));
                        }
                        else
                        {
                            // On failure the result's messages are shown as a long toast and the
                            // user stays on this screen.
                            Android.Widget.Toast.MakeText(this, StringHelper.ErrorMessage(result.Messages), Android.Widget.ToastLength.Long).Show();
                        }
                    });
                });
            }
            catch (Exception ex)
            {

            }
            // This runs after every path, success, failure or a swallowed exception, so on success
            // Loaded is called a second time.
            RunOnUiThread(() =>
            {
                Loaded();
            });

        }

        void forgotPassword_Click(object sender, EventArgs e)
        {
            StartActivity(typeof(ForgotPassword));
        }

    }
}
