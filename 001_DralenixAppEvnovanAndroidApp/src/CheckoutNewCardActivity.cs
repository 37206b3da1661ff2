/*
 * Collects new card and billing details, checks them on the device, and sends them together with
 * the signed-in user's credentials to the payment service. On success it opens the payment
 * confirmation screen with the returned id. OnCreate first requires a current user, then
 * InitializeLoading shows the progress dialog and wires the pay button. StartInit posts Init to
 * the UI thread, and Init looks up the edit fields and reveals the form. Those lookups must finish
 * before a pay tap, because GetData reads every edit field directly.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Dralenix.App.Evnovan.AndroidApp.Service;
using Dralenix.App.Services;
using Dralenix.App.Services.Helpers;
using Dralenix.App.Services.Models;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.Evnovan.AndroidApp
{
    /// <summary>
    /// NoHistory keeps this checkout screen out of the back stack once the user navigates away from
    /// it.
    /// </summary>
    [Activity(Label = "Evnovan Surrey", MainLauncher = false, NoHistory = true, Icon = "@drawable/icon", Theme="@style/MyTheme.Splash", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class CheckoutNewCardActivity : BaseActivity
    {
        LinearLayout ll_main, ll_defaultList;
        Button btn_pay;
        bool locationOn;

        APIUser user;
        PaymentCard selectedCard;

        EditText et_name, et_number, et_expiry_month, et_expiry_year, et_cvc;
        EditText et_address1, et_address2, et_city, et_postcode;

        MyTicketModel myTickets;
        /// <summary>
        /// Single service instance that MakePayment uses for the payment call.
        /// </summary>
        DraleNixService service = new DraleNixService("https://transit-api.example", "YOUR_API_KEY");

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);

            // The stored user supplies the user name and password sent with the payment, so
            // without one the screen sends the user to login and returns before any layout is set.
            user = AuthenticationService.GetCurrentUser();

            if (user == null)
            {
                StartActivity(typeof(LoginActivity));
                return;
            }

            SetContentView(Resource.Layout.CheckoutNewCard);

            //Start loading
            InitializeLoading();
            StartInit();
        }

        /// <summary>
        /// The progress dialog stored in loading stays up until ViewLoaded calls Loaded, which
        /// happens once InitializeList has run.
        /// </summary>
        void InitializeLoading()
        {
            InitBack();
            loading = ProgressDialog.Show(this, "Please wait...", "Loading checkout...", true);
            ll_main = FindViewById<LinearLayout>(Resource.Id.linearlayout_main);
            btn_pay = FindViewById<Button>(Resource.Id.btn_pay);
            btn_pay.Clickable = true;
            btn_pay.Click += Ll_pay_Click;
            ll_loading = FindViewById<LinearLayout>(Resource.Id.linearlayout_loading);
        }

        /// <summary>
        /// Validates first, then shows the progress dialog and hides the form in every case. A
        /// valid card goes to MakePayment; otherwise a toast is shown and ViewLoaded brings the
        /// form back.
        /// </summary>
        private void Ll_pay_Click(object sender, EventArgs e)
        {
            string errorMessage;
            selectedCard = GetData(out errorMessage);

            RunOnUiThread(() =>
            {
                loading = ProgressDialog.Show(this, "Please wait...", "Making payment...", true);
                VisibilityLayout(ll_loading, true);
                VisibilityLayout(ll_main, false);
            });

            if (selectedCard != null)
            {
                MakePayment(selectedCard);
            }
            else
            {
                RunOnUiThread(() =>
                {
                    // GetData leaves the message empty only if no named check failed, so a generic
                    // text covers that case.
                    var message = !string.IsNullOrEmpty(errorMessage) ? errorMessage : "Card details incorrect";
                    Toast.MakeText(this, message, ToastLength.Short).Show();
                    ViewLoaded();
                });
            }
        }

        PaymentCard GetData(out string message)
        {
            message = "";
            var card = new PaymentCard
            {
                Name = et_name.Text,
                CardNumber = et_number.Text,
                ExpiryMonth = et_expiry_month.Text,
                ExpiryYear = et_expiry_year.Text,
                AddressLine1 = et_address1.Text,
                AddressLine2 = et_address2.Text,
                City = et_city.Text,
                Postcode = et_postcode.Text,
                Cvc = et_cvc.Text
            };

            var error = false;

            if (string.IsNullOrEmpty(card.Name))
            {
                message = "Card name not specified";
                error = true;
                return null;
            }

            if (string.IsNullOrEmpty(card.CardNumber))
            {
                message = "Card number not specified";
                error = true;
                return null;
            }

            var expiryMonth = 0;
            var expiryYear = 0;
            if (string.IsNullOrEmpty(card.ExpiryMonth) || !int.TryParse(card.ExpiryMonth, out expiryMonth) || expiryMonth < 1 || expiryMonth > 12)
            {
                message = "Card expiry month not valid";
                error = true;
                return null;
            }

            // The year must fall from the current year through five years ahead; with a current
            // year Y, Y and Y+5 pass while Y-1 and Y+6 fail.
            if (string.IsNullOrEmpty(card.ExpiryYear) || !int.TryParse(card.ExpiryYear, out expiryYear) || expiryYear < DateTime.Now.Year || expiryYear >= DateTime.Now.AddYears(6).Year)
            {
                message = "Card expiry year not valid";
                error = true;
                return null;
            }

            if (string.IsNullOrEmpty(card.AddressLine1))
            {
                message = "Address 1 not specified";
                error = true;
                return null;
            }

            if (string.IsNullOrEmpty(card.Postcode))
            {
                message = "Postcode not specified";
                error = true;
                return null;
            }

            var cvc = 0;
            // The CVC must parse as an int and be two to four characters long, so "123" passes,
            // "12a" fails the parse and "12345" fails the length check.
            if (string.IsNullOrEmpty(card.Cvc) || !int.TryParse(card.Cvc, out cvc) || card.Cvc.Length > 4 || card.Cvc.Length < 2)
            {
                message = "Card cvc not valid";
                error = true;
                return null;
            }

            if (error)
            {
                return null;
            }

            return card;
        }

        /// <summary>
        /// Async void handler that awaits the payment call with the account credentials and card
        /// fields. Every branch returns to the UI thread before touching views.
        /// </summary>
        async void MakePayment(PaymentCard selectedCard)
        {
            var result = await service.Pay(user.UserName, user.Password, selectedCard.Name, selectedCard.CardNumber, selectedCard.ExpiryMonth, selectedCard.ExpiryYear, selectedCard.Cvc, selectedCard.AddressLine1,
           selectedCard.AddressLine2, selectedCard.City, selectedCard.Country, selectedCard.Postcode);

            if (result.Success)
            {
                RunOnUiThread(() =>
                {
                    ViewLoaded();

                    // Closes checkout, then opens the confirmation screen and passes result.Result
                    // in the "id" extra.
                    Finish();

                    var intent = new Intent(this, typeof(PaymentConfirmActivity));
                    intent.PutExtra("id", result.Result);
                    StartActivity(intent);

                });
            }
            else
            {
                RunOnUiThread(() =>
                {
                    ViewLoaded();
                    // On failure the form is restored and the service messages are joined by
                    // StringHelper into one toast.
                    Toast.MakeText(this, StringHelper.ErrorMessage(result.Messages), ToastLength.Short).Show();
                });
            }
        }

        void ViewLoaded()
        {
            Loaded();
            VisibilityLayout(ll_loading, false);
            VisibilityLayout(ll_main, true);
        }

        /// <summary>
        /// Task.Run only posts Init back to the UI thread, so Init runs after OnCreate has
        /// returned.
        /// </summary>
        async void StartInit()
        {
            await Task.Run(() =>
            {
                RunOnUiThread(Init);
            });
        }

        void Init()
        {
            ll_defaultList = FindViewById<LinearLayout>(Resource.Id.ll_defaultList);
            InitializeList();
        }

        void ShowLoadError()
        {
            Loaded();
            Toast.MakeText(this, string.Format("Error. Please try again"), ToastLength.Long).Show();
        }

        /// <summary>
        /// Finds each edit field that GetData reads. ViewLoaded runs after the try block whether or
        /// not a lookup threw, so the form is shown even after the error toast.
        /// </summary>
        async void InitializeList()
        {
            try
            {
                et_name = FindViewById<EditText>(Resource.Id.et_name);
                et_number = FindViewById<EditText>(Resource.Id.et_number);
                et_expiry_month = FindViewById<EditText>(Resource.Id.et_expiry_month);
                et_expiry_year = FindViewById<EditText>(Resource.Id.et_expiry_year);
                et_cvc = FindViewById<EditText>(Resource.Id.et_cvc);
                et_address1 = FindViewById<EditText>(Resource.Id.et_address1);
                et_address2 = FindViewById<EditText>(Resource.Id.et_address2);
                et_city = FindViewById<EditText>(Resource.Id.et_city);
                et_postcode = FindViewById<EditText>(Resource.Id.et_postcode);

            }
            catch (Exception)
            {

                RunOnUiThread(() =>
                {
                    ShowLoadError();
                });
            }

            ViewLoaded();
        }
    }
}
