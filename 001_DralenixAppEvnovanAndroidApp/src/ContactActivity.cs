/*
 * Contact screen with two tappable rows that each read their target from a text view at tap time.
 * The telephone row opens the dialer with that number, and the email row starts a send intent
 * addressed to the shown email.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Dralenix.App.Evnovan.AndroidApp
{
    [Activity(Label = "Evnovan Surrey", Icon = "@drawable/icon", MainLauncher = false, Theme = "@style/MyTheme.Splash", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ContactActivity : BaseActivity
    {
        LinearLayout ll_telephone, ll_email;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.Contact);

            init();
        }

        void init()
        {
            ll_telephone = FindViewById<LinearLayout>(Resource.Id.linearlayout_telephone);
            ll_telephone.Clickable = true;
            ll_telephone.Click += delegate
            {
                var tv_telephone = FindViewById<TextView>(Resource.Id.textview_telephone);
                // The tel: scheme with ActionDial fills in the dialer without placing the call.
                var uri = Android.Net.Uri.Parse(string.Format("tel:{0}", tv_telephone.Text));
                var intent = new Intent(Intent.ActionDial, uri);
                StartActivity(intent);
            };

            ll_email = FindViewById<LinearLayout>(Resource.Id.linearlayout_email);
            ll_email.Clickable = true;
            ll_email.Click += delegate
            {
                var tv_email = FindViewById<TextView>(Resource.Id.textview_email);

                // The mail MIME type set on this send intent limits it to apps that handle email.
                var email = new Intent(Intent.ActionSend);
                email.SetType("message/rfc822");
                // ExtraEmail expects an array of recipients, so the single address is wrapped in
                // one.
                email.PutExtra(Intent.ExtraEmail, new string[] { tv_email.Text });
                StartActivity(email);
            };
            // The back control is wired after both rows.
            InitBack();
        }
    }
}
