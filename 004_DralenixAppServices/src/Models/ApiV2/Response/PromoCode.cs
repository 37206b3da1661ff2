namespace Dralenix.App.Services.Models.ApiV2.Response
{
    /// <summary>
    /// Whether the basket has a promo code applied, and the server's message about it.
    /// </summary>
    public class PromoCode
    {
        public bool Applied { get; set; }
        public string Message { get; set; }
    }
}
