/*
 * Groups two sequences of social post view models, Posts and FriendsPosts, into one response.
 */
using System.Collections.Generic;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.Services.Models.Api.Response
{
	public class StatusViewModel
	{
		public IEnumerable<SocialPostViewModel> Posts { get; set; }
		public IEnumerable<SocialPostViewModel> FriendsPosts { get; set; }
	}
}
