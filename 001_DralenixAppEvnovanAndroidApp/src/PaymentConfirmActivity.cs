/*
 * Shows the result of a paid order. OnCreate sends a guest to the login screen and wires OK to
 * open the user's tickets. LoadOrder then fetches the order named by the "id" extra and writes its
 * total and one row per ticket, or a message row instead. The order number is written before the
 * call, so it shows even when loading fails.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Dralenix.App.Services;
using Dralenix.App.Services.Helpers;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.Evnovan.AndroidApp
{
    /// <summary>
    /// Confirms a paid order ("id" extra): its number, total and tickets, with the way to the user's tickets.
    /// </summary>
    [Activity(Label = "Evnovan Surrey", Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PaymentConfirmActivity : BaseActivity
    {
        LinearLayout ll_main, ll_defaultList;
        TextView txt_order_number, txt_amount;
        APIUser user;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.PaymentConfirm);

            user = AppService.user;
            // Return after Finish stops the rest of OnCreate when there is no user.
            if (user == null)
            {
                StartActivity(typeof(LoginActivity));
                Finish();
                return;
            }

            ll_main = FindViewById<LinearLayout>(Resource.Id.ll_main);
            ll_defaultList = FindViewById<LinearLayout>(Resource.Id.ll_defaultList);
            txt_order_number = FindViewById<TextView>(Resource.Id.txt_order_number);
            txt_amount = FindViewById<TextView>(Resource.Id.txt_amount);

            var btn_ok = FindViewById<Button>(Resource.Id.btn_ok);
            btn_ok.Click += (sender, e) =>
            {
                // Finishing removes this screen, so Back from the tickets does not return to the
                // confirmation.
                StartActivity(typeof(MyTicketsActivity));
                Finish();
            };

            loading = ProgressDialog.Show(this, "Please wait...", "Loading your order...", true);
            // A missing "id" extra gives 0, and that 0 is still sent to the API.
            LoadOrder(Intent.GetIntExtra("id", 0));
        }

        async void LoadOrder(int orderId)
        {
            txt_order_number.Text = string.Format("Order {0}", orderId);
            try
            {
                DraleNixService service = new DraleNixService("https://api.transit.example", "YOUR_API_KEY");
                var result = await service.PayConfirm(user.Id, orderId);

                if (result.Success && result.Result != null)
                {
                    txt_amount.Text = StringHelper.ToCurrency(result.Result.Amount);
                    // A null detail list is treated as empty, which leaves only the total.
                    foreach (var ticket in result.Result.PaymentOrderDetails ?? new DetailModel[0])
                    {
                        View row = LayoutInflater.From(this).Inflate(Resource.Layout.PaymentConfirmItem, null, false);
                        row.FindViewById<TextView>(Resource.Id.txt_ticket_name).SetText(ticket.TicketName, TextView.BufferType.Normal);
                        row.FindViewById<TextView>(Resource.Id.txt_ticket_price).SetText(StringHelper.ToCurrency(ticket.Price), TextView.BufferType.Normal);
                        ll_defaultList.AddView(row);
                    }
                }
                else
                {
                    EmptyItem(ll_defaultList, StringHelper.ErrorMessage(result.Messages), false);
                }
            }
            catch (Exception ex)
            {
                // Any exception adds this message; text that was already written stays.
                EmptyItem(ll_defaultList, "Cannot load your order", false);
            }

            // Runs after success, API failure and exception alike, so the dialog always closes and
            // the content is shown.
            Loaded();
            ll_main.Visibility = ViewStates.Visible;
        }
    }
}
