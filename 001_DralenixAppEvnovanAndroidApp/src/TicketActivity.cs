/*
 * Displays one of the signed-in user's tickets, with its barcode, security code, dates and a live
 * countdown to expiry. OnCreate sends a missing AppService.user to login. Otherwise it seeds
 * localTicket from either a JSON "ticket" extra, holding a whole DetailModel, or a JSON
 * "ticketCode" extra, holding a quoted code string, then calls StartInit. When online, Init
 * fetches the ticket by code from DraleNixService and saves it through BusFileService; when
 * offline, it reads the saved copy instead. InitializeList then fills the views on the UI thread
 * and starts the countdown. A one-second timer drives UpdateCountdown, which leaves for
 * MyTicketsActivity once the ticket expires. OnPause and OnDestroy stop the timer, and OnResume
 * restarts it.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using Dralenix.App.Services;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Evnovan.AndroidApp.Service;
using Dralenix.App.Services.Utils;

using Java.IO;
using Environment = System.Environment;
using File = Java.IO.File;

using Newtonsoft.Json;
using System.Timers;

namespace Dralenix.App.Evnovan.AndroidApp
{
    [Activity(Label = "Evnovan Surrey", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class TicketActivity : BaseActivity
    {
        private LinearLayout ll_main;
        private LinearLayout ll_defaultList;

        private bool locationOn;
        /// <summary>
        /// Comes from the intent or from GetTicketAsync. Init reads only its TicketCode.
        /// </summary>
        private DetailModel localTicket;
        private LinearLayout ll_back_again;
        private APIUser user;
        private ImageView img_profile;
        private TextView txt_name;
        private ImageView img_barcode;
        private ImageView img_barcode_2;
        private TextView txt_ticket_name;
        private TextView txt_ticket_type;
        private TextView txt_security_code;
        private TextView txt_security_code_2;
        private TextView txt_days;
        private TextView txt_hours;
        private TextView txt_minutes;
        private TextView txt_seconds;
        private TextView txt_expiry_date;
        private TextView txt_expires;
        private TextView txt_activated;
        private TextView txt_unique_code;
        /// <summary>
        /// The full ticket response, fetched or loaded from the saved copy. Every displayed value
        /// comes from it, and null leads to "Ticket not found".
        /// </summary>
        private MyTicketViewModel ticket;
        private LinearLayout ll_verify_back;
        private LinearLayout ll_verify;
        private LinearLayout ll_ticket_overview;
        private LinearLayout ll_seconds;
        private LinearLayout ll_verify_main;
        /// <summary>
        /// Being static, it is shared across instances of this activity. PauseCountdown clears it,
        /// so the next StartTimer builds a new one.
        /// </summary>
        public static System.Timers.Timer timer;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.layout_ticket);

            // The user is required because both the server request and the saved copy are keyed by
            // user.Id.
            user = AppService.user;

            if (user == null)
            {
                StartActivity(typeof(LoginActivity));
                return;
            }

            {
                InitializeLoading();

                string ticket = Intent.GetStringExtra("ticket");
                string ticketCode = Intent.GetStringExtra("ticketCode");
                
                if (!string.IsNullOrEmpty(ticket))
                {
                    // DeserializeObject returns null for the JSON text "null", which sends the
                    // user to the ticket list.
                    localTicket = JsonConvert.DeserializeObject<DetailModel>(ticket);

                    if (localTicket == null)
                    {
                        StartActivity(typeof(MyTicketsActivity));
                    }

                    StartInit();
                }
                else if (!string.IsNullOrEmpty(ticketCode))
                {
                    localTicket = new DetailModel
                    {
                        TicketCode = JsonConvert.DeserializeObject<string>(ticketCode)
                    };

                    StartInit();
                }
                else
                {
                    StartActivity(typeof(MyTicketsActivity));
                }
            }
        }

        /// <summary>
        /// base.OnBackPressed is not called, so Back always opens the ticket list instead of just
        /// finishing this screen.
        /// </summary>
        public override void OnBackPressed()
        {
            Intent i = new Intent(this, typeof(MyTicketsActivity));
            StartActivity(i);
        }

        private async System.Threading.Tasks.Task GetTicket(string ticketCode)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                GetTicketAsync(ticketCode);
            });

            RunOnUiThread(() =>
            {
                StartInit();
            });
        }

        /// <summary>
        /// Maps the fetched TicketDetail into a new DetailModel; both TicketDescription and
        /// TicketTypeName take TicketPriceName. When the request fails, localTicket is left
        /// unchanged.
        /// </summary>
        private async System.Threading.Tasks.Task GetTicketAsync(string ticketCode)
        {
            DraleNixService service = new DraleNixService("https://api.transit.example", "YOUR_API_KEY");
            var getTicket = await service.MyTicket(user.Id, ticketCode);

            if (getTicket.Success)
            {
                var t = getTicket.Result.TicketDetail;
                localTicket = new DetailModel
                {
                    TicketId = t.TicketId,
                    TicketCode = t.UniqueTicketId,

                    Activated = t.Activated,
                    ActivatedDate = t.ActivatedDate,
                    ExpiryDate = t.ExpiryDate,
                    Price = t.Price,
                    PurchasedDate = t.PurchasedDate,
                    TicketDescription = t.TicketPriceName,
                    TicketImage = t.TicketImage,
                    TicketName = t.TicketName,
                    TicketTerms = t.TicketTerms,
                    TicketTypeName = t.TicketPriceName
                };
            }
        }

        /// <summary>
        /// Starts with only the loading panel visible. The main and verify panes stay hidden until
        /// InitializeList or the verify handlers switch them.
        /// </summary>
        private void InitializeLoading()
        {
            ll_loading = FindViewById<LinearLayout>(Resource.Id.ll_loading);
            InitClose(typeof(MyTicketsActivity));
            ll_main = FindViewById<LinearLayout>(Resource.Id.ll_main);

            ll_verify_main = FindViewById<LinearLayout>(Resource.Id.ll_verify_main);

            VisibilityLayout(ll_loading, true);
            VisibilityLayout(ll_main, false);
            VisibilityLayout(ll_verify_main, false);
        }

        private void ViewLoaded()
        {
            Loaded();
            ll_main.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Init is not awaited, so StartInit returns once Init reaches its first incomplete await,
        /// the MyTicket request.
        /// </summary>
        private async System.Threading.Tasks.Task StartInit()
        {
            Init();
        }

        /// <summary>
        /// Looks up the views and attaches the verify click handlers before any data arrives.
        /// </summary>
        private async System.Threading.Tasks.Task Init()
        {
            {
                ll_defaultList = FindViewById<LinearLayout>(Resource.Id.ll_list);

                try
                {
                    txt_name = FindViewById<TextView>(Resource.Id.txt_fullname);
                    txt_ticket_name = FindViewById<TextView>(Resource.Id.txt_ticket_name);
                    txt_ticket_type = FindViewById<TextView>(Resource.Id.txt_ticket_type);
                    txt_security_code = FindViewById<TextView>(Resource.Id.txt_security_code);
                    txt_security_code_2 = FindViewById<TextView>(Resource.Id.txt_security_code_2);
                    txt_days = FindViewById<TextView>(Resource.Id.txt_days);
                    txt_hours = FindViewById<TextView>(Resource.Id.txt_hours);
                    txt_minutes = FindViewById<TextView>(Resource.Id.txt_minutes);
                    txt_seconds = FindViewById<TextView>(Resource.Id.txt_seconds);
                    txt_expires = FindViewById<TextView>(Resource.Id.txt_expires);
                    txt_expiry_date = FindViewById<TextView>(Resource.Id.txt_expires_at);
                    txt_activated = FindViewById<TextView>(Resource.Id.txt_activated);
                    txt_unique_code = FindViewById<TextView>(Resource.Id.txt_unique_code);
                    img_profile = FindViewById<ImageView>(Resource.Id.img_profile);
                    img_barcode = FindViewById<ImageView>(Resource.Id.img_barcode);
                    img_barcode_2 = FindViewById<ImageView>(Resource.Id.img_barcode_2);
                    ll_ticket_overview = FindViewById<LinearLayout>(Resource.Id.ll_ticket_overview);
                    ll_seconds = FindViewById<LinearLayout>(Resource.Id.ll_seconds);

                    ll_verify = FindViewById<LinearLayout>(Resource.Id.ll_verify);
                    ll_verify.Clickable = true;
                    ll_verify.Click += Ll_verify_Click;

                    ll_verify_back = FindViewById<LinearLayout>(Resource.Id.ll_verify_back);
                    ll_verify_back.Clickable = true;
                    ll_verify_back.Click += Ll_verify_back_Click;

                    if (IsOnline)
                    {
                        {
                            DraleNixService service = new DraleNixService("https://api.transit.example", "YOUR_API_KEY");
                            var getTicket = await service.MyTicket(user.Id, localTicket.TicketCode);

                            // When the fetch fails, the toast is queued and InitializeList still
                            // runs. If ticket is still null, it reports "Ticket not found" and
                            // returns to the list.
                            if (getTicket.Success)
                            {
                                // Saves the response so the offline branch can find it later by
                                // ticket code and user id.
                                BusFileService.SaveTicket(getTicket.Result, user.Id);
                                ticket = getTicket.Result;
                            }
                            else
                            {
                                RunOnUiThread(() =>
                                {
                                    Toast.MakeText(this, "Error getting ticket", ToastLength.Short).Show();
                                });
                            }
                        }
                        
                        InitializeList();
                    }
                    else
                    {
                        // Offline, the ticket can only come from a copy saved by an earlier online
                        // view.
                        ticket = BusFileService.LocalTicketDetail(localTicket.TicketCode, user.Id);
                        
                        if(ticket == null)
                        {
                            RunOnUiThread(() =>
                            {
                                Loaded();
                                Toast.MakeText(this, "You need to connect to the internet to view this ticket", ToastLength.Short).Show();
                                StartActivity(typeof(MyTicketsActivity));
                            });
                         
                            // Returns here because the message and the move back to the list are
                            // already queued.
                            return;
                        }

                        InitializeList();                       
                    }
                }
                catch (Exception ex)
                {
                    // Any exception during the view lookup or the fetch only shows this toast.
                    RunOnUiThread(() =>
                    {
                        Toast.MakeText(this, "Error getting ticket", ToastLength.Short).Show();
                    });
                }
            }
        }

        /// <summary>
        /// Shows the verify pane and hides the main and loading panes. Ll_verify_back_Click
        /// switches back, so only one of the three panes is visible at a time.
        /// </summary>
        void Ll_verify_Click(object sender, EventArgs e)
        {
            RunOnUiThread(() =>
            {
                VisibilityLayout(ll_main, false);
                VisibilityLayout(ll_verify_main, true);
                VisibilityLayout(ll_loading, false);
            });
        }

        void Ll_verify_back_Click(object sender, EventArgs e)
        {
            RunOnUiThread(() =>
            {
                VisibilityLayout(ll_main, true);
                VisibilityLayout(ll_verify_main, false);
                VisibilityLayout(ll_loading, false);
            });
        }

        void InitializeList()
        {
            // The outer try covers queuing the callback; exceptions inside the UI-thread lambda are
            // caught within the lambda.
            if (ticket != null)
            {
                try
                {
                    RunOnUiThread(() =>
                    {
                      try
                      {
                        // The name comes from the signed-in user, not from the ticket.
                        txt_name.Text = string.Format("{0} {1}", user.FirstName, user.LastName);

                        // The profile picture (when the ticket has one) and barcode are Base64
                        // image bytes decoded without padding.
                        if (ticket.TicketDetail.UserImage64 != null)
                        {
                            var imgBytes = Android.Util.Base64.Decode(ticket.TicketDetail.UserImage64.Uri, Android.Util.Base64Flags.NoPadding);
                            var bitmap = Android.Graphics.BitmapFactory.DecodeByteArray(imgBytes, 0, imgBytes.Length);
                            var d = new Android.Graphics.Drawables.BitmapDrawable(bitmap);
                            img_profile.SetImageDrawable(d);
                        }

                        txt_ticket_name.Text = ticket.TicketDetail.TicketName;
                        txt_ticket_type.Text = ticket.TicketDetail.TicketPriceName;
                        txt_security_code.Text = ticket.TicketDetail.SecurityCode;
                        txt_security_code_2.Text = ticket.TicketDetail.SecurityCode;
                        txt_expires.Text = ticket.TicketDetail.ExpiryDate.ToShortDateString();
                        // Formats as "<short date> at <short time>" in the current culture.
                        txt_expiry_date.Text = string.Format("{0} at {1}", ticket.TicketDetail.ExpiryDate.ToShortDateString(), ticket.TicketDetail.ExpiryDate.ToShortTimeString());
                        txt_activated.Text = ticket.TicketDetail.ActivatedDate.ToShortDateString();
                        txt_unique_code.Text = ticket.TicketDetail.UniqueTicketId;

                        // One decoded barcode drawable is shared by both barcode image views.
                        var byteBarcode = Android.Util.Base64.Decode(ticket.BarcodeData, Android.Util.Base64Flags.NoPadding);
                        var bitbarcode = Android.Graphics.BitmapFactory.DecodeByteArray(byteBarcode, 0, byteBarcode.Length);
                        var dbarcode = new Android.Graphics.Drawables.BitmapDrawable(bitbarcode);
                        img_barcode.SetImageDrawable(dbarcode);
                        img_barcode_2.SetImageDrawable(dbarcode);

                        // ParseColor accepts forms such as "#RRGGBB". Any other value throws and
                        // lands in the catch below, which returns to the list.
                        var rgbClr = Android.Graphics.Color.ParseColor(ticket.TicketDetail.TicketColour);
                        ll_ticket_overview.SetBackgroundColor(rgbClr);
                        ll_seconds.SetBackgroundColor(rgbClr);

                        // The countdown starts only after the views and the ticket are in place,
                        // because UpdateCountdown reads both.
                        StartCountdown();
                        VisibilityLayout(ll_loading, false);
                        VisibilityLayout(ll_main, true);
                        Loaded();
                      }
                      catch (Exception)
                      {
                        // Any failure while filling the views shows the toast and opens the ticket
                        // list.
                        Loaded();
                        Toast.MakeText(this, string.Format("Cannot load tickets"), ToastLength.Long).Show();
                        StartActivity(typeof(MyTicketsActivity));
                      }
                    });
                }
                catch (Exception ex)
                {
                    RunOnUiThread(() =>
                    {
                        Loaded();
                        Toast.MakeText(this, string.Format("Cannot load tickets"), ToastLength.Long).Show();
                        StartActivity(typeof(MyTicketsActivity));
                    });
                }
            }
            else
            {
                RunOnUiThread(() =>
                {
                    Loaded();
                    Toast.MakeText(this, string.Format("Ticket not found"), ToastLength.Long).Show();
                    StartActivity(typeof(MyTicketsActivity));
                });
            }
        }

        /// <summary>
        /// When offline, reads the path in BusFileService.UserImage and sets the default Profile
        /// drawable only if that file does not exist. When online, downloads user.Image. Any
        /// exception also falls back to the default drawable.
        /// </summary>
        private void SetProfileImage(ImageView img_profile, string webAddress, string userId)
        {
            try
            {
                if (!IsOnline)
                {
                    var userImage = BusFileService.UserImage;

                    if (!string.IsNullOrEmpty(userImage))
                    {
                        File image = new File(userImage);
                        if (!image.Exists())
                        {
                            img_profile.SetImageResource(Resource.Drawable.Profile);
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(user.Image))
                    {
                        Android.Graphics.Bitmap bitmap = GetImageBitmapFromUrl(user.Image);
                        img_profile.SetImageBitmap(bitmap);
                    }
                }
            }
            catch { img_profile.SetImageResource(Resource.Drawable.Profile); }
        }

        /// <summary>
        /// Creates a 1000 ms timer only when none exists. The Elapsed handler is added on every
        /// call to the current instance.
        /// </summary>
        private async System.Threading.Tasks.Task StartTimer()
        {
            if (timer == null)
            {
                timer = new System.Timers.Timer(1000);//time is in miliseconds
            }

            timer.Start();
            timer.Enabled = true;
            timer.Elapsed += new System.Timers.ElapsedEventHandler(this.timer_Elapsed);
        }

        /// <summary>
        /// The System.Timers callback runs on a pool thread, so the TextView updates are moved to
        /// the UI thread.
        /// </summary>
        private async void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            RunOnUiThread(() =>
            {
                UpdateCountdown();
            });
        }

        /// <summary>
        /// Dropping the reference after Stop makes the next StartTimer create a new timer instead
        /// of restarting this one.
        /// </summary>
        private void PauseCountdown()
        {
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
        }

        /// <summary>
        /// Updating at once shows correct values before the first tick, one second later.
        /// </summary>
        private void StartCountdown()
        {
            UpdateCountdown();
            StartTimer();
        }

        /// <summary>
        /// The guard covers OnResume, which can run before Init has found the views or loaded the
        /// ticket. Each field shows one component of the span returned for ExpiryDate; for example,
        /// 1 day 02:03:04 shows 1, 2, 3 and 4. Once TotalSeconds reaches zero or below, it opens
        /// the ticket list.
        /// </summary>
        private void UpdateCountdown()
        {
            if (txt_days != null && txt_hours != null && txt_minutes != null && txt_seconds != null && ticket != null && ticket.TicketDetail != null)
            {
                var difference = DateTimeUtil.TimeDifference(ticket.TicketDetail.ExpiryDate);

                txt_days.Text = difference.Days.ToString();
                txt_hours.Text = difference.Hours.ToString();
                txt_minutes.Text = difference.Minutes.ToString();
                txt_seconds.Text = difference.Seconds.ToString();

                if (difference.TotalSeconds <= 0)
                {
                    StartActivity(typeof(MyTicketsActivity));

                    // Finishing removes this expired screen from the back stack.
                    Finish();
                }
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Stops ticking while the screen is not in the foreground.
            PauseCountdown();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Restarts the timer. With ticket still null, the ticks change nothing until
            // InitializeList has run.
            StartCountdown();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            PauseCountdown();
        }
    }
}
