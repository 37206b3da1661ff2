using System;

namespace Dralenix.App.Services.Models.Api.Response
{
    /// <summary>
    /// A tweet as the social feed gives it; CreatedAt and Creator may be missing.
    /// </summary>
    public class RiseTweet
    {
        public DateTime? CreatedAt { get; set; }
        public RiseTweetUser Creator { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }

    public class RiseTweetUser
    {
        public string Name { get; set; }
        public string ScreenName { get; set; }
        public string ProfileImageUrlHttps { get; set; }
    }
}
