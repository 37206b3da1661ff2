/*
 * Wires three views of the settings layout to other screens: change password, contact and terms.
 * Each view is made clickable and opens its activity when tapped. The screen keeps no state, and
 * InitBack from the base class sets up the way back.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Dralenix.App.Evnovan.AndroidApp
{
    /// <summary>
    /// The account's settings: change password, contact us and the terms.
    /// </summary>
    [Activity(Label = "Evnovan Surrey", Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class Settings : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.Settings);

            InitBack();

            var ll_change_password = FindViewById<View>(Resource.Id.ll_change_password);
            // Clickable is set on each of these layout and text views before its Click handler is
            // attached.
            ll_change_password.Clickable = true;
            ll_change_password.Click += (sender, e) => StartActivity(typeof(ChangePassword));

            var ll_tel = FindViewById<View>(Resource.Id.ll_tel);
            ll_tel.Clickable = true;
            ll_tel.Click += (sender, e) => StartActivity(typeof(ContactActivity));

            var txt_terms = FindViewById<View>(Resource.Id.txt_terms);
            txt_terms.Clickable = true;
            txt_terms.Click += (sender, e) => StartActivity(typeof(TermsActivity));
        }
    }
}
