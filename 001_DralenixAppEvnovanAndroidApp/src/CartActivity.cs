/*
 * Shows the signed-in user's basket and lets them change quantities or go on to checkout. OnCreate
 * sends a user with no saved login to the login screen; otherwise it sets the layout, opens a
 * progress dialog and starts loading on a background task. InitializeList fetches the cart for the
 * user's Id, shows the pay controls or a message in the empty-item panel, and hands the result to
 * LoadList, which inflates one row per order detail on the UI thread. The plus and minus icons on
 * a row add or remove that ticket price, then Recreate the activity so the whole basket is fetched
 * again.
 */
using Android.App;
using System;
using Android.OS;
using Android.Widget;
using Android.Content;
using Android.Views;
using Dralenix.App.Evnovan.AndroidApp.Service;
using System.Threading.Tasks;
using Newtonsoft;
using AlertDialog = Android.App.AlertDialog;
using Android.Graphics;
using Android.Content.PM;
using Dralenix.App.Services;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Helpers;

namespace Dralenix.App.Evnovan.AndroidApp
{
    /// <summary>
    /// NoHistory keeps this screen out of the back stack once the user leaves it, so going back
    /// from checkout does not return here.
    /// </summary>
    [Activity(Label = "Evnovan Surrey",
        NoHistory = true,
        MainLauncher = false,
        Icon = "@drawable/icon",
        Theme = "@style/MyTheme.Splash",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class CartActivity : BaseActivity
    {
        LinearLayout ll_main, ll_pay;
        TextView txt_pay;
        LinearLayout ll_defaultList;
        LinearLayout ll_empty_item;
        /// <summary>
        /// Set once in OnCreate; its Id keys the Cart, AddToCart and RemoveFromCart calls.
        /// </summary>
        APIUser user;
        MyTicketModel myTickets;
        /// <summary>
        /// One service client per activity instance, shared by the initial load and the row click
        /// handlers.
        /// </summary>
        DraleNixService service = new DraleNixService("https://api.transit.example", "YOUR_API_KEY");
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            user = AuthenticationService.GetCurrentUser();
            // With no current user, no layout is set and none of the view fields are bound; only
            // the login screen is started.
            if (user == null)
            {
                StartActivity(typeof(LoginActivity));
            }
            else
            {
                SetContentView(Resource.Layout.covid_check);
                InitializeLoading();
                this.StartInit();
            }
        }

        void InitializeLoading()
        {
            InitBack();
            // Each path through InitializeList (items, no items, service failure, offline,
            // exception) ends in a call to Loaded, matching the dialog opened here.
            loading = ProgressDialog.Show(this, "Please wait...", "Loading your basket...", true);
            ll_main = FindViewById<LinearLayout>(Resource.Id.ll_main);
            ll_pay = FindViewById<LinearLayout>(Resource.Id.ll_pay);
            txt_pay = FindViewById<TextView>(Resource.Id.txt_pay);
            // The pay text stays hidden until the cart comes back with at least one detail.
            txt_pay.Visibility = ViewStates.Gone;
        }

        void ViewLoaded()
        {
            this.Loaded();
            ll_main.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// async void, so OnCreate does not wait: Init runs on a thread-pool thread while the
        /// dialog is showing.
        /// </summary>
        async void StartInit()
        {
            await Task.Run(() =>
            {
                Init();
            });
        }

        private void Init()
        {
            ll_empty_item = FindViewById<LinearLayout>(Resource.Id.ll_empty_item);
            ll_defaultList = FindViewById<LinearLayout>(Resource.Id.ll_defaultList);
            InitializeList();
        }

        /// <summary>
        /// Because this runs off the UI thread, every view change below is wrapped in
        /// RunOnUiThread.
        /// </summary>
        async void InitializeList()
        {
            try
            {
                RemoveAllViews(ll_defaultList);
                if (IsOnline)
                {
                    var result = await service.Cart(user.Id);
                    if (result.Success)
                    {
                        // Example: a successful response with two details shows the pay controls
                        // and hides the empty panel; a null Result, null Details or zero count
                        // shows the no-items text instead.
                        if (result.Result != null && result.Result.Details != null && result.Result.Details.Count > 0)
                        {
                            RunOnUiThread(() =>
                            {
                                ll_empty_item.Visibility = ViewStates.Gone;
                                ll_pay.Visibility = ViewStates.Visible;
                                txt_pay.Visibility = ViewStates.Visible;
                                txt_pay.Clickable = true;
                                txt_pay.Click += Ll_pay_Click;
                            });
                        }
                        else
                        {
                            RunOnUiThread(() =>
                            {
                                TextView tv = ll_empty_item.FindViewById<TextView>(Resource.Id.tv_no_items);
                                tv.Text = "There are currently no items in your basket";
                            });
                        }
                        // Called in both branches above; LoadList repeats the emptiness check
                        // itself and is where Loaded is called on a successful fetch.
                        LoadList(result.Result, ll_defaultList);
                    }
                    else
                    {
                        RunOnUiThread(() =>
                        {
                            Loaded();
                            TextView tv = ll_empty_item.FindViewById<TextView>(Resource.Id.tv_no_items);
                            // The service's own messages are shown in the empty panel through
                            // StringHelper.ErrorMessage.
                            tv.Text = StringHelper.ErrorMessage(result.Messages);
                        });
                    }
                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        Loaded();
                        TextView tv = ll_empty_item.FindViewById<TextView>(Resource.Id.tv_no_items);
                        tv.Text = "You are not connected to the internet";
                    });
                }
            }
            catch (Exception)
            {
                RunOnUiThread(() =>
                {
                    Loaded();
                    TextView tv = ll_empty_item.FindViewById<TextView>(Resource.Id.tv_no_items);
                    tv.Text = "There was an error getting your basket";
                });
            }
        }

        private void Ll_pay_Click(object sender, EventArgs e)
        {
            StartActivity(typeof(CheckoutActivity));
        }

        /// <summary>
        /// The parameter has the same name as the field and hides it inside this method.
        /// </summary>
        void LoadList(CartResponseModel result, LinearLayout ll_defaultList)
        {
            RunOnUiThread(() =>
            {
                if (result != null && result.Details != null && result.Details.Count > 0)
                {
                    foreach (OrderDetailsModel item in result.Details)
                    {
                        this.CartItem(item, ll_defaultList);
                    }
                    txt_pay.Visibility = ViewStates.Visible;
                    ll_empty_item.Visibility = ViewStates.Gone;
                }
                else
                {
                    TextView tv = ll_empty_item.FindViewById<TextView>(Resource.Id.tv_no_items);
                    tv.Text = "There are currently no items in your basket";
                }
                Loaded();
            });
        }

        /// <summary>
        /// Builds one row from an order detail; the row's view Id is the detail's Id, and the price
        /// goes through StringHelper.ToCurrency.
        /// </summary>
        private void CartItem(OrderDetailsModel item, LinearLayout ll)
        {
            LayoutInflater inflater = LayoutInflater.From(this);
            View view = inflater.Inflate(Resource.Layout.item_my_tickets, null, false);
            view.Id = item.Id;
            TextView tv_validity = (TextView)view.FindViewById(Resource.Id.tv_validity);
            tv_validity.SetText(item.Name, TextView.BufferType.Normal);
            TextView tv_name = (TextView)view.FindViewById(Resource.Id.tv_name);
            tv_name.SetText(item.Type, TextView.BufferType.Normal);
            TextView tv_price = (TextView)view.FindViewById(Resource.Id.tv_price);
            tv_price.SetText(StringHelper.ToCurrency(item.Price), TextView.BufferType.Normal);
            TextView tv_quantity = (TextView)view.FindViewById(Resource.Id.tv_quantity);
            tv_quantity.SetText(string.Format("{0}", item.Quantity), TextView.BufferType.Normal);
            var ll_color = view.FindViewById<LinearLayout>(Resource.Id.ll_icon_view);
            // An image URL takes priority over a colour; if fetching the bitmap throws, the
            // bundled cart drawable is shown instead.
            if (!string.IsNullOrEmpty(item.Image))
            {
                var iv_ticket = (ImageView)view.FindViewById(Resource.Id.iv_ticket);
                try
                {
                    iv_ticket.SetImageBitmap(this.GetImageBitmapFromUrl(item.Image));
                }
                catch
                {
                    iv_ticket.SetImageResource(Resource.Drawable.cartloogo);
                }
                // With an image, padding and the icon background are cleared so the image fills
                // the icon area.
                iv_ticket.SetPadding(0, 0, 0, 0);
                ll_color.SetBackgroundResource(0);
            }
            else if (!string.IsNullOrEmpty(item.TicketColour))
            {
                // TicketColour must be a string Color.ParseColor accepts, such as "#RRGGBB".
                ll_color.SetBackgroundColor(Color.ParseColor(item.TicketColour));
            }
            var img_plus = (ImageView)view.FindViewById(Resource.Id.img_plus);
            // The plus and minus icons in a row both take the ticket price Id as their view Id,
            // which is how the click handlers know what to add or remove.
            img_plus.Id = item.TicketPriceId;
            img_plus.Clickable = true;
            img_plus.Click += Img_plus_Click;
            var img_minus = (ImageView)view.FindViewById(Resource.Id.img_minus);
            img_minus.Id = item.TicketPriceId;
            img_minus.Clickable = true;
            img_minus.Click += Img_minus_Click;
            ll.AddView(view);
        }

        /// <summary>
        /// The service result is not checked; Recreate reruns OnCreate, so the basket is fetched
        /// and rendered again from scratch.
        /// </summary>
        async void Img_minus_Click(object sender, EventArgs e)
        {
            var img = (ImageView)sender;
            if(img != null)
            {
                var result = await service.RemoveFromCart(user.Id, img.Id, false);
                Recreate();
            }
        }

        /// <summary>
        /// Same pattern as the minus handler: add one of the ticket price read from the sender's
        /// Id, then rebuild the activity.
        /// </summary>
        async void Img_plus_Click(object sender, EventArgs e)
        {
            var img = (ImageView)sender;
            if (img != null)
            {
                var result = await service.AddToCart(user.Id, img.Id);
                Recreate();
            }
        }
    }
}
