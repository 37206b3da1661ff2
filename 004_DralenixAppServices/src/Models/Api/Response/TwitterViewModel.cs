/*
 * Wraps the feed's list of RiseTweet objects, and defines TweetModel, a flat tweet with a name,
 * username, image, link, text and a non-nullable time.
 */
using System;
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class TwitterViewModel
    {
        public List<RiseTweet> Objects { get; set; }
    }

    public class TweetModel
    {
        public string Name { get; set; }
        public string Username { get; set; }
        public string Image { get; set; }
        public string Url { get; set; }
        public DateTime CreatedAt { get; set; }
        public string TextWithoutHashTags { get; set; }
    }
}
