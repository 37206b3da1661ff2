using System;
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.ApiV2.Response
{
    /// <summary>
    /// Rewards on offer, or the user's own claimed rewards; only the latter carry a Promocode and
    /// a Status.
    /// </summary>
    public class RewardsResponseModel
    {
        public List<RewardItem> Objects { get; set; }
    }

    public class RewardItem
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string Terms { get; set; }
        public int Points { get; set; }
        public string Promocode { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public MyRewardStatus Status { get; set; }
    }
}
