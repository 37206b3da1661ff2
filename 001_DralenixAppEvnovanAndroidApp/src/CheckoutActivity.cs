/*
 * Lists the user's saved payment cards and pays for the basket with the one they pick. After the
 * login check, cards are fetched on a background task with the saved user name and password.
 * LoadList inflates one row per card, using its list position as the view Id. If the fetch fails,
 * throws or returns no cards, the new-card screen is opened from the finally block. Tapping a row
 * sets selectedCard and redraws every row's checkbox by looking rows up by position. Pay calls the
 * service and, on success, finishes and opens the confirmation screen with the returned result.
 */
using Android.App;
using System;
using Android.OS;
using Android.Widget;
using Android.Views;
using Dralenix.App.Evnovan.AndroidApp.Service;
using System.Threading.Tasks;
using Android.Content;
using Dralenix.App.Services.Models.Api;
using Dralenix.App.Services.Models.Api.Response;
using System.Collections.Generic;
using Android.Graphics;
using Dralenix.App.Services;
using Dralenix.App.Services.Helpers;
using Android.Content.PM;

namespace Dralenix.App.Evnovan.AndroidApp
{
    [Activity(Label = "Evnovan Surrey",
    NoHistory = true,
    MainLauncher = false,
    Icon = "@drawable/icon",
    Theme = "@style/MyTheme.Splash",
    ScreenOrientation = ScreenOrientation.Portrait)]
    public class CheckoutActivity : BaseActivity, View.IOnClickListener
    {
        LinearLayout ll_main;
        LinearLayout ll_defaultList;
        Button btn_pay;
        LinearLayout ll_new_card_payment;
        bool locationOn;
        APIUser user;
        /// <summary>
        /// Stays null until a row is tapped; pay refuses to start without it.
        /// </summary>
        PaymentCard selectedCard;
        MyTicketModel myTickets;
        DraleNixService service = new DraleNixService("https://api.transit.example", "YOUR_API_KEY");
        /// <summary>
        /// Kept after loading so a row's position Id can be mapped back to its card.
        /// </summary>
        List<PaymentCard> cards;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            user = AuthenticationService.GetCurrentUser();

            if (user == null)
            {
                StartActivity(typeof(LoginActivity));
            }
            else
            {
                SetContentView(Resource.Layout.activity_checkout);
                InitializeLoading();
                this.StartInit();
            }
        }
        void InitializeLoading()
        {
            // ll_loading is not declared in this class; it is set on the base activity and swapped
            // with ll_main while a payment runs.
            this.ll_loading = FindViewById<LinearLayout>(Resource.Id.ll_loading);
            InitBack();
            loading = ProgressDialog.Show(this, "Please wait...", "Loading checkout...", true);
            ll_main = FindViewById<LinearLayout>(Resource.Id.ll_main);
            btn_pay = FindViewById<Button>(Resource.Id.btn_pay);
            btn_pay.Clickable = true;
            btn_pay.Click += Ll_pay_Click;

            ll_new_card_payment = FindViewById<LinearLayout>(Resource.Id.ll_new_card_payment);
            // Tapping the new-card area opens the screen for paying with a card that is not saved.
            ll_new_card_payment.Click += Btn_new_card_payment_Click;

        }

        private void Btn_new_card_payment_Click(object sender, EventArgs e)
        {
            StartActivity(typeof(CheckoutNewCardActivity));
        }

