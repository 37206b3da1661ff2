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
			// Handlers attach once LocationServiceConnected fires, or here when the service is
			// already bound.
			SetUpLocation ();
		}

		void SetUpLocation ()
		{
			App.Current.LocationServiceConnected += HandleLocationServiceConnected;
			if (App.Current.LocationService != null)
				HandleLocationServiceConnected (this, null);
		}

		void HandleLocationServiceConnected (object sender, ServiceConnectedEventArgs e)
		{
			// notifies us of location changes from the system
			App.Current.LocationService.LocationChanged += HandleLocationChanged;
			//notifies us of user changes to location provider (Wifi, GPS)
			App.Current.LocationService.ProviderDisabled += HandleProviderDisabled;
			//notifies us of user changes to location provider (Wifi, GPS)
			App.Current.LocationService.ProviderEnabled += HandleProviderEnabled;
			//notifies us of location provider status changes
			App.Current.LocationService.StatusChanged += HandleStatusChanged;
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
			// Resuming restarts the updates that OnPause stopped (once the service is bound); the
			// handlers set up at construction still listen.
			App.Current.LocationService?.StartLocationUpdates ();
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			// Updates were stopped when this screen paused; the screen shown now may have started
			// them again, so they are left running. The app-wide App and service let go of this
			// screen's handlers.
			App.Current.LocationServiceConnected -= HandleLocationServiceConnected;
			var service = App.Current.LocationService;
			if (service != null)
			{
				service.LocationChanged -= HandleLocationChanged;
				service.ProviderDisabled -= HandleProviderDisabled;
				service.ProviderEnabled -= HandleProviderEnabled;
				service.StatusChanged -= HandleStatusChanged;
			}
		}
	}
}
