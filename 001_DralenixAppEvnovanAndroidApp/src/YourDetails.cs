/*
 * Lets the signed-in user edit their first name, last name and telephone. OnCreate loads the saved
 * user and sends the user to LoginActivity when there is none. Otherwise Init fills the fields
 * from that user and hooks the update button, and the click handler checks both names before
 * calling Update. Update runs the server call on a worker thread. Only on success does it copy the
 * new values onto the shared user object and save it, so the stored user matches what the server
 * accepted. It calls Loaded whatever the outcome.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Dralenix.App.Evnovan.AndroidApp.Service;
using Dralenix.App.Services.Helpers;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.Evnovan.AndroidApp
{
    /// <summary>
    /// Shows the signed-in user's name and telephone and saves changes to them.
    /// </summary>
    [Activity(Label = "Evnovan Surrey", Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class YourDetails : BaseActivity
    {
        EditText firstName, lastName, number;
        TextView email;
        Button btn_update;
        APIUser user;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.YourDetails);

            // Read before Init, which dereferences user for every field. With no user the activity
            // hands off to login and returns, so Init never runs on null.
            user = AuthenticationService.GetCurrentUser();
            if (user == null)
            {
                StartActivity(typeof(LoginActivity));
                Finish();
                return;
            }

            Init();
        }

        void Init()
        {
            InitBack();

            firstName = FindViewById<EditText>(Resource.Id.firstName);
            firstName.Text = user.FirstName;
            lastName = FindViewById<EditText>(Resource.Id.lastName);
            lastName.Text = user.LastName;
            number = FindViewById<EditText>(Resource.Id.number);
            number.Text = user.PhoneNumber;
            email = FindViewById<TextView>(Resource.Id.email);
            // Shows the e-mail address when there is one and falls back to the user name.
            email.Text = user.EmailAddress ?? user.UserName;

            btn_update = FindViewById<Button>(Resource.Id.btn_update);
            btn_update.Click += btn_update_Click;
        }

        void btn_update_Click(object sender, EventArgs e)
        {
            // Only the names are required; an empty telephone is passed on as it is.
            if (string.IsNullOrEmpty(firstName.Text) || string.IsNullOrEmpty(lastName.Text))
            {
                Toast.MakeText(this, "Please enter your first and last name", ToastLength.Long).Show();
                return;
            }

            Update(firstName.Text, lastName.Text, number.Text);
        }

        async void Update(string first, string last, string telephone)
        {
            loading = ProgressDialog.Show(this, "Please wait...", "updating account info...", true);
            try
            {
                // Task.Run keeps the blocking service call off the UI thread, and the await
                // resumes on it for the toasts. The third argument is null and the fifth empty;
                // the stored user name and password identify the account.
                var result = await Task.Run(() => AuthenticationService.UpdateDetails(first, last, null, telephone, "", user.UserName, user.Password));
                if (result.Success)
                {
                    // The in-memory user is changed only after the server accepts. It is then
                    // persisted so later screens read the new details.
                    user.FirstName = first;
                    user.LastName = last;
                    user.PhoneNumber = telephone;
                    AuthenticationService.SaveCurrentUser(user);
                    Toast.MakeText(this, "Your details have been updated", ToastLength.Long).Show();
                }
                else
                {
                    Toast.MakeText(this, StringHelper.ErrorMessage(result.Messages), ToastLength.Long).Show();
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failed call or a null result, ends here with a
                // generic retry message.
                Toast.MakeText(this, "Please try again", ToastLength.Long).Show();
            }
            Loaded();
        }
    }
}
