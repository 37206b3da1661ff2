/*
 * Carries a user's activity feed as a list of items, each describing one activity with its author,
 * dates, rating, images and likes. Each item also holds its own comment list. The comment count is
 * computed from that list rather than stored, so it cannot drift out of step with the comments
 * actually attached.
 */
using System;
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class ActivityFeedViewModel
    {
        public List<ActivityFeedItem> ActivityFeed { get; set; }
    }

    public class ActivityFeedItem
    {
        /// <summary>
        /// The list is created here so a freshly built item reports zero comments instead of
        /// needing a null check.
        /// </summary>
        public ActivityFeedItem()
        {
            CommentList = new List<SocialCommentViewModel>();
        }

        public int Id { get;  set; }
        public string UserId { get;  set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string LastName { get;  set; }
        public string Image { get;  set; }
        public string ActivityType { get;  set; }
        public string Activity { get;  set; }
        public string Activity2 { get; set; }
        public DateTime ActivityDate { get;  set; }
        public int Rating { get;  set; }
        public string PostImage { get;  set; }
        public string CompanyActivityName { get; set; }
        public int Likes { get; set; }

        public int Comments
        {
            get
            {
                // CommentList has a public setter and can be replaced with null after
                // construction, so the count falls back to 0 rather than throwing.
                if (CommentList == null)
                {
                    return 0;
                }

                return CommentList.Count;
            }
        }
        public List<SocialCommentViewModel> CommentList { get; set; }
    }
}
