/*
 * Mirrors a JSON OAuth-style token response: the token, its type, its lifetime in expires_in, a
 * refresh token and user fields. JsonProperty maps the keys that start with a dot or hold a colon,
 * since those cannot be C# names.
 */
using System;
using Newtonsoft.Json;

namespace Dralenix.App.Services.Models.ApiV2
{
    public class LoginModel
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
        public int expires_in { get; set; }
        public string refresh_token { get; set; }

        [JsonProperty(PropertyName = "as:client_id")]
        public string client_id { get; set; }

        public string userName { get; set; }

        public string name { get; set; }

        [JsonProperty(PropertyName = ".issued")]
        public DateTime issued { get; set; }

        [JsonProperty(PropertyName = ".expires")]
        public DateTime expires { get; set; }
    }
}
