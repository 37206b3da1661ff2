/*
 * Builds the rewards page and, when its button is clicked, shows an alert saying rewards are
 * coming soon.
 */
using System;
using Dralenix.PassengerApp.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Account
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RewardsPage : ContentPage
	{
		public RewardsPage()
		{
			// Loads the page's XAML layout, which must happen before any of its controls are used.
			InitializeComponent();
		}
		public async void OnButtonClicked(object sender, EventArgs e)
        {
            bool c = await DisplayAlert("Rewards App!", "This feature is coming soon!", "Go Back", "Go Back");
        }
	}
}
