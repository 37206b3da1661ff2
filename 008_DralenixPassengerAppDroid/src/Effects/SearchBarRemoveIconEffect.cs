/*
 * Registers the effect as "Dralenix.RemoveIconSearchBarEffect", using the assembly's resolution
 * group plus the effect name. When attached, it finds the SearchView's magnifier icon by its
 * framework ID and hides it.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Application = Xamarin.Forms.Application;

[assembly: ResolutionGroupName("Dralenix")]
[assembly: ExportEffect(typeof(Dralenix.PassengerApp.Droid.Effects.SearchBarRemoveIconEffect), "RemoveIconSearchBarEffect")]
namespace Dralenix.PassengerApp.Droid.Effects
{
    class SearchBarRemoveIconEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            Context context = global::Android.App.Application.Context;

            // Control must be an Android SearchView that contains the framework icon. Otherwise
            // searchView or magImage is null and the calls below throw.
            var searchView = Control as SearchView;
            int searchMagIconId = context.Resources.GetIdentifier("android:id/search_mag_icon", null, null);
            ImageView magImage = searchView.FindViewById<ImageView>(searchMagIconId);
            magImage.SetImageDrawable(null);
            // Clearing the drawable alone would leave the icon's space in the layout. Zero-by-zero
            // layout parameters collapse that space.
            magImage.LayoutParameters = new LinearLayout.LayoutParams(0,0);
        }

        protected override void OnDetached()
        {
            //we do not need to code here
        }
    }
}