        private void Ll_pay_Click(object sender, EventArgs e)
        {
            if (selectedCard != null)
            {
                RunOnUiThread(() =>
                {
                    loading = ProgressDialog.Show(this, "Please wait...", "Making payment...", true);
                    this.VisibilityLayout(ll_loading, true);
                    this.VisibilityLayout(ll_main, false);
                });
                // MakePayment's Task is not awaited; the handler returns once the call has
                // started.
                this.MakePayment(selectedCard);
            }
            else
            {
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, "Please select a card", ToastLength.Short).Show();
                    ViewLoaded();
                });
            }
        }

        private async Task MakePayment(PaymentCard selectedCard)
        {
            // Payment is identified by the saved user name and password plus the chosen card's
            // CardId.
            var result = await service.Pay(user.UserName, user.Password, selectedCard.CardId);
            if (result.Success)
            {
                RunOnUiThread(() =>
                {
                    this.ViewLoaded();
                    // The activity is finished before the confirmation screen starts, and the
                    // result is passed as the "id" extra.
                    this.Finish();
                    var it = new Intent(this, typeof(PaymentConfirmActivity));
                    it.PutExtra("id", result.Result);
                    this.StartActivity(it);
                });
            }
            else
            {
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, StringHelper.ErrorMessage(result.Messages), ToastLength.Short).Show();
                });
            }
            // Runs after either outcome, so the main panel comes back after a failed payment;
            // after a success ViewLoaded has already run once above.
            RunOnUiThread(() =>
            {
                ViewLoaded();
            });
        }

        void ViewLoaded()
        {
            Loaded();
            this.VisibilityLayout(ll_loading, false);
            this.VisibilityLayout(ll_main, true);
        }

        /// <summary>
        /// Not awaited by OnCreate; Init and the card fetch run while the progress dialog is shown.
        /// </summary>
        async Task StartInit()
        {
            await Task.Run(() =>
            {
                Init();
            });
        }

        private void Init()
        {
            ll_defaultList = FindViewById<LinearLayout>(Resource.Id.ll_defaultList);
            InitializeList();
        }

        async Task InitializeList()
        {
            ResultWithResponseModel<PaymentUserDetails> result = null;
            try
            {
                RemoveAllViews(ll_defaultList);

                result = await service.Cards(user.UserName, user.Password);
                if (result.Success)
                {
                    this.LoadList(result.Result, ll_defaultList);
                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        Loaded();
                    });
                }
            }
            catch (Exception ex)
            {
                RunOnUiThread(() =>
                {
                    Loaded();
                });
            }
            finally
            {
                // The finally block also covers the exception path, where result may still be
                // null. Example: a successful fetch with zero cards renders nothing and then opens
                // the new-card screen.
                if (result == null || !result.Success || result.Result.PaymentCards == null || result.Result.PaymentCards.Count == 0)
                {
                    this.StartActivity(typeof(CheckoutNewCardActivity));
                }
            }
        }

        void LoadList(PaymentUserDetails result, LinearLayout ll_defaultList)
        {
            RunOnUiThread(() =>
            {
                // Row Ids follow list order (0, 1, 2 …), so cards[id] in CardSelected matches the
                // tapped row.
                int id = 0;
                cards = result.PaymentCards;
                foreach (PaymentCard item in cards)
                {
                    this.Item(item, ll_defaultList, id);
                    id++;
                }
                Loaded();
            });
        }

        private void Item(PaymentCard item, LinearLayout ll, int id)
        {
            LayoutInflater inflater = LayoutInflater.From(this);
            View view = inflater.Inflate(Resource.Layout.item_card_payment, null, false);
            // Position, not any card field, becomes the view Id, so FindViewById(i) in
            // CardSelected finds row i.
            view.Id = id;
            TextView tv_name = (TextView)view.FindViewById(Resource.Id.tv_validity);
            tv_name.SetText(item.Name, TextView.BufferType.Normal);
            TextView tv_number = (TextView)view.FindViewById(Resource.Id.tv_number);
            tv_number.SetText(item.CardNumber, TextView.BufferType.Normal);
            view.Clickable = true;
            view.SetOnClickListener(this);
            ll.AddView(view);
        }

        public void OnClick(View v)
        {
            CardSelected(v.Id);
        }

        private void CardSelected(int id)
        {
            // Example: with three cards, tapping the second gives id 1; cards[1] is selected, row
            // 1 shows the checked icon, and rows 0 and 2 show unchecked.
            selectedCard = cards[id];
            for (int i = 0; i < cards.Count; i++)
            {
                View view = ll_defaultList.FindViewById<View>(i);
                ImageView iv_select = view.FindViewById<ImageView>(Resource.Id.iv_select);
                if (i == id)
                {
                    iv_select.SetImageResource(Resource.Drawable.ic_checkbox_checked);
                }
                else
                {
                    iv_select.SetImageResource(Resource.Drawable.ic_checkbox_unchecked);
                }
            }
        }
    }
}
