using Android.Content;
using Android.Util;

namespace Dralenix.App.Evnovan.AndroidApp.Utils
{
	public static class UiUtil
	{
		/// <summary>
		/// Density-independent pixels to screen pixels on this device.
		/// </summary>
		public static float ConvertDpToPx(Context context, float dp)
		{
			return TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, context.Resources.DisplayMetrics);
		}
	}
}
