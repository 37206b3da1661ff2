/*
 * Fragment that inflates a test layout and fills its text view with a fixed sample string.
 */
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.App;

namespace Dralenix.App.Evnovan.AndroidApp
{
    class SampleTabFragment : Android.App.Fragment
    {
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
           // attachToRoot is false because the fragment manager adds the returned view to
           // container itself.
           var view = inflater.Inflate(Resource.Layout.TestLayout, container, false);
            var txtTest = view.FindViewById<TextView>(Resource.Id.txtTest);
            txtTest.Text = "sample fragment text";
            return view;
        }
    }
}
