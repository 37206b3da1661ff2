namespace Dralenix.App.Services.NextStopApi
{
    /// <summary>
    /// Holds the base URL, identifier and analytics of the cart endpoints.
    /// </summary>
    public class CartService
    {
        readonly string baseUrl;
        readonly string appIdentifier;
        public Analytics BHAnalytics;

        public CartService(string baseUrl, string appIdentifier, Analytics bhAnalytics = null)
        {
            this.baseUrl = baseUrl;
            this.appIdentifier = appIdentifier;
            this.BHAnalytics = bhAnalytics;
        }
    }
}
