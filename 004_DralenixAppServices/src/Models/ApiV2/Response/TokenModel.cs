/*
 * Token shapes: a token with an optional expiry, and an update body carrying the new and old token
 * plus AppId. BHTokenUpdateInputModel adds a UserId and an AppType.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public class TokenModel
    {
        public string Token { get; set; }
        public System.DateTime? ExpiryDate { get; set; }
    }
    public class TokenUpdateInputModel
    {
        public string NewToken { get; set; }
        public string OldToken { get; set; }
        public string AppId { get; set; }
    }

    public class BHTokenUpdateInputModel : TokenUpdateInputModel
    {
        public string UserId { get; set; }
        public AppType Type { get; set; }
    }
}
