using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;

namespace Dralenix.App.Evnovan.AndroidApp
{
	/// <summary>
	/// App-wide singleton that starts the location service and hands it to the screens once it is bound.
	/// </summary>
	public class App
	{
		public event EventHandler<ServiceConnectedEventArgs> LocationServiceConnected = delegate { };

		protected readonly string logTag = "App";

		protected static LocationServiceConnection locationServiceConnection;

		private static App current;

		public static App Current
		{
			get { return current; }
		}

		/// <summary>
		/// Null until the service is bound; screens wait for LocationServiceConnected.
		/// </summary>
		public LocationService LocationService
		{
			get { return locationServiceConnection.Binder?.Service; }
		}

		static App()
		{
			current = new App();
		}

		protected App()
		{
			locationServiceConnection = new LocationServiceConnection();

			locationServiceConnection.ServiceConnected += (object sender, ServiceConnectedEventArgs e) =>
			{
				Log.Debug(logTag, "Service Connected");
				e.Binder.Service.StartLocationUpdates();
				this.LocationServiceConnected(this, e);
			};

			StartLocationService();
		}

		public static void StartLocationService()
		{
			new Task(() =>
			{
				Android.App.Application.Context.StartService(new Intent(Android.App.Application.Context, typeof(LocationService)));

				Intent locationServiceIntent = new Intent(Android.App.Application.Context, typeof(LocationService));
				Android.App.Application.Context.BindService(locationServiceIntent, locationServiceConnection, Bind.AutoCreate);
			}).Start();
		}
	}
}
