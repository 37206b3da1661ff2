using Android.Locations;
using Dralenix.App.Evnovan.AndroidApp.Service;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.Evnovan.AndroidApp
{
	/// <summary>
	/// State the screens share: the last location the location service reported and the signed-in user.
	/// </summary>
	public static class AppService
	{
		public static Location _currentLocation;

		public static bool HasLocation
		{
			get { return _currentLocation != null; }
		}

		/// <summary>
		/// The user saved at login (user.txt), or null for a guest.
		/// </summary>
		public static APIUser user
		{
			get { return AuthenticationService.GetCurrentUser(); }
		}
	}

	/// <summary>
	/// The portal address and company key of this app, from Constants.
	/// </summary>
	public static class DralenixApp
	{
		public static string ApiHost = Constants.Urls.BaseUrl;
		public static string CompanyGuid = Constants.DraleNix.CompanyGuid;
	}

	/// <summary>
	/// Pods of the bottom bar (InitBottomBar); NONE highlights none.
	/// </summary>
	public enum Pages
	{
		NONE = 0,
		Home = 1,
		MyTickets = 2,
		NewsFeed = 3,
		Favourites = 4
	}
}
