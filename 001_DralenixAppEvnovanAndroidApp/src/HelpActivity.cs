/*
 * Shows a static help page: init builds one HTML string of paragraphs with links, renders it into
 * a single TextView, makes the links tappable, and then sets up the back control with InitBack.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Text;
using Android.Text.Method;
using Android.Graphics;
using Android.Views;

namespace Dralenix.App.Evnovan.AndroidApp
{
	[Activity (Label = "Evnovan Surrey", Icon = "@drawable/icon", MainLauncher = false, Theme = "@style/MyTheme.Splash",ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]			
	public class HelpActivity : BaseActivity
	{
		LinearLayout ll_telephone, ll_email;

		TextView txt_main;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate (bundle);

			RequestWindowFeature (WindowFeatures.NoTitle);

			SetContentView(Resource.Layout.Help);

			init ();
		}

		private void init()
		{			
			// The text is built as raw HTML from p and a tags only, which Html.FromHtml turns into
			// paragraphs and link spans.
			var html = "<p>The Evnovan Surrey Bus App will help you to get the most out of your local bus services.</p>";
				html += "<p>Your app is connected with your Evnovan DraleNix account at <a href='https://busapp.example'>busapp.example</a>";
				html += " which means you can access the same great features even when your on the move.</p>";
				html += "<p>The Evnovan Surrey Bus App and the Evnovan DraleNix website are provided by Northfield Software Ltd, whose registered office is 1 Sample Street, Exampletown, EX1 1AA, on behalf of Evnovan Surrey Bus.</p>";
				html += "<p>If you need assistance or if you have any enquiry relating to your use of The Evnovan Surrey Bus App or the Evnovan DraleNix website, you can contact Customer Services by e-mail at <a href='mailto:customerservices@busapp.example'>customerservices@busapp.example</a>.</p>";
				html += "<p>Please visit <a href='https://busapp.example'>https://busapp.example</a> for more information including full <a href='https://busapp.example/#terms-conditions'>terms & conditions</a> and our <a href='https://busapp.example/#privacy-policy'>privacy policy</a>.</p>";

			txt_main = (TextView) FindViewById(Resource.Id.txt_help_main);
			// Assigning TextFormatted keeps the spans that Html.FromHtml returns; setting the text
			// as a plain string would drop the links.
			txt_main.TextFormatted = Html.FromHtml (html);
			// Marks links clickable; the link movement method opens them on a tap.
			txt_main.LinksClickable = true;
			txt_main.MovementMethod = LinkMovementMethod.Instance;

			InitBack ();
		}
	}
}
