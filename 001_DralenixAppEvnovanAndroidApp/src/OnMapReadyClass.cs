using System;
using Android.Gms.Maps;

namespace Dralenix.App.Evnovan.AndroidApp
{
	/// <summary>
	/// Hands the map of MapFragment.GetMapAsync to MapReadyAction.
	/// </summary>
	public class OnMapReadyClass : Java.Lang.Object, IOnMapReadyCallback
	{
		public event Action<GoogleMap> MapReadyAction;

		public void OnMapReady(GoogleMap googleMap)
		{
			MapReadyAction?.Invoke(googleMap);
		}
	}
}
