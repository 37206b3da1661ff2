/*
 * Shows the terms layout with a back control. OnCreate removes the title bar, sets layout_terms,
 * and calls init, which only wires InitBack.
 */
using System;

using Android.App;
using Android.OS;
using Android.Views;

using Uri = Android.Net.Uri;

namespace Dralenix.App.Evnovan.AndroidApp
{
    [Activity(Label = "Evnovan Surrey", Icon = "@drawable/icon", MainLauncher = false, Theme = "@style/MyTheme.Splash", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class TermsActivity : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The window feature has to be requested before SetContentView.
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.layout_terms);

            init();
        }

        private void init()
        {
            InitBack();
        }
    }
}
