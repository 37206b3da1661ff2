/*
 * Collects sign-up details and checks the required fields. It then registers and signs in through
 * AuthenticationService, running each call off the UI thread. On success the logged-in user is
 * saved and MainActivity opens with the "register" extra; a failure shows a toast and keeps the
 * form. The date of birth comes from a picker and is kept in a field until submit.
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

namespace Dralenix.App.Evnovan.AndroidApp
{
    /// <summary>
    /// Creates an account, signs the new user in and opens the home screen with its thank-you popup
    /// ("register" extra).
    /// </summary>
    [Activity(Label = "Evnovan Surrey", Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class RegisterActivity : BaseActivity
    {
        EditText firstName, lastName, email, password, number;
        TextView display_dob;
        Button btn_register;
        DateTime? dateOfBirth;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.Register);

            Init();
        }

        void Init()
        {
            InitBack();

            firstName = FindViewById<EditText>(Resource.Id.firstName);
            lastName = FindViewById<EditText>(Resource.Id.lastName);
            email = FindViewById<EditText>(Resource.Id.email);
            password = FindViewById<EditText>(Resource.Id.et_pass);
            number = FindViewById<EditText>(Resource.Id.number);
            display_dob = FindViewById<TextView>(Resource.Id.display_dob);

            var pick_date_button = FindViewById<View>(Resource.Id.pick_date_button);
            pick_date_button.Clickable = true;
            pick_date_button.Click += (sender, e) =>
            {
                // The picker opens on the date already chosen, or on eighteen years before today
                // if none was chosen.
                var date = dateOfBirth ?? DateTime.Today.AddYears(-18);
                // DatePickerDialog counts months from 0 while DateTime counts from 1, so March (3)
                // is passed as 2.
                new DatePickerDialog(this, OnDateSet, date.Year, date.Month - 1, date.Day).Show();
            };

            btn_register = FindViewById<Button>(Resource.Id.btn_register);
            btn_register.Click += btn_register_Click;
        }

        void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // The chosen date is kept for the submit check and shown in display_dob.
            dateOfBirth = e.Date;
            display_dob.Text = e.Date.ToString("dd MMM yyyy");
        }

        void btn_register_Click(object sender, EventArgs e)
        {
            // Telephone is the only optional field, and the date counts as filled only once it has
            // been picked.
            if (string.IsNullOrEmpty(firstName.Text) || string.IsNullOrEmpty(lastName.Text) || string.IsNullOrEmpty(email.Text)
                || string.IsNullOrEmpty(password.Text) || dateOfBirth == null)
            {
                Toast.MakeText(this, "Please complete the form", ToastLength.Long).Show();
                return;
            }

            Register(firstName.Text, lastName.Text, email.Text, password.Text, number.Text, dateOfBirth.Value);
        }

        async void Register(string first, string last, string emailAddress, string pass, string telephone, DateTime dob)
        {
            // The dialog opens before the first await, and each path below closes it with Loaded.
            loading = ProgressDialog.Show(this, "Please wait...", "Creating your account...", true);
            try
            {
                var registered = await Task.Run(() => AuthenticationService.Register(first, last, emailAddress, pass, telephone, "", dob));
                // If registration fails, the code stops here before trying to log in.
                if (!registered.Success)
                {
                    Toast.MakeText(this, StringHelper.ErrorMessage(registered.Messages), ToastLength.Long).Show();
                    Loaded();
                    return;
                }

                // Logging in with the email and password just registered means the new user does
                // not sign in by hand.
                var login = await Task.Run(() => AuthenticationService.Login(emailAddress, pass));
                Loaded();
                if (login.Success)
                {
                    // The entered password is set on the returned user before it is saved as the
                    // current user.
                    login.Result.Password = pass;
                    AuthenticationService.SaveCurrentUser(login.Result);
                    var intent = new Intent(this, typeof(MainActivity));
                    intent.PutExtra("register", "true");
                    StartActivity(intent);
                    // Finishing removes the form, so Back does not return to it.
                    Finish();
                }
                else
                {
                    Toast.MakeText(this, StringHelper.ErrorMessage(login.Messages), ToastLength.Long).Show();
                }
            }
            catch (Exception ex)
            {
                // An exception from either call closes the dialog and asks the user to try again.
                Loaded();
                Toast.MakeText(this, "Please try again", ToastLength.Long).Show();
            }
        }
    }
}
