/*
 * Lists the operator's activity feed. OnCreate shows a progress dialog and the bottom bar, then
 * InitializeList fetches the feed off the UI thread when online. It passes each item to AddItem,
 * which picks a row layout by whichever part of the item is set. When the device is offline, or
 * the feed is empty or fails, a single message row is shown instead.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Dralenix.App.Services.Helpers;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.Evnovan.AndroidApp
{
    /// <summary>
    /// The operator's news feed: offers, facts, tweets and updates. An offer opens SpecialOfferActivity.
    /// </summary>
    [Activity(Label = "Evnovan Surrey", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class NewsFeedActivity : BaseActivity
    {
        private LinearLayout ll_main;
        private LinearLayout ll_newsFeed;
        private LinearLayout rl_1;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.NewsFeed);

            InitBack();
            loading = ProgressDialog.Show(this, "Please wait...", "Loading updates...", true);
            ll_main = FindViewById<LinearLayout>(Resource.Id.ll_main);
            ll_newsFeed = FindViewById<LinearLayout>(Resource.Id.ll_newsFeed);
            rl_1 = FindViewById<LinearLayout>(Resource.Id.rl_1);
            InitBottomBar(rl_1, (int)Pages.NewsFeed);

            InitializeList();
        }

        private async void InitializeList()
        {
            if (!IsOnline)
            {
                EmptyItem(ll_newsFeed, "You are not connected to the internet", false);
                Loaded();
                return;
            }

            // Guests see the feed too; the user only personalises it.
            var userId = AppService.user?.Id ?? "";
            // Task.Run keeps the blocking call off the UI thread; after the await the rows are
            // added back on the activity's thread.
            var result = await Task.Run(() => Service.NewsFeedService.CompanyNewsFeed(userId));

            // Rows are built only when the call succeeded and returned at least one item.
            if (result.Success && result.Result != null && result.Result.ActivityFeed.Count > 0)
            {
                foreach (var item in result.Result.ActivityFeed)
                {
                    AddItem(item);
                }
            }
            else
            {
                // A successful but empty feed, or a failure with no messages, shows the generic
                // text; only a failure that has messages shows them.
                EmptyItem(ll_newsFeed, result.Success || result.Messages == null ? "There are no updates" : StringHelper.ErrorMessage(result.Messages), false);
            }

            Loaded();
            ll_main.Visibility = ViewStates.Visible;
        }

        private void AddItem(TrendingFeedItem item)
        {
            LayoutInflater inflater = LayoutInflater.From(this);
            View row;
            string title = "", content = "", when = "";

            // The order of these checks sets precedence: an item with several parts is shown as an
            // offer first, then as a tweet, a fact and an RSS entry.
            if (item.SpecialOffer != null)
            {
                row = inflater.Inflate(Resource.Layout.OperatorNewsOfferItem, null, false);
                title = item.SpecialOffer.WidgetTitle;
                content = item.SpecialOffer.WidgetText;
                // The Id is copied into a local so that each row's click handler captures its own
                // offer.
                var offerId = item.SpecialOffer.Id;
                row.Clickable = true;
                row.Click += (sender, e) =>
                {
                    var intent = new Intent(this, typeof(SpecialOfferActivity));
                    intent.PutExtra("offerId", offerId);
                    StartActivity(intent);
                };
            }
            else if (item.Tweet != null)
            {
                row = inflater.Inflate(Resource.Layout.OperatorNewsTwitterItem, null, false);
                title = item.Tweet.Name;
                content = item.Tweet.TextWithoutHashTags;
                when = Services.Utils.DateTimeUtil.Moment(item.Tweet.CreatedAt);
            }
            else if (item.BusFact != null)
            {
                row = inflater.Inflate(Resource.Layout.OperatorNewsItem, null, false);
                title = item.BusFact.Title;
                content = item.BusFact.Fact;
            }
            else if (item.RssFeed != null)
            {
                row = inflater.Inflate(Resource.Layout.OperatorNewsItem, null, false);
                title = item.RssFeed.Title;
                // RSS descriptions are HTML; FromHtml turns them into plain text, and a null
                // description becomes empty.
                content = Html.FromHtml(item.RssFeed.Description ?? "").ToString();
                when = item.RssFeed.PublishedDateString;
            }
            else
            {
                // An item with none of the four parts adds no row.
                return;
            }

            // The null-conditional calls let a layout that lacks a title or content view be used
            // without failing.
            row.FindViewById<TextView>(Resource.Id.txt_title)?.SetText(title, TextView.BufferType.Normal);
            row.FindViewById<TextView>(Resource.Id.txt_content)?.SetText(content, TextView.BufferType.Normal);
            var txt_when = row.FindViewById<TextView>(Resource.Id.txt_when);
            if (txt_when != null)
            {
                txt_when.SetText(when, TextView.BufferType.Normal);
                // An empty time hides the label, so offers and facts, which set no time, leave no
                // gap.
                txt_when.Visibility = string.IsNullOrEmpty(when) ? ViewStates.Gone : ViewStates.Visible;
            }

            ll_newsFeed.AddView(row);
        }
    }
}
