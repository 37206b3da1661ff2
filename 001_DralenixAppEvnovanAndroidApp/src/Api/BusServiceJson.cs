namespace Dralenix.App.Evnovan.AndroidApp.Api.Response
{
	/// <summary>
	/// The built-in route list as BusFileService stores it (BusService.txt).
	/// </summary>
	public class BusServiceJson
	{
		public class BusServiceObject
		{
			public string ServiceName { get; set; }
			public string NationalOperatorCode { get; set; }
			public string OperatorShortName { get; set; }
			public string Origin { get; set; }
			public string Destination { get; set; }
		}
	}
}
