/*
 * Turns feed data into a flat list of display rows. SocialUpdatesViewModel maps each incoming
 * element through a ListItemModel constructor into an ObservableCollection. ListItemModel accepts
 * either a TrendingFeedItem, which may hold a tweet, an RSS entry, both or neither, or a
 * RiseTweet, and fills the same text fields from whichever source is present.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dralenix.App.Services.Helpers;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.Services.Utils;
using Dralenix.App.ViewModels;

namespace Dralenix.App.Core.ViewModels
{
    public class SocialUpdatesViewModel : BaseViewModelExtendable
    {
        public SocialUpdatesViewModel(IEnumerable<TrendingFeedItem> enumerable)
        {
            // The sequence is mapped and materialized with ToList before the collection is built,
            // and a null argument throws from Select. Items raises no change when reassigned, so
            // only edits to the existing collection reach bindings.
            Items = new ObservableCollection<ListItemModel>(enumerable.Select(x => new ListItemModel(x)).ToList());
        }

        public SocialUpdatesViewModel(List<RiseTweet> enumerable)
        {
            Items = new ObservableCollection<ListItemModel>(enumerable.Select(x => new ListItemModel(x)).ToList());
        }

        public ObservableCollection<ListItemModel> Items { get; set; }
    }

    public class ListItemModel
    {
        public ListItemModel(TrendingFeedItem x)
        {
            if (x.Tweet != null)
            {
                var tweet = x.Tweet;
                Title = tweet.Name;
                SubTitle = "Shared an update";
                Content = tweet.TextWithoutHashTags;
                SubSubTitle = DateTimeUtil.Moment(tweet.CreatedAt);
                Image = tweet.Image;
                Url = tweet.Url;
                Username = tweet.Username;
                Name = tweet.Name;
            }

            // This is not an else branch. When both Tweet and RssFeed are set, the RSS values
            // overwrite the tweet's title, date, image, url and content, while Username and Name
            // keep the tweet's values.
            if (x.RssFeed != null)
            {
                Title = x.RssFeed.Title;
                SubTitle = "Shared an update";
                SubSubTitle = DateTimeUtil.Moment(x.RssFeed.PublishedDate);
                Image = "news_feed_tweet";
                Url = x.RssFeed.Link;
                Content = StringHelper.TrimWithEllipse(x.RssFeed.Description, 60);
            }

            // With neither source present, only Title is filled, from the item's Type, and every
            // other field stays null.
            if (x.RssFeed == null && x.Tweet == null)
            {
                Title = x.Type;
            }
        }

        public ListItemModel(RiseTweet tweet)
        {
            Title = tweet.Creator?.Name;
            SubTitle = "Shared an update";
            Content = tweet.Text;
            // A missing CreatedAt yields an empty string instead of passing a default date to
            // Moment.
            SubSubTitle = tweet.CreatedAt.HasValue ? DateTimeUtil.Moment(tweet.CreatedAt.GetValueOrDefault()) : "";
            Image = tweet.Creator?.ProfileImageUrlHttps;
            Url = tweet.Url;
            Username = tweet?.Creator?.ScreenName;
            Name = tweet.Creator?.Name;
        }

        public int Id { get; set; }

        public string Image { get; set; }

        public string Title { get; set; }

        public string SubTitle { get; set; }

        public string SubSubTitle { get; set; }

        public string Content { get; set; }

        public string Url { get; set; }

        public string Username { get; set; }

        public string Name { get; set; }
    }
}
