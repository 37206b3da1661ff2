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

            // Numbers use the current culture, so a comma decimal separator would add extra
            // commas.
            return $"{l.Latitude},{l.Longitude}";
        }
	}
}
