/*
 * Renders a label's text as HTML on Android by converting it to spanned text on the native
 * TextView, both when a label is first attached and whenever its Text property changes later.
 */
using System.ComponentModel;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Platform.Android;
using label = Xamarin.Forms.Label;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Dralenix.App.Controls.HtmlLabel), typeof(Dralenix.PassengerApp.Droid.HtmlLabelRenderer))]
namespace Dralenix.PassengerApp.Droid;

public class HtmlLabelRenderer(Context context) : LabelRenderer(context)
{
    protected override void OnElementChanged(ElementChangedEventArgs<label>? e)
    {
        base.OnElementChanged(e);

        // Null or empty text is skipped, so the native view keeps whatever the base renderer
        // already set.
        if (Element is not null && !string.IsNullOrEmpty(Element.Text))
        {
            // From API 24 the FromHtml overload that takes a mode flag is used; older devices only
            // have the single-argument form.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
            {
                Control?.SetText(Android.Text.Html.FromHtml(Element.Text, Android.Text.FromHtmlOptions.ModeLegacy), Android.Widget.TextView.BufferType.Spannable);
            }
            else
            {
                Control?.SetText(Android.Text.Html.FromHtml(Element.Text), Android.Widget.TextView.BufferType.Spannable);
            }
        }
    }

    protected override void OnElementPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        base.OnElementPropertyChanged(sender, e);
        // The base handler runs first, so the HTML result set here is what stays on the view after
        // a Text change; other property changes leave the text alone.
        if (e.PropertyName == label.TextProperty.PropertyName && Element is not null && !string.IsNullOrEmpty(Element.Text))
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
            {
                Control?.SetText(Android.Text.Html.FromHtml(Element.Text, Android.Text.FromHtmlOptions.ModeLegacy), Android.Widget.TextView.BufferType.Spannable);
            }
            else
            {
                Control?.SetText(Android.Text.Html.FromHtml(Element.Text), Android.Widget.TextView.BufferType.Spannable);
            }
        }
    }
}
