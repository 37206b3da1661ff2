/*
 * Request bodies for registration, phone login with verification code, MSAL token login, username
 * and password login, and token refresh. Every ClientId property is written to JSON as "client_id"
 * through Newtonsoft's JsonProperty, and all other properties keep their C# names.
 * RegisterUserPassInputModel inherits Username, Password, Terms and ClientId, so registration also
 * sends client_id.
 */
using Newtonsoft.Json;

namespace Dralenix.App.Services.Models.ApiV2.Request
{
    public class RegisterUserPassInputModel : LoginUserPassInputModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool Terms { get; set; }
        public string ActionUrl { get; set; }
    }

    public class LoginPhoneInputModel
    {
        public string ISOAlpha2 { get; set; }
        public string Number { get; set; }
        public bool Terms { get; set; }
    }

    public class LoginPhoneAndCodeInputModel
    {
        public string Username { get; set; }
        public string VerificationCode { get; set; }

        /// <summary>
        /// Changing this attribute changes the JSON key sent, not just the C# name.
        /// </summary>
        [JsonProperty(PropertyName = "client_id")]
        public string ClientId { get; set; }
    }

    public class LoginMSALInputModel
    {
        [JsonProperty(PropertyName = "client_id")]
        public string ClientId { get; set; }
        /// <summary>
        /// Unlike ClientId, this has no attribute, so it serializes under its own name, "Token".
        /// </summary>
        public string Token { get; set; }
    }

    public class LoginUserPassInputModel
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public bool Terms { get; set; }
        
        /// <summary>
        /// Inherited by RegisterUserPassInputModel, so registration is renamed the same way.
        /// </summary>
        [JsonProperty(PropertyName = "client_id")]
        public string ClientId { get; set; }
    }

    public class RefreshInputModel
    {
        public string RefreshToken { get; set; }

        [JsonProperty(PropertyName = "client_id")]
        public string ClientId { get; set; }
    }
}
