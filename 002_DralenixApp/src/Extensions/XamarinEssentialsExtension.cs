namespace Dralenix.App.Extensions
{
	public static class XamarinEssentialsExtension
	{
		/// <summary>
		/// Represents Location as LatLng </summary>
		public static string ToLatLng(this Xamarin.Essentials.Location l)
        {
            // A missing location gives null rather than an empty string.
            if (l == null)
                return null;

            // Numbers use the invariant culture, so the only comma is the one between
            // latitude and longitude.
            return System.FormattableString.Invariant($"{l.Latitude},{l.Longitude}");
        }
	}
}
