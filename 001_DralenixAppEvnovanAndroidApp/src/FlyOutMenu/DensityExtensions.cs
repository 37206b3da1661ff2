/*
 * Converts density-independent pixels to device pixels using the metrics of the context's default
 * display.
 */
using System;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Object = Java.Lang.Object;
using LinearLayout = Android.Widget.LinearLayout;
using RelativeLayout = Android.Widget.RelativeLayout;
using Dralenix.App.Evnovan.AndroidApp;

namespace FlyOutMenu
{
	internal static class DensityExtensions
	{
		private static readonly DisplayMetrics displayMetrics = new DisplayMetrics();

		public static int ToPixels(this Context ctx, int dp)
		{
			var windowManager = ctx.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();
			windowManager.DefaultDisplay.GetMetrics(displayMetrics);
			var density = displayMetrics.Density;
			// Adding 0.5 before truncating rounds to the nearest whole pixel: 10 dp at density
			// 2.625 is 26.25, which gives 26.
			return (int)(dp * density + 0.5f);
		}
	}
}
