/*
 * Picks a list-item template for a reward. Offered rewards get one template. The user's own
 * rewards get one template per status: unused, claimed or expired. Anything else gets
 * UnknownTemplate.
 */
using Xamarin.Forms;
namespace Dralenix.PassengerApp.TemplateSelectors
{
    class RewardTemplateSelector : DataTemplateSelector
    {
        public DataTemplate UnknownTemplate { get; set; }
        public DataTemplate RewardTemplate { get; set; }
        public DataTemplate MyRewardUnusedTemplate { get; set; }
        public DataTemplate MyRewardClaimedTemplate { get; set; }
        public DataTemplate MyRewardExpiredTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // A direct cast, so an item of any other type throws instead of getting
            // UnknownTemplate.
            var reward = (Dralenix.App.ViewModels.Account.RewardItemModel)item;
            if ((reward).Type == Dralenix.App.ViewModels.Account.RewardType.Reward)
            {
                return RewardTemplate;
            }
            else if ((reward).Type == Dralenix.App.ViewModels.Account.RewardType.MyReward)
            {
                if ((reward).Status == Dralenix.App.Services.Models.ApiV2.Response.MyRewardStatus.Unused)
                {
                    return MyRewardUnusedTemplate;
                }
                else if ((reward).Status == Dralenix.App.Services.Models.ApiV2.Response.MyRewardStatus.Claimed)
                {
                    return MyRewardClaimedTemplate;
                }
                else if ((reward).Status == Dralenix.App.Services.Models.ApiV2.Response.MyRewardStatus.Expired)
                {
                    return MyRewardExpiredTemplate;
                }
            }
            else
            {
                return UnknownTemplate;
            }

            // Reached when a MyReward has a status other than the three handled above.
            return UnknownTemplate;
        }
    }
}
