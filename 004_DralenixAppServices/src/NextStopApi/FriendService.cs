namespace Dralenix.App.Services.NextStopApi
{
    /// <summary>
    /// Holds the base URL, identifier and analytics of the friend endpoints.
    /// </summary>
    public class FriendService
    {
        readonly string baseUrl;
        readonly string appIdentifier;
        public Analytics BHAnalytics;

        public FriendService(string baseUrl, string appIdentifier, Analytics bhAnalytics = null)
        {
            this.baseUrl = baseUrl;
            this.appIdentifier = appIdentifier;
            this.BHAnalytics = bhAnalytics;
        }
    }
}
