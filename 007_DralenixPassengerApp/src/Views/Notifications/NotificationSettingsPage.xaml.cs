/*
 * Tabbed page for notification settings that creates its own view model and reloads subscriptions
 * each time it appears. While visible, it listens for menu page changes, which close the page, and
 * for view model errors, which are shown in the current tab's modal.
 */
using System;
using System.Linq;
using Dralenix.PassengerApp.ViewModels;
using Dralenix.App.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Notifications
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NotificationSettingsPage : Dralenix.App.Controls.CustomTabbedPage
	{
		private Dralenix.PassengerApp.ViewModels.NotificationSettingsViewModel ViewModel => (Dralenix.PassengerApp.ViewModels.NotificationSettingsViewModel)BindingContext;

		public NotificationSettingsPage ()
		{
			BindingContext = new Dralenix.PassengerApp.ViewModels.NotificationSettingsViewModel();
			InitializeComponent ();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Toolbar items are kept only when some page is on the modal stack.
			if (Navigation.ModalStack.Count() == 0)
			{
				ToolbarItems.Clear();
			}

			MessagingCenter.Subscribe<string>("MenuComponent", "PageChanged", (args) =>
			{
				Close_Clicked(null, null);
			});

			MessagingCenter.Subscribe<string,string>("NotificationSettingsViewModel", "Error", (sender, args) =>
			{
				// Finds the ModalComponent named after the inner page's position, so index 2 gives
				// "Modal2", and shows the error text with an OK button.
				var name = $"Modal{(CurrentPage as MultiPage<Page>).Children.IndexOf((CurrentPage as MultiPage<Page>).CurrentPage)}";
				((CurrentPage as MultiPage<Page>).CurrentPage.FindByName(name) as Dralenix.PassengerApp.Views.Components.ModalComponent).MessageWithClose("", args, "OK", null, null);
			});

			Start();
		}

		private void Start()
		{
			// Both subscription loads start on the main thread with different flags, and the
			// refreshing indicator is cleared right after.
			Device.BeginInvokeOnMainThread(() =>
			{
				ViewModel.GetSubsAsync(false);
				ViewModel.GetMySubsAsync(true);
				ViewModel.IsRefreshing = false;
			});
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			// Removes the subscriptions made in OnAppearing, so each appearance has a single set
			// of handlers.
			MessagingCenter.Unsubscribe<string>("MenuComponent", "PageChanged");
			MessagingCenter.Unsubscribe<string,string>("NotificationSettingsViewModel", "Error");
		}

		private async void Close_Clicked(object sender, EventArgs e)
		{
			// Pops only when a modal page is open; otherwise nothing happens.
			if (Navigation.ModalStack.Count > 0)
			{
				await Navigation.PopModalAsync();
			}
		}
	}
}
