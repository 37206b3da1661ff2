/*
 * Builds a fallback rewards data template whose cells show only a localized unknown-reward-type
 * text, with no binding to the item.
 */
namespace Dralenix.PassengerApp.Views.Account {
    using System.Diagnostics.CodeAnalysis;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class RewardsPage : ContentPage {

        private static DataTemplate CreateUnknownRewardTemplate() {
            // The factory runs on each CreateContent call, so every cell gets its own TextCell
            // instance.
            return new DataTemplate(() => new TextCell {
                Text = Dralenix.App.Resources.AppResources.UnknownRewardType
            });
        }
    }
}
