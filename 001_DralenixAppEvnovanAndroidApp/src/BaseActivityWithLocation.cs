using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Locations;
using Android.Views;
using Android.Widget;
using static Android.App.ActionBar;
using Dralenix.App.Services;

namespace Dralenix.App.Evnovan.AndroidApp
{
	/// <summary>
	/// Screens derived from this keep AppService._currentLocation updated while the location
	/// service reports fixes.
	/// </summary>
	public class BaseActivityWithLocation : BaseActivity
	{
		public BaseActivityWithLocation ()
		{
			// Handlers attach only once LocationServiceConnected fires, not here.
			SetUpLocation ();
		}

		void SetUpLocation ()
		{
			App.Current.LocationServiceConnected += (object sender, ServiceConnectedEventArgs e) =>
			{
				// notifies us of location changes from the system
				App.Current.LocationService.LocationChanged += HandleLocationChanged;
				//notifies us of user changes to location provider (Wifi, GPS)
				App.Current.LocationService.ProviderDisabled += HandleProviderDisabled;
				//notifies us of user changes to location provider (Wifi, GPS)
				App.Current.LocationService.ProviderEnabled += HandleProviderEnabled;
				//notifies us of location provider status changes
				App.Current.LocationService.StatusChanged += HandleStatusChanged;
			};
		}

		public void HandleLocationChanged (object sender, LocationChangedEventArgs e)
		{
			Location location = e.Location;

			// Overwrites the single app-wide location, which other screens read.
			AppService._currentLocation = location;
		}

		// These are called when the Wifi, GPS, Cell or other location provider is disabled by the user
		public void HandleProviderDisabled (object sender, ProviderDisabledEventArgs e)
		{
		}

		// These are called when the Wifi, GPS, Cell or other location provider is enabled by the user
		public void HandleProviderEnabled (object sender, ProviderEnabledEventArgs e)
		{
		}

		// This is called when the status of a location provider changes (Available, Temporarily Unavailable, etc)
		public void HandleStatusChanged (object sender, StatusChangedEventArgs e)
		{
		}


		protected override void OnPause ()
		{
			base.OnPause ();
			//asking the service to stop listening for updates as our activity is no longer in the foreground
			App.Current.LocationService?.StopLocationUpdates ();
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			// Resuming registers for the next LocationServiceConnected and restarts the updates
			// that OnPause stopped (once the service is bound).
			SetUpLocation ();
			App.Current.LocationService?.StartLocationUpdates ();
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			App.Current.LocationService?.StopLocationUpdates ();
		}
	}
}
