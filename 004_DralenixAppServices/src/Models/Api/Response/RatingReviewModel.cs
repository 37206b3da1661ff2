/*
 * One rating and review with the reviewer's id, image and name. Four nullable ids (advert, special
 * offer, place, plan) name the reviewed item, and the class enforces no rule on how many are set.
 */
using System;
using Newtonsoft.Json;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class RatingReviewModel
    {
        public string UserId { get; set; }
        public string UserImage { get; set; }
        public string UserName { get; set; }
        public int? AdvertId { get; set; }
        public int? SpecialOfferId { get; set; }
        public int? PlaceId { get; set; }
        public int? PlanId { get; set; }
        public int Rating { get; set; }
        public string Review { get; set; }
        public DateTime DbCreated { get; set; }
    }
}
