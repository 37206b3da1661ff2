/*
 * Asks which way the user will travel on a chosen bus service, then opens BusStopsActivity for
 * that direction. OnCreate copies the service name, origin, destination and serialized service
 * model from the launching intent, defaulting each missing value to an empty string.
 * InitializeLoading then binds the two direction buttons and fills their labels. The outbound
 * choice is labelled with the destination, and the inbound choice with the origin. Either click
 * forwards the service name, a fixed direction keyword, the matching label text and the unchanged
 * model string.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using Dralenix.App.Services;
using Dralenix.App.Services.Helpers;

namespace Dralenix.App.Evnovan.AndroidApp
{
    [Activity(Label = "Evnovan Surrey", Icon = "@drawable/icon", MainLauncher = false, Theme = "@style/MyTheme.Splash", ScreenOrientation = ScreenOrientation.Portrait)]
    public class BusServiceDirectionOverlayActivity : BaseActivity
    {
        private LinearLayout ll_main, ll_outbound, ll_inbound;
        private TextView txt_outbound, txt_inbound, txt_confirm;
        private string serviceNameSelected = string.Empty;
        private string originSelected = string.Empty;
        private string destinationSelected = string.Empty;
        private string serviceModelString = string.Empty;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.busservicedirection);

            serviceNameSelected = Intent.GetStringExtra("service") ?? string.Empty;
            originSelected = Intent.GetStringExtra("origin") ?? string.Empty;
            destinationSelected = Intent.GetStringExtra("destination") ?? string.Empty;
            // Kept as the raw JSON string and passed straight on, never deserialized here.
            serviceModelString = Intent.GetStringExtra("serviceModel") ?? string.Empty;

            // Must run after the extras are read, because it writes them into the labels.
            InitializeLoading();
        }
        private void InitializeLoading()
        {
            loading = ProgressDialog.Show(this, "Please wait...", "Loading...", true);
            ll_main = FindViewById<LinearLayout>(Resource.Id.main);

            InitBack();

            txt_outbound = FindViewById<TextView>(Resource.Id.txt_outbound);
            txt_inbound = FindViewById<TextView>(Resource.Id.txt_inbound);
            ll_outbound = FindViewById<LinearLayout>(Resource.Id.ll_outbound);
            txt_confirm = FindViewById<TextView>(Resource.Id.txt_confirm);
            ll_outbound.Clickable = true;
            ll_outbound.Click += Ll_outbound_Click;
            ll_inbound = FindViewById<LinearLayout>(Resource.Id.ll_inbound);
            ll_inbound.Clickable = true;
            ll_inbound.Click += Ll_inbound_Click;

            // With no "service" extra the name is empty, giving "for the  service".
            txt_confirm.Text = String.Format("Please confirm your direction of travel for the {0} service", serviceNameSelected);

            // Already on the UI thread inside OnCreate, so this posts the label update to run
            // afterwards.
            this.RunOnUiThread(() =>
            {
                txt_outbound.Text = destinationSelected;
                txt_inbound.Text = originSelected;
            });


            // Called before the posted label update runs.
            Loaded();
        }
        private void Ll_inbound_Click(object sender, EventArgs e)
        {
            Intent activity = new Intent(this, typeof(BusStopsActivity));
            activity.PutExtra("service", Convert.ToString(serviceNameSelected));
            // Inbound pairs the "inbound" keyword with the origin as its label, mirroring the
            // outbound handler below.
            activity.PutExtra("direction", Convert.ToString("inbound"));
            activity.PutExtra("directionText", originSelected);
            activity.PutExtra("serviceModel", System.Convert.ToString(serviceModelString));
            StartActivity(activity);
        }
        private void Ll_outbound_Click(object sender, EventArgs e)
        {
            Intent activity = new Intent(this, typeof(BusStopsActivity));
            activity.PutExtra("service", Convert.ToString(serviceNameSelected));
            activity.PutExtra("direction", Convert.ToString("outbound"));
            activity.PutExtra("directionText", destinationSelected);
            activity.PutExtra("serviceModel", System.Convert.ToString(serviceModelString));
            StartActivity(activity);
        }
    }

}
