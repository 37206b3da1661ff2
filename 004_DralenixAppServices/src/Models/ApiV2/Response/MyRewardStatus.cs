namespace Dralenix.App.Services.Models.ApiV2.Response
{
    /// <summary>
    /// Values are set explicitly, so reordering the members keeps their numbers unchanged.
    /// </summary>
    public enum MyRewardStatus
    {
        /// <summary>
        /// Reward is still unused
        /// </summary>
        Unused = 0,
        /// <summary>
        /// Reward has been claimed
        /// </summary>
        Claimed = 1,
        /// <summary>
        /// Reward has expired
        /// </summary>
        Expired = 2
    }
}
