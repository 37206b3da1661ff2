using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Dralenix.App.Services.Models.ApiV2.Response;
using Xamarin.Forms;

namespace Dralenix.App.ViewModels.Account
{
    public enum RewardType
    {
        Reward,
        MyReward
    }

    /// <summary>
    /// A reward as the list shows it: on offer, or one of the user's own with its status.
    /// </summary>
    public class RewardViewModel : ExtendedBindableObject
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string Terms { get; set; }
        public int Points { get; set; }
        public RewardPromocode Promocode { get; set; }
        public MyRewardStatus Status { get; set; }

        private int pointsBalance;
        /// <summary>
        /// The user's points, against which CanClaim and RewardPointsNeeded are worked out.
        /// </summary>
        public int PointsBalance
        {
            get => pointsBalance;
            set
            {
                pointsBalance = value;
                RaisePropertyChanged(() => PointsBalance);
                RaisePropertyChanged(() => CanClaim);
                RaisePropertyChanged(() => RewardPointsNeeded);
            }
        }

        public bool CanClaim => PointsBalance >= Points;

        public int RewardPointsNeeded => Math.Max(0, Points - PointsBalance);

        /// <summary>
        /// An own reward's code can be used while it is unused and has a code.
        /// </summary>
        public bool CanUseCode => Status == MyRewardStatus.Unused && !string.IsNullOrEmpty(Promocode?.Code);
    }

    /// <summary>
    /// An own reward's code and the dates it can be used between.
    /// </summary>
    public class RewardPromocode
    {
        public string Code { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? ExpiryDate { get; set; }
    }

    public class RewardItemModel
    {
        public RewardType Type { get; set; }
        public MyRewardStatus Status { get; set; }
        public RewardViewModel Reward { get; set; }

        /// <summary>
        /// Only the user's own rewards carry a promo code; an item without one is on offer.
        /// </summary>
        public static RewardItemModel Convert(RewardItem x)
        {
            return new RewardItemModel
            {
                Type = string.IsNullOrEmpty(x.Promocode) ? RewardType.Reward : RewardType.MyReward,
                Status = x.Status,
                Reward = new RewardViewModel
                {
                    Id = x.Id,
                    Title = x.Title,
                    Content = x.Content,
                    Terms = x.Terms,
                    Points = x.Points,
                    Promocode = new RewardPromocode { Code = x.Promocode, StartDate = x.StartDate, ExpiryDate = x.ExpiryDate },
                    Status = x.Status
                }
            };
        }
    }

    /// <summary>
    /// The rewards screen: the points balance, the rewards on offer and the user's own, one tab
    /// each. Claims and refreshes are told to the page through MessagingCenter
    /// ("RewardsViewModel": Claim, DataRefresh).
    /// </summary>
    public class RewardsViewModel : BaseViewModelExtendable
    {
        private bool isMyRewards;
        public bool IsMyRewards
        {
            get => isMyRewards;
            set
            {
                isMyRewards = value;
                RaisePropertyChanged(() => IsMyRewards);
                RaisePropertyChanged(() => Rewards);
            }
        }

        private int pointsBalance;
        public int PointsBalance
        {
            get => pointsBalance;
            set
            {
                pointsBalance = value;
                RaisePropertyChanged(() => PointsBalance);
                UpdateBalances();
            }
        }

        private ObservableCollection<RewardItemModel> items;
        public ObservableCollection<RewardItemModel> Items
        {
            get => items;
            set
            {
                items = value;
                RaisePropertyChanged(() => Items);
                RaisePropertyChanged(() => RewardsCount);
                UpdateBalances();
            }
        }

        private ObservableCollection<RewardItemModel> myItems;
        public ObservableCollection<RewardItemModel> MyItems
        {
            get => myItems;
            set
            {
                myItems = value;
                RaisePropertyChanged(() => MyItems);
                RaisePropertyChanged(() => MyRewardsCount);
            }
        }

        /// <summary>
        /// The list of the chosen tab.
        /// </summary>
        public ObservableCollection<RewardItemModel> Rewards => IsMyRewards ? MyItems : Items;

        public int RewardsCount => Items?.Count ?? 0;

        public int MyRewardsCount => MyItems?.Count ?? 0;

        public ICommand SetTab_Command => new Command<bool>(myRewards => IsMyRewards = myRewards);

        public ICommand GetData_Command => new Command(() =>
            MessagingCenter.Send(nameof(RewardsViewModel), "DataRefresh"));

        public ICommand ClaimReward_Command => new Command<RewardViewModel>(reward =>
            MessagingCenter.Send(nameof(RewardsViewModel), "Claim", reward));

        private void UpdateBalances()
        {
            foreach (var item in Items ?? Enumerable.Empty<RewardItemModel>())
                item.Reward.PointsBalance = PointsBalance;
        }
    }
}
