/*
 * Shows a feed of up to ten tweets and opens a tweet's link when its row is tapped. The
 * constructor binds a placeholder view model whose IsLoading flag tells OnAppearing that the feed
 * still has to be fetched. A successful fetch replaces the binding context with the loaded feed,
 * and a failure shows an error and clears the flag.
 */
using Dralenix.App.Core.ViewModels;
using Dralenix.App.ViewModels;
using Lottie.Forms;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Analytics;
using Plugin.Vibrate;
using Dralenix.App.Services.Models.Api.Response.NextStop;

namespace Dralenix.PassengerApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SocialUpdatesPage : ContentPage
    {
		public SocialUpdatesPage()
		{
			BindingContext = new BaseViewModelExtendable { IsLoading = true };
			InitializeComponent();
		}

		protected override async void OnAppearing()
		{
			Menu.HighlightMenu("info");
			var currentUser = App.Current.SettingsService.User;

			// After a failed fetch the flag is false, so later appearances make no new request.
			if (((BaseViewModelExtendable)this.BindingContext).IsLoading)
			{
				try
				{
					var region = App.Current.SettingsService.Region;
					if (region != null && !string.IsNullOrEmpty(region.TwitterHandle))
					{
						// With a regional handle, only that account's tweets are fetched;
						// otherwise the call passes null.
						var tweets = await App.Current.NextStopApiService.GetTweetsByHandle(region.TwitterHandle, 10);
						this.BindingContext = new SocialUpdatesViewModel(tweets.Objects.ToList());
					}
					else
					{
						var tweets = await App.Current.NextStopApiService.GetTweets(null, 10);
						this.BindingContext = new SocialUpdatesViewModel(tweets.Objects.ToList());
					}
				}
				catch
				{
					await App.Current.DisplayErrorMessage("Cannot get twitter feed", "There has been an error getting the twitter feed. Please try again later", "OK");
					((BaseViewModelExtendable)this.BindingContext).IsLoading = false;
				}
			}
            base.OnAppearing();
		}

		async void Item_Selected(object sender, SelectedItemChangedEventArgs e)
		{
			var selectedItem = (ListItemModel)e.SelectedItem;
			if (selectedItem == null)
			{
				return;
			}
			((ListView)sender).SelectedItem = null;
			Device.OpenUri(new Uri(selectedItem.Url));
		}
    }
}
