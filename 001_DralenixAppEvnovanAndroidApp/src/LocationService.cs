/*
 * Wraps the platform location manager in a service that clients bind to. OnBind returns a binder
 * that holds this service instance. When the system reports the connection,
 * LocationServiceConnection stores that binder and raises ServiceConnected, and the client can
 * then call StartLocationUpdates. Each location-manager callback is raised again as a C# event
 * with matching arguments. Every event starts with an empty handler, so raising it needs no null
 * check.
 */
using System;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Dralenix.App.Evnovan.AndroidApp
{
	/// <summary>
	/// Bound service that listens to the location manager and passes its reports on as events.
	/// </summary>
	[Service]
	public class LocationService : Android.App.Service, ILocationListener
	{
		public event EventHandler<LocationChangedEventArgs> LocationChanged = delegate { };
		public event EventHandler<ProviderDisabledEventArgs> ProviderDisabled = delegate { };
		public event EventHandler<ProviderEnabledEventArgs> ProviderEnabled = delegate { };
		public event EventHandler<StatusChangedEventArgs> StatusChanged = delegate { };

		readonly string logTag = "LocationService";
		IBinder binder;
		/// <summary>
		/// The manager is fetched from the application context when the service object is
		/// constructed, before any bind.
		/// </summary>
		protected LocationManager LocMgr = Android.App.Application.Context.GetSystemService(Context.LocationService) as LocationManager;

		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			Log.Debug(logTag, "LocationService started");
			// Sticky asks the system to recreate the service if its process is killed.
			return StartCommandResult.Sticky;
		}

		public override IBinder OnBind(Intent intent)
		{
			Log.Debug(logTag, "Client now bound to service");
			// A new binder is made on each bind; it only carries a reference to this service, so
			// clients in the same process call the service directly.
			binder = new LocationServiceBinder(this);
			return binder;
		}

		/// <summary>
		/// Asks the location manager for updates from the best provider (GPS when it is on).
		/// </summary>
		public void StartLocationUpdates()
		{
			var locationCriteria = new Criteria();
			// With no accuracy or power requirement, GetBestProvider can choose from every
			// provider, and passing true limits the choice to enabled ones.
			locationCriteria.Accuracy = Accuracy.NoRequirement;
			locationCriteria.PowerRequirement = Power.NoRequirement;

			var locationProvider = LocMgr.GetBestProvider(locationCriteria, true);
			Log.Debug(logTag, string.Format("You are about to get location updates via {0}", locationProvider));

			// The minimum time between updates is 2000 milliseconds and the minimum distance is 0,
			// and this object receives them through OnLocationChanged.
			LocMgr.RequestLocationUpdates(locationProvider, 2000, 0, this);
		}

		public void StopLocationUpdates()
		{
			LocMgr.RemoveUpdates(this);
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			Log.Debug(logTag, "Service has been terminated");
			// Removing this listener on destroy stops the location manager from calling a service
			// that has ended.
			StopLocationUpdates();
		}

		public void OnLocationChanged(Location location)
		{
			this.LocationChanged(this, new LocationChangedEventArgs(location));
		}

		public void OnProviderDisabled(string provider)
		{
			this.ProviderDisabled(this, new ProviderDisabledEventArgs(provider));
		}

		public void OnProviderEnabled(string provider)
		{
			this.ProviderEnabled(this, new ProviderEnabledEventArgs(provider));
		}

		public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
		{
			this.StatusChanged(this, new StatusChangedEventArgs(provider, status, extras));
		}
	}

	/// <summary>
	/// Binder that gives in-process clients the LocationService instance.
	/// </summary>
	public class LocationServiceBinder : Binder
	{
		public LocationService Service
		{
			get { return this.service; }
		}
		protected LocationService service;

		public LocationServiceBinder(LocationService service)
		{
			this.service = service;
		}
	}

	public class LocationServiceConnection : Java.Lang.Object, IServiceConnection
	{
		public event EventHandler<ServiceConnectedEventArgs> ServiceConnected = delegate { };

		public LocationServiceBinder Binder
		{
			get { return this.binder; }
		}
		protected LocationServiceBinder binder;

		public void OnServiceConnected(ComponentName name, IBinder service)
		{
			// Only a LocationServiceBinder is accepted; any other binder is ignored and
			// ServiceConnected is not raised.
			LocationServiceBinder serviceBinder = service as LocationServiceBinder;
			if (serviceBinder != null)
			{
				this.binder = serviceBinder;

				this.ServiceConnected(this, new ServiceConnectedEventArgs() { Binder = serviceBinder });
			}
		}

		public void OnServiceDisconnected(ComponentName name)
		{
		}
	}

	public class ServiceConnectedEventArgs : EventArgs
	{
		public LocationServiceBinder Binder { get; set; }
	}
}
