/*
 * Registers "Dralenix.NoBarSearchBarEffect", which takes its group name from the assembly-wide
 * ResolutionGroupName. When attached, it gives the SearchView's text field a white background and
 * makes the surrounding search plate transparent, replacing the plate's default background
 * drawable.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportEffect(typeof(Dralenix.PassengerApp.Droid.Effects.SearchBarWhiteBarEffect), "NoBarSearchBarEffect")]
namespace Dralenix.PassengerApp.Droid.Effects
{
    class SearchBarWhiteBarEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            Context context = global::Android.App.Application.Context;

            // Control must be a SearchView holding both framework views. Otherwise one of the
            // lookups yields null and the next call throws.
            var searchView = Control as SearchView;
            // Looks up the search text field by its framework ID.
            int searchTextId = context.Resources.GetIdentifier("android:id/search_src_text", null, null);
            EditText searchEditText = searchView.FindViewById<EditText>(searchTextId);
            // Color here is the Xamarin.Forms type, so ToAndroid converts it before it reaches the
            // native view.
            searchEditText.SetBackgroundColor(Color.White.ToAndroid());
            int searchPlateId = context.Resources.GetIdentifier("android:id/search_plate", null, null);
            Android.Views.View searchPlate = searchView.FindViewById(searchPlateId);
            searchPlate.SetBackgroundColor(Android.Graphics.Color.Transparent);
        }

        protected override void OnDetached()
        {
            //we do not need to code here
        }
    }
}
