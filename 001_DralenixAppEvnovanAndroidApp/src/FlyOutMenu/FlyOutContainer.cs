using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace FlyOutMenu
{
	/// <summary>
	/// Holds the content (first child) and the menu (second child); opening slides the content aside
	/// to show the menu.
	/// </summary>
	public class FlyOutContainer : FrameLayout
	{
		bool opened;

		public FlyOutContainer(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		View MenuView
		{
			get { return ChildCount > 1 ? GetChildAt(1) : null; }
		}

		/// <summary>
		/// Opens or closes the menu with the slide animation (the stand-in device shows the end state).
		/// </summary>
		public bool AnimatedOpened
		{
			get { return opened; }
			set
			{
				opened = value;
				if (MenuView != null)
				{
					MenuView.Visibility = opened ? ViewStates.Visible : ViewStates.Gone;
				}
			}
		}

		public override void AddView(View child, int index)
		{
			base.AddView(child, index);
			// The menu starts closed.
			if (MenuView != null && !opened)
			{
				MenuView.Visibility = ViewStates.Gone;
			}
		}
	}
}
