/*
 * Shows the fares of one ticket type, which arrives as JSON in the launching intent, and lets a
 * logged-in user add a chosen fare to the cart. OnCreate reads the intent extras and the current
 * user. InitializeLoading then binds the views and shows a progress dialog, and StartInit runs
 * Init on a background task, which posts its layout work back to the UI thread through
 * RunOnUiThread. LoadResult inflates one row per fare and stores the fare id as the row's view id,
 * so OnClick can read it back as the fare to add. Loading ends in ViewLoaded on every path, which
 * hides the loading layout and shows the main one.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

using Dralenix.App.Services;
using Dralenix.App.Services.Helpers;
using Dralenix.App.Services.Models.Api.Response;
using Newtonsoft.Json;

namespace Dralenix.App.Evnovan.AndroidApp
{
    [Activity(Label = "Evnovan Surrey", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class TicketFaresActivity : BaseActivity, View.IOnClickListener
    {
        LinearLayout ll_main;
        LinearLayout ll_offer_title; LinearLayout ll_offer_main; LinearLayout ll_defaultList;
        Button btn_go_to_cart;
        /// <summary>
        /// Read from the "ticketId" extra. When no "ticket" JSON is supplied, both its zero and
        /// non-zero cases open TicketsActivity.
        /// </summary>
        int ticektId;

        /// <summary>
        /// Deserialized from the "ticket" extra. Its Name, Terms and Fares fill the header and the
        /// list.
        /// </summary>
        TicketTypeViewModel ticket;
        DraleNixService service;
        LinearLayout rl_1;
        List<TicketFaresViewModel> fares;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.layout_tickets_and_fares);

            ticektId = 0;
            ticektId = Intent.GetIntExtra("ticketId", 0);
            string tkitem = Intent.GetStringExtra("ticket");

            // The user is read once, here. OnClick uses a null user to choose between a login
            // prompt and the cart request.
            user = Service.AuthenticationService.GetCurrentUser();
            service = new DraleNixService("https://tickets-api.example", "YOUR_API_APP_KEY");

            // StartActivity does not end this activity, so InitializeLoading and StartInit below
            // still run on every branch.
            if (string.IsNullOrEmpty(tkitem))
            {
                if (ticektId == 0)
                {
                    StartActivity(typeof(TicketsActivity));
                }
                else
                {
                    StartActivity(typeof(TicketsActivity));
                }
            }
            else
            {
                ticket = JsonConvert.DeserializeObject<TicketTypeViewModel>(tkitem);
                if (ticket == null)
                {
                    StartActivity(typeof(TicketsActivity));
                }
            }

            InitializeLoading();
            StartInit();
        }

        void InitializeLoading()
        {
            //Header
            InitBack();

            // Stored in the base class's loading field. ViewLoaded later calls the base Loaded().
            loading = ProgressDialog.Show(this, "Please wait...", "Loading ticket...", true);
            ll_main = FindViewById<LinearLayout>(Resource.Id.ll_main);
            ll_offer_title = FindViewById<LinearLayout>(Resource.Id.ll_offer_title);
            ll_offer_main = FindViewById<LinearLayout>(Resource.Id.ll_offer_main);
            ll_defaultList = FindViewById<LinearLayout>(Resource.Id.ll_defaultList);

            // The offer sections start hidden, and nothing in this activity shows them again.
            VisibilityLayout(ll_offer_title, false);
            VisibilityLayout(ll_offer_main, false);

            ll_loading = FindViewById<LinearLayout>(Resource.Id.ll_loading);

            btn_go_to_cart = FindViewById<Button>(Resource.Id.btn_go_to_cart);
            btn_go_to_cart.Click += Btn_go_to_cart_Click;
        }
        private void Btn_go_to_cart_Click(object sender, EventArgs e)
        {
            StartActivity(typeof(CartActivity));
        }
        /// <summary>
        /// Called on the UI thread after the rows are built or a cart request finishes. It looks up
        /// ll_loading again before hiding it.
        /// </summary>
        void ViewLoaded()
        {
            Loaded();

            ll_loading = FindViewById<LinearLayout>(Resource.Id.ll_loading);
            VisibilityLayout(ll_loading, false);

            VisibilityLayout(ll_main, true);
        }

        Dralenix.App.Services.Models.Api.Response.APIUser user;
        /// <summary>
        /// The method is async void, so OnCreate returns without waiting while Init runs on a
        /// thread-pool thread.
        /// </summary>
        private async void StartInit()
        {
            await Task.Run(() => {
                Init();
            });
        }
        /// <summary>
        /// Runs off the UI thread, so the bottom-bar setup is posted to the UI thread.
        /// InitializeDisplay is called without waiting for that post to run.
        /// </summary>
        private void Init()
        {
            RunOnUiThread(() => {
                rl_1 = FindViewById<LinearLayout>(Resource.Id.rl_1);
                InitBottomBar(rl_1, (int)Pages.NONE);
            });
            InitializeDisplay();
        }

        /// <summary>
        /// LoadResult only posts work to the UI thread, so this catch sees only exceptions raised
        /// while posting. Errors inside the posted code are handled by LoadResult's own catch.
        /// </summary>
        private async void InitializeDisplay()
        {
            try
            {
                LoadResult(ticket, ll_defaultList);
            }
            catch (Exception)
            {
                RunOnUiThread(() => {

                    ViewLoaded();
                    EmptyItem(ll_defaultList, "Error loading fares", false);
                });
            }
        }

        void LoadResult(TicketTypeViewModel item, LinearLayout ll)
        {
            RunOnUiThread(() => {
                try
                {
                    TextView txt_name_major = FindViewById<TextView>(Resource.Id.txt_section_header);
                    // The format string has no placeholder, so the header always reads "Tickets &
                    // fares" and item.Name is not shown in it.
                    txt_name_major.SetText(string.Format(@"Tickets & fares", item.Name), TextView.BufferType.Normal);

                    TextView txt_name_various = FindViewById<TextView>(Resource.Id.txt_name_various);
                    txt_name_various.SetText(string.Format(@"{0} Fares", item.Name), TextView.BufferType.Normal);

                    fares = item.Fares;
                    // A null or empty Fares list shows an empty-list message instead of rows.
                    if (fares != null && fares.Count > 0)
                        foreach (var fare in fares)
                        {
                            LayoutInflater inflator = LayoutInflater.From(this);
                            View row = inflator.Inflate(Resource.Layout.layout_row_tickets_and_fares, null, false);

                            // The fare id becomes the row's view id, and OnClick reads v.Id as the
                            // fare to add to the cart.
                            row.Id = fare.Id;

                            TextView txt_fare_name = (TextView)row.FindViewById(Resource.Id.txt_ticket_title);
                            txt_fare_name.SetText(fare.Type, TextView.BufferType.Normal);

                            TextView txt_fare_price = (TextView)row.FindViewById(Resource.Id.txt_ticket_description);
                            txt_fare_price.SetText(StringHelper.ToCurrency(fare.Price), TextView.BufferType.Normal);

                            TextView txt_fare_terms = (TextView)row.FindViewById(Resource.Id.txt_fare_terms);
                            // Every row shows the ticket type's Terms, so all fares share the same
                            // terms text.
                            txt_fare_terms.SetText(string.Format(@"{0}", item.Terms), TextView.BufferType.Normal);

                            row.Clickable = true;
                            row.SetOnClickListener(this);

                            ll.AddView(row);
                        }
                    else
                    {
                        EmptyItem(ll, "No fares have been found", false);
                    }
                }
                catch (Exception ex)
                {
                    var msg = ex.Message;
                }
                ViewLoaded();
            });
        }

        /// <summary>
        /// Handles taps on fare rows. Without a user, only an alert is shown. Otherwise the loading
        /// layout replaces the main one, AddToCart is awaited with the user id and the row's fare
        /// id, and CartActivity is started on success. A failed result, an exception or being
        /// offline each show a toast.
        /// </summary>
        public async void OnClick(View v)
        {
            int ticketFare = v.Id;

            if (user == null)
            {
                var alert = new AlertDialog.Builder(this);
                alert.SetTitle("Please log in to purchase a ticket");
                // The OK handler adds nothing beyond the dialog's default dismiss.
                alert.SetPositiveButton("OK", (senderAlert, args) => { return; });

                RunOnUiThread(() => {

                    alert.Create().Show();
                });
            }
            else
            {

                RunOnUiThread(() => {
                    VisibilityLayout(ll_loading, true);
                    VisibilityLayout(ll_main, false);
                    loading = ProgressDialog.Show(this, "Please wait...", "Adding item to cart...", true);
                });

                if (IsOnline)
                {
                    try
                    {
                        var result = await service.AddToCart(user.Id, ticketFare);
                        if (result.Success == true)
                        {
                            this.StartActivity(typeof(CartActivity));
                        }
                        else
                        {
                            RunOnUiThread(() => { Toast.MakeText(this, result.Messages.ErrorMessage(), ToastLength.Short).Show(); });
                        }
                    }
                    catch
                    {
                        RunOnUiThread(() => { Toast.MakeText(this, "Error adding item to cart", ToastLength.Short).Show(); });
                    }
                }
                else
                {
                    RunOnUiThread(() => { Toast.MakeText(this, "You are not connected to the internet", ToastLength.Short).Show(); });
                }

                // Reached after every outcome for a logged-in user, including success, so the main
                // layout comes back.
                RunOnUiThread(() => {
                    ViewLoaded();
                });
            }
        }
    }
}
