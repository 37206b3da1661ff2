/*
 * Lists special offers as tappable tiles and opens the detail screen for the tile that was tapped.
 * OnCreate shows a progress dialog, then StartInit queues Init on the UI thread; Init sets up the
 * bottom bar and calls InitializeList. InitializeList clears the list and checks connectivity. It
 * then fetches offers from DraleNixService, using either the general or the nearby endpoint
 * depending on locationOn, and passes them to LoadList. When offline, on a failed response or on
 * an exception, it shows an EmptyItem message instead. LoadList inflates one tile per offer and
 * gives each tile the offer's Id as its view Id, which OnClick forwards as the "offerId" extra.
 */
using System;
using System.Collections.Generic;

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
    [Activity(Label = "Evnovan Surrey", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SpecialOffersActivity : BaseActivity, View.IOnClickListener
    {
        /// <summary>
        /// Receives one tile per offer. InitializeList empties it before every load.
        /// </summary>
        private LinearLayout ll_defaultList;
        private LinearLayout ll_main;

        /// <summary>
        /// Chooses the endpoint in InitializeList: false calls GetSpecialOffers and true calls
        /// GetSpecialOffersNearby. The field starts as false.
        /// </summary>
        private bool locationOn;
        private LinearLayout rl_1;
        private APIUser user;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.layout_special_offers);

            {
                InitializeLoading();
                StartInit();
            }
        }

        private void InitializeLoading()
        {
            InitBack();
            loading = ProgressDialog.Show(this, "Please wait...", "Loading offers...", true);
            ll_main = FindViewById<LinearLayout>(Resource.Id.ll_main);
        }

        private void ViewLoaded()
        {
            Loaded();
            ll_main.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Task.Run only queues Init back on the UI thread, so Init runs after OnCreate returns,
        /// with the layout already set.
        /// </summary>
        private async System.Threading.Tasks.Task StartInit()
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                RunOnUiThread(Init);
            });
        }

        private void Init()
        {
            rl_1 = FindViewById<LinearLayout>(Resource.Id.rl_1);
            InitBottomBar(rl_1, (int)Pages.NONE);
            ll_defaultList = FindViewById<LinearLayout>(Resource.Id.ll_list);
            {
                InitializeList();
            }
        }

        /// <summary>
        /// Clearing the container first means a repeated load replaces the tiles instead of adding
        /// to them. Each error branch calls Loaded and puts one message row in the list. A failed
        /// response builds its message from result.Messages through StringHelper.ErrorMessage.
        /// </summary>
        private async System.Threading.Tasks.Task InitializeList()
        {
            try
            {
                RemoveAllViews(ll_defaultList);

                if (IsOnline)
                {
                    DraleNixService service = new DraleNixService("https://api.transit.example", "YOUR_API_KEY");
                    
                    var result = !locationOn ? await service.GetSpecialOffers(1, 10) : await service.GetSpecialOffersNearby("", "");

                    if (result.Success)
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
                    RunOnUiThread(() =>
                    {
                        Loaded();
                        EmptyItem(ll_defaultList, "You are not connected to the internet", false);
                    });
                }
            }
            catch (Exception ex)
            {
                RunOnUiThread(() =>
                {
                    Loaded();
                    EmptyItem(ll_defaultList, "Cannot load offers", false);
                });
            }
        }

        /// <summary>
        /// All inflating and view work happens inside one UI-thread callback. Loaded is called
        /// once, after the loop, even when result is empty; in that case the list is left blank
        /// with no message.
        /// </summary>
        private void LoadList(IEnumerable<SpecialOffer> result, LinearLayout ll_defaultList)
        {
            RunOnUiThread(() =>
            {
                int i = 0;
                foreach (var item in result)
                {
                    LayoutInflater inflater = LayoutInflater.From(this);
                    // The tile is inflated with no parent and not attached. AddView below places
                    // it in the container.
                    var row = inflater.Inflate(Resource.Layout.cell_specialoffertile, null, false);
                    // OnClick reads this Id back as the offer id, so the value passed on is the
                    // server's Id for that offer.
                    row.Id = item.Id;

                    var widgetText = "";
                    var widgetText2 = "";
                    var image = "";

                    // Fields from the offer replace the empty defaults. If the logo is null or
                    // empty, no download is started.
                    widgetText = item.WidgetTitle;
                    widgetText2 = item.WidgetText;
                    image = item.BrandLogo;

                    TextView txt_number_venue = (TextView)row.FindViewById(Resource.Id.txt_special_number);
                    txt_number_venue.SetText(widgetText, TextView.BufferType.Normal);

                    TextView txt_number_text = (TextView)row.FindViewById(Resource.Id.txt_special_number_text);
                    txt_number_text.SetText(widgetText2, TextView.BufferType.Normal);

                    if (!string.IsNullOrEmpty(image))
                    {
                        ImageView img_image_intro = (ImageView)row.FindViewById(Resource.Id.img_special_display);
                        // Each logo is downloaded off the UI thread and shown when it arrives.
                        System.Threading.Tasks.Task.Run(() =>
                        {
                            try
                            {
                                // Any download or decode failure is swallowed here, and the tile
                                // keeps whatever image its layout defines.
                                Android.Graphics.Bitmap bitmap = GetImageBitmapFromUrl(image);
                                // The bitmap must be set on the UI thread. img_image_intro is
                                // declared inside the loop body, so each task updates its own
                                // tile.
                                RunOnUiThread(() => img_image_intro.SetImageBitmap(bitmap));
                            }
                            catch (Exception)
                            {
                            }
                        });
                    }

                    row.Clickable = true;
                    // The activity itself is the listener for every tile, so all taps go through
                    // the single OnClick.
                    row.SetOnClickListener(this);

                    ll_defaultList.AddView(row);

                    i++;
                }

                // Runs after every tile has been added, while logos may still be downloading.
                Loaded();
            });
        }

        /// <summary>
        /// v.Id is the offer Id set in LoadList. SpecialOfferActivity treats a value of 0 as no
        /// offer.
        /// </summary>
        public void OnClick(View v)
        {
            Intent intent = new Intent(this, typeof(SpecialOfferActivity));
            intent.PutExtra("offerId", v.Id);
            StartActivity(intent);
        }
    }
}
