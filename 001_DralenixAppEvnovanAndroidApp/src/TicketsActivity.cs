/*
 * Lists the ticket types that have at least one fare. Each row offers up to four fares as a
 * segmented selector, and tapping the row adds its selected fare to the cart. OnCreate binds
 * views, the user and the service in InitializeLoading, then StartInit runs Init on a background
 * task. There InitializeList awaits GetTickets, and LoadList builds the rows on the UI thread.
 * selectedStates links the ticket and fare steps: LoadList seeds it with each row's first fare,
 * fare taps overwrite it and OnClick reads it. OnResume refreshes the cart icon from the user's
 * cart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;

using Dralenix.App.Services;
using Dralenix.App.Services.Helpers;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.Evnovan.AndroidApp
{
    [Activity(Label = "Evnovan Surrey", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class TicketsActivity : BaseActivity, View.IOnClickListener
    {
        LinearLayout ll_main;
        LinearLayout ll_defaultList;
        bool locationOn;

        DraleNixService service;
        /// <summary>
        /// Maps a ticket type id, which is also the row's view id, to that row's selected fare id.
        /// Dictionary.Add throws on a duplicate key, so each ticket id can be seeded only once.
        /// </summary>
        Dictionary<int, int> selectedStates = new Dictionary<int, int>();
        ImageView img_cart;
        LinearLayout ll_show_cart; LinearLayout rl_1;

        /// <summary>
        /// Ticket types left after those with no fares are filtered out.
        /// </summary>
        List<TicketTypeViewModel> mobileTickets;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.layout_tickets);

            InitializeLoading();
            StartInit();
        }
        /// <summary>
        /// CheckCart is not awaited, so base.OnResume runs before the cart response arrives.
        /// </summary>
        protected override void OnResume()
        {
            CheckCart();
            base.OnResume();
        }

        /// <summary>
        /// Shows the enabled cart icon when the cart has at least one detail line. A null Result,
        /// null Details or an empty list all give the disabled icon. It relies on service, user and
        /// img_cart, which InitializeLoading sets during OnCreate, before the first OnResume.
        /// </summary>
        async Task CheckCart()
        {
            var resp = await service.Cart(user.Id);
            if (resp.Result != null && resp.Result.Details != null && resp.Result.Details.Count > 0)
            {
                img_cart.SetImageResource(Resource.Drawable.btn_trip_cart_enabled);
            }
            else
            {
                img_cart.SetImageResource(Resource.Drawable.btn_trip_cart_disabled);
            }
        }
        void InitializeLoading()
        {
            //Header
            InitBack();
            loading = ProgressDialog.Show(this, "Please wait...", "Loading tickets...", true);

            ll_main = FindViewById<LinearLayout>(Resource.Id.ll_main);

            // Set synchronously during OnCreate, along with the service below, so CheckCart and
            // OnClick can use them later.
            user = Dralenix.App.Evnovan.AndroidApp.Service.AuthenticationService.GetCurrentUser();
            service = new DraleNixService("https://tickets-api.example", "YOUR_API_APP_KEY");

            ll_show_cart = FindViewById<LinearLayout>(Resource.Id.ll_show_cart);
            ll_show_cart.Clickable = true;
            ll_show_cart.Click += Ll_show_cart_Click;

            img_cart = FindViewById<ImageView>(Resource.Id.img_cart);
        }

        private void Ll_show_cart_Click(object sender, EventArgs e)
        {
            Intent page = new Intent(this, typeof(CartActivity));
            this.StartActivity(page);
        }
        /// <summary>
        /// Calls the base Loaded() and makes ll_main visible again. OnClick uses this to undo the
        /// hiding of ll_main during a cart request.
        /// </summary>
        void ViewLoaded()
        {
            Loaded();

            ll_main.Visibility = Android.Views.ViewStates.Visible;
        }

        private async void StartInit()
        {
            await Task.Run(() => {
                Init();
            });
        }
        /// <summary>
        /// Runs on a thread-pool thread. The header and bottom bar are posted to the UI thread,
        /// while the list lookup and InitializeList start at once without waiting for that post.
        /// </summary>
        private void Init()
        {
            RunOnUiThread(() => {
                TextView header = FindViewById<TextView>(Resource.Id.txt_section_header);
                header.Text = "All tickets & fares";
                rl_1 = FindViewById<LinearLayout>(Resource.Id.rl_1);
                InitBottomBar(rl_1, (int)Pages.NONE);
            });
            ll_defaultList = FindViewById<LinearLayout>(Resource.Id.ll_defaultList);
            InitializeList();
        }

        /// <summary>
        /// Clears the list, then awaits GetTickets only when online. A failed result, being offline
        /// or an exception each end with Loaded() and a single message row in place of the list.
        /// </summary>
        private async void InitializeList()
        {
            try
            {
                RemoveAllViews(ll_defaultList);
                if (IsOnline)
                {
                    var result = await service.GetTickets();
                    if (result.Success == true)
                    {
                        LoadList(result.Result, ll_defaultList);
                    }
                    else
                    {
                        RunOnUiThread(() =>
                        {
                            Loaded();
                            EmptyItem(ll_defaultList, StringHelper.ErrorMessage(result.Messages), false);
                        });
                    }
                }
                else
                {
                    RunOnUiThread(() => {
                        Loaded();
                        EmptyItem(ll_defaultList, "You are not connected to the internet", false);
                    });
                }
            }
            catch (Exception)
            {
                RunOnUiThread(() => {

                    Loaded();
                    EmptyItem(ll_defaultList, "There was an error loading the fares", false);
                });
            }
        }

        /// <summary>
        /// The whole build is posted to the UI thread. Each row takes its ticket id as its view id.
        /// The shared price text starts at the first fare and follows fare taps, while a tap on the
        /// row itself goes to OnClick.
        /// </summary>
        void LoadList(TicketsViewModel result, LinearLayout ll_defaultList)
        {
            RunOnUiThread(() => {

                var num = 0;

                // Filtering out types with no fares makes item.Fares[0] below always exist.
                mobileTickets = result.MobileTickets.Where(x => x.Fares.Count > 0).ToList();

                foreach (var item in mobileTickets)
                {
                    LayoutInflater inflator = LayoutInflater.From(this);
                    View row = inflator.Inflate(Resource.Layout.layout_row_ticket, null, false);

                    row.Id = item.Id;

                    TextView txt_ticket_title = (TextView)row.FindViewById(Resource.Id.txt_ticket_title);
                    txt_ticket_title.SetText(item.Name, TextView.BufferType.Normal);

                    TextView txt_ticket_description = (TextView)row.FindViewById(Resource.Id.txt_ticket_description);
                    // Content holds HTML, and Html.FromHtml turns it into plain text for the
                    // description.
                    txt_ticket_description.SetText(Html.FromHtml(item.Content).ToString(), TextView.BufferType.Normal);

                    if (!string.IsNullOrEmpty(item.Image))
                    {
                        ImageView img_ticket = (ImageView)row.FindViewById(Resource.Id.img_ticket);
                        try
                        {
                            // The image is fetched by URL inside the UI-thread action. Any failure
                            // falls back to the placeholder drawable, and rows with no Image keep
                            // the layout's default.
                            Android.Graphics.Bitmap logo = GetImageBitmapFromUrl(item.Image);
                            img_ticket.SetImageBitmap(logo);
                        }
                        catch
                        {
                            img_ticket.SetImageResource(Resource.Drawable.bg_bus_placeholder);
                        }
                    }

                    var model_fare = item.Fares[0];
                    // Seeds the selection with the first fare, which matches slot 0 being drawn as
                    // selected below.
                    selectedStates.Add(item.Id, model_fare.Id);

                    TextView txt_fare_price = row.FindViewById<TextView>(Resource.Id.txt_fare_price);
                    txt_fare_price.Text = StringHelper.ToCurrency(model_fare.Price);

                    var fareTotal = item.Fares.Count;
                    // The row layout has four fare slots. Fares past the fourth are not shown, and
                    // unused slots are hidden. For example, three fares fill slots 0 to 2, and
                    // slot 3 becomes Gone.
                    for (int i = 0; i < 4; i++)
                    {
                        var layoutName = GetLayoutName(i);

                        LinearLayout ll_fare = row.FindViewById<LinearLayout>(layoutName);

                        if (item.Fares.Count > i)
                        {
                            var fare = item.Fares[i];
                            ll_fare.Clickable = true;

                            TextView txt_fare_name = ll_fare.FindViewById<TextView>(Resource.Id.txt_fare_name);
                            txt_fare_name.Text = fare.Type;

                            // Only slot 0 starts in the selected style. The position and fare
                            // count choose its start, middle or end shape.
                            UpdateFare(txt_fare_name, i, fareTotal, i == 0);

                            // Each handler captures its own fare and fare-name view, plus the
                            // row's shared price view and the row itself.
                            ll_fare.Click += (s, a) =>
                            {
                                txt_fare_price.Text = StringHelper.ToCurrency(fare.Price);

                                var parent = ll_fare.Parent.Parent;
                                var ll = (Android.Widget.LinearLayout)parent;

                                selectedStates[row.Id] = fare.Id;
                                // Finds the fare's position by id, so UpdateFare redraws the shape
                                // that matches the slot's place in the row.
                                var currentPosition = GetCurrentIndex(fare.Id, item.Fares);

                                // All four slots go back to unselected colours, keeping their
                                // shapes, before the tapped slot is redrawn as selected.
                                ResetRow(row, fareTotal);
                                UpdateFare(txt_fare_name, currentPosition, fareTotal, true);
                            };
                        }
                        else
                        {
                            ll_fare.Visibility = Android.Views.ViewStates.Gone;
                        }
                    }

                    LinearLayout ll_layer = row.FindViewById<LinearLayout>(Resource.Id.ll_layer);

                    ll_layer.SetBackgroundResource(Resource.Drawable.btn_trip_ticket_drawable);
                    // The cast requires btn_trip_ticket_drawable to inflate to a GradientDrawable,
                    // whose fill, stroke and corners are then set in code.
                    GradientDrawable gradientDrawable = (GradientDrawable)ll_layer.Background;
                    gradientDrawable.SetColor((int)this.Resources.GetColor(Resource.Color.hardy_color_07));
                    gradientDrawable.SetStroke(1, this.Resources.GetColor(Resource.Color.hardy_color_07));
                    
                    gradientDrawable.SetCornerRadius(4);

                    row.Clickable = true;
                    // Fare slots have their own Click handlers. Taps elsewhere on the row reach
                    // OnClick.
                    row.SetOnClickListener(this);

                    ll_defaultList.AddView(row);

                    num++;
                }

                Loaded();
            });
        }

        /// <summary>
        /// Gives every slot's text the unselected colours. A LayerDrawable background has only its
        /// newItemIndicator_layout layer recoloured, and a GradientDrawable background is
        /// recoloured directly. Any other background type changes only the text colour.
        /// </summary>
        private void ResetRow(View row, int fareTotal)
        {
            for (int i = 0; i < 4; i++)
            {
                var layoutName = GetLayoutName(i);

                LinearLayout ll_fare = row.FindViewById<LinearLayout>(layoutName);
                TextView txt_fare_name = ll_fare.FindViewById<TextView>(Resource.Id.txt_fare_name);
                var newColor = this.Resources.GetColor(Resource.Color.hardy_lightGray);
                var fontColor = this.Resources.GetColor(Resource.Color.hardy_gray);
                if (txt_fare_name.Background.GetType() == typeof(LayerDrawable))
                {
                    // Mutate stops the colour change from reaching other views that share the same
                    // drawable state.
                    LayerDrawable bg = (LayerDrawable)txt_fare_name.Background.Mutate();
                    GradientDrawable shape = (GradientDrawable)bg.FindDrawableByLayerId(Resource.Id.newItemIndicator_layout);
                    shape.SetColor(newColor);
                }
                else if (txt_fare_name.Background.GetType() == typeof(GradientDrawable))
                {
                    GradientDrawable bg = (GradientDrawable)txt_fare_name.Background.Mutate();
                    bg.SetColor(newColor);
                }
                txt_fare_name.SetTextColor(fontColor);
            }

        }

        /// <summary>
        /// Returns the zero-based position of fareId in fares. If the id is absent, fares.Count is
        /// returned, which UpdateFare treats as neither first nor last when there is more than one
        /// fare.
        /// </summary>
        private int GetCurrentIndex(int fareId, List<TicketFaresViewModel> fares)
        {
            int i = 0;
            foreach (TicketFaresViewModel fare in fares)
            {
                if (fare.Id == fareId)
                {
                    return i;
                }
                i++;
            }
            return i;
        }

        /// <summary>
        /// Draws one fare segment. A lone fare gets the fully rounded shape, position 0 the start
        /// shape, the last position the end shape and the rest the square middle shape. Selected
        /// segments get a grey fill and white text, and unselected ones a light-grey fill and grey
        /// text. The stroke is grey either way. Example: with three fares, positions 0, 1 and 2 use
        /// start, middle and end.
        /// </summary>
        private void UpdateFare(TextView txt_fare_name, int currentPosition, int fareTotal, bool selected)
        {
            var strokeColor = this.Resources.GetColor(Resource.Color.hardy_gray);
            var backgroundColor = selected ? this.Resources.GetColor(Resource.Color.hardy_gray) : this.Resources.GetColor(Resource.Color.hardy_lightGray);
            var fontColor = selected ? this.Resources.GetColor(Resource.Color.hardy_white) : this.Resources.GetColor(Resource.Color.hardy_gray);

            txt_fare_name.SetTextColor(fontColor);

            if (fareTotal == 1)
            {
                txt_fare_name.SetBackgroundResource(Resource.Drawable.btn_trip_ticket_drawable);
                GradientDrawable gd = (GradientDrawable)txt_fare_name.Background.Mutate();
                gd.SetColor((int)backgroundColor);
                gd.SetCornerRadius(4);
                gd.SetStroke(1, strokeColor);
            }
            else if (currentPosition == 0)
            {
                txt_fare_name.SetBackgroundResource(Resource.Drawable.btn_trip_start_ticket_drawable);
                // The start and end drawables are layer lists, and only the layer with id
                // newItemIndicator_layout is recoloured.
                LayerDrawable bg = (LayerDrawable)txt_fare_name.Background.Mutate();
                GradientDrawable gd = (GradientDrawable)bg.FindDrawableByLayerId(Resource.Id.newItemIndicator_layout);
                gd.SetColor((int)backgroundColor);
                gd.SetStroke(1, strokeColor);
            }
            else if (currentPosition == (fareTotal - 1))
            {
                txt_fare_name.SetBackgroundResource(Resource.Drawable.btn_trip_end_ticket_drawable);

                LayerDrawable bg = (LayerDrawable)txt_fare_name.Background.Mutate();
                GradientDrawable gd = (GradientDrawable)bg.FindDrawableByLayerId(Resource.Id.newItemIndicator_layout);
                gd.SetColor((int)backgroundColor);
                gd.SetStroke(1, strokeColor);
            }
            else
            {
                txt_fare_name.SetBackgroundResource(Resource.Drawable.btn_trip_middle_ticket_drawable);

                GradientDrawable gd = (GradientDrawable)txt_fare_name.Background.Mutate();
                gd.SetColor((int)backgroundColor);
                gd.SetStroke(1, strokeColor);
                gd.SetCornerRadius(0);
            }
        }

        /// <summary>
        /// Maps slot index 0 to 3 to its view id, and any other value falls back to slot 0.
        /// </summary>
        private int GetLayoutName(int i)
        {
            switch (i)
            {
                case 3:
                    return Resource.Id.ll_fare_3;
                case 2:
                    return Resource.Id.ll_fare_2;
                case 1:
                    return Resource.Id.ll_fare_1;
                case 0:
                    return Resource.Id.ll_fare_0;
                default:
                    return Resource.Id.ll_fare_0;
            }
        }

        Dralenix.App.Services.Models.Api.Response.APIUser user;
        /// <summary>
        /// Handles row taps. ticketFare holds the ticket type id, and ticketId holds the fare
        /// currently chosen in that row, which is the id AddToCart receives. Without a user, a
        /// login alert is shown. Otherwise the loading layout replaces the main one while the
        /// request runs.
        /// </summary>
        public async void OnClick(View v)
        {
            int ticketFare = v.Id;
            int ticketId = selectedStates[v.Id];

            if (user == null)
            {
                var alert = new AlertDialog.Builder(this);
                alert.SetTitle("Please log in to purchase a ticket");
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
                        var result = await service.AddToCart(user.Id, ticketId);
                        if (result.Success == true)
                        {
                            RunOnUiThread(() =>
                            {
                                // The cart icon is switched to enabled before CartActivity opens.
                                // OnResume checks it against the server again on return.
                                img_cart.SetImageResource(Resource.Drawable.btn_trip_cart_enabled);
                            });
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

                // Runs after every outcome for a logged-in user, bringing back ll_main.
                RunOnUiThread(() => {
                    ViewLoaded();
                });
            }

        }
    }
}
