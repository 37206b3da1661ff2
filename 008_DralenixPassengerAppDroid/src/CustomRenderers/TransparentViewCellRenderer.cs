/*
 * Registered for every Xamarin.Forms ViewCell. It lets the base renderer create or reuse the
 * native cell view and then sets that view's background to transparent.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Dralenix.PassengerApp.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.ViewCell), typeof(TransparentViewCellRenderer))]

namespace Dralenix.PassengerApp.Droid.CustomRenderers
{
    /// <summary>
    /// This makes the 'Highlighted' colour transparent
    /// </summary>
    public class TransparentViewCellRenderer : ViewCellRenderer
    {
        protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, ViewGroup parent, Context context)
        {
            var view = base.GetCellCore(item, convertView, parent, context);

            // The colour is set on every call, including reused convertView instances, so a
            // recycled row cannot keep an earlier background.
            if (view != null)
            {
                view.SetBackgroundColor(Android.Graphics.Color.Transparent);
            }

            return view;
        }
    }
}
