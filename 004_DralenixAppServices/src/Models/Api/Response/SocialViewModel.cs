/*
 * Describes a social post and its comments. Each post holds its author, text, optional image and
 * date. Each comment holds its author, parent post id, visibility and moderation state, and fields
 * marking whether it belongs to the viewing user.
 */
using System;
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class SocialPostViewModel
    {
        public string UserId { get; set; }
        public string Name { get; set; }
        public string Image { get;  set; }
        public int PostId { get; set; }
        public string Post { get;  set; }
        public string PostImage { get; set; }
        public DateTime PostDate { get;  set; }
        /// <summary>
        /// Not initialised, so a post built without comments has null here, not an empty list.
        /// </summary>
        public List<SocialCommentViewModel> Comments { get;  set; }
    }

    public class SocialCommentViewModel
    {
        public string UserId { get; set; }
        public bool IsCurrentUser { get; set; }
        public string Name { get;  set; }
        public string Image { get;  set; }
        public DateTime DatePosted { get;  set; }
        public int CommentId { get; set; }
        public string Comment { get; set; }
        public int ParentPostId { get; set; }
        public bool Visible { get; set; }
        /// <summary>
        /// Nullable, so a comment can be moderated, not moderated, or not yet checked.
        /// </summary>
        public bool? Moderated { get;  set; }
        public string ModeratedReason { get; set; }
        public string CurrentUserId { get; set; }
    }
}
