using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

using Dralenix.App.Services;
using Dralenix.App.Services.Helpers;
using Dralenix.App.Services.Models.Api;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models;

using Environment = System.Environment;
using File = Java.IO.File;
using Uri = Android.Net.Uri;

namespace Dralenix.App.Evnovan.AndroidApp
{
    /// <summary>
    /// Portrait-only detail screen for one offer, opened with an "offerId" extra; the offer is
    /// fetched from the service, never passed in.
    /// </summary>
    [Activity(Label = "Evnovan Surrey", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SpecialOfferActivity : BaseActivity
    {
        private LinearLayout ll_main;
        private LinearLayout ll_offer_title;
        private LinearLayout ll_offer_main;

        private int offerId;
        private LinearLayout rl_1;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.layout_special_offer);
            offerId = 0;
            {
                // Zero means the extra was missing; the caller puts the tapped row's view Id here,
                // which is the offer's Id.
                offerId = Intent.GetIntExtra("offerId", 0);

                {
                    if (offerId == 0)
                    {
                        // Without an offer the list is started, but this activity is not finished,
                        // so it still goes on to load and fetch offer 0.
                        StartActivity(typeof(SpecialOffersActivity));
                    }
                }
            }
            InitializeLoading();
            StartInit();
        }

        private void InitializeLoading()
        {
            InitBack();
            // The dialog is dismissed through Loaded(), which every path of the load reaches.
            loading = ProgressDialog.Show(this, "Please wait...", "Loading offers...", true);
            ll_main = FindViewById<LinearLayout>(Resource.Id.ll_main);
            ll_offer_title = FindViewById<LinearLayout>(Resource.Id.ll_offer_title);
            ll_offer_main = FindViewById<LinearLayout>(Resource.Id.ll_offer_main);

            // Title and body stay hidden until an offer has filled them, so an empty template
            // never shows.
            VisibilityLayout(ll_offer_title, false);
            VisibilityLayout(ll_offer_main, false);
        }

        private void ViewLoaded()
        {
            Loaded();
            ll_main.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// async void: the caller cannot await or observe a failure here; errors are handled inside
        /// InitializeDisplay.
        /// </summary>
        private async void StartInit()
        {
            // Init runs on a pool thread, so any view change it makes must go through
            // RunOnUiThread.
            await System.Threading.Tasks.Task.Run(() =>
            {
                Init();
            });
        }

        private void Init()
        {
            rl_1 = FindViewById<LinearLayout>(Resource.Id.rl_1);
            InitBottomBar(rl_1, (int)Pages.NONE);
            {
                InitializeDisplay();
            }
        }

        /// <summary>
        /// async void, started without awaiting, so the pool task in StartInit ends before the
        /// fetch does.
        /// </summary>
        private async void InitializeDisplay()
        {
            try
            {
                var draleNixService = new DraleNixService("https://api.transit.example", "YOUR_API_KEY");
                var result = await draleNixService.GetSpecialOffer(offerId);

                // On failure both panels are hidden again and only the toast explains the blank
                // screen.
                if (result.Success)
                {
                    LoadResult(result.Result, ll_main);
                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        VisibilityLayout(ll_offer_title, false);
                        VisibilityLayout(ll_offer_main, false);
                        ViewLoaded();

                        Toast.MakeText(this, string.Format("Cannot load offer"), ToastLength.Long).Show();
                    });
                }
            }
            catch (Exception ex)
            {
                RunOnUiThread(() =>
                {
                    ViewLoaded();

                    Toast.MakeText(this, string.Format("Cannot load offer"), ToastLength.Long).Show();
                });
            }
        }

        /// <summary>
        /// All view work runs on the UI thread; any exception while filling fields is swallowed,
        /// and ViewLoaded still runs so the dialog always closes.
        /// </summary>
        private void LoadResult(SpecialOffer item, LinearLayout row)
        {
            RunOnUiThread(() =>
            {
                try
                {
                    TextView txt_number_venue = (TextView)row.FindViewById(Resource.Id.txt_special_number);
                    // Promo, title and main text come as HTML and are rendered; website and phone
                    // are shown as plain text.
                    txt_number_venue.SetText(Html.FromHtml(item.PromoText), TextView.BufferType.Normal);

                    TextView txt_number_text = (TextView)row.FindViewById(Resource.Id.txt_special_number_text);
                    txt_number_text.SetText(Html.FromHtml(item.PromoText2), TextView.BufferType.Normal);

                    TextView txt_title = (TextView)row.FindViewById(Resource.Id.txt_special_title);
                    txt_title.SetText(Html.FromHtml(item.Title), TextView.BufferType.Normal);

                    TextView txt_text = (TextView)row.FindViewById(Resource.Id.txt_special_main_text);
                    txt_text.SetText(Html.FromHtml(item.MainText), TextView.BufferType.Normal);

                    TextView txt_website = (TextView)row.FindViewById(Resource.Id.txt_special_website);
                    txt_website.SetText(item.WebsiteAddress, TextView.BufferType.Normal);
                    txt_website.Clickable = true;
                    txt_website.Click += delegate
                    {
                        Uri uri = Uri.Parse(item.WebsiteAddress);
                        Intent intent = new Intent(Intent.ActionView, uri);
                        StartActivity(intent);
                    };

                    TextView txt_phone = (TextView)row.FindViewById(Resource.Id.txt_special_phone);
                    txt_phone.SetText(item.ContactNumber, TextView.BufferType.Normal);
                    txt_phone.Clickable = true;
                    txt_phone.Click += delegate
                    {
                        // ActionDial only opens the dialer with the number filled in, so no call
                        // permission is needed.
                        Uri uri = Uri.Parse(string.Format("tel:{0}", item.ContactNumber));
                        Intent intent = new Intent(Intent.ActionDial, uri);
                        StartActivity(intent);
                    };

                    if (!string.IsNullOrEmpty(item.Image))
                    {
                        ImageView img_image_intro = (ImageView)row.FindViewById(Resource.Id.img_special_display);
                        // The image is fetched on the UI thread inside this callback and blocks it
                        // until the download returns.
                        Android.Graphics.Bitmap bitmap = GetImageBitmapFromUrl(item.Image);
                        img_image_intro.SetImageBitmap(bitmap);
                    }

                    VisibilityLayout(ll_offer_title, true);
                    VisibilityLayout(ll_offer_main, true);
                }
                catch (Exception ex) { }

                ViewLoaded();
            });
        }
    }
}
