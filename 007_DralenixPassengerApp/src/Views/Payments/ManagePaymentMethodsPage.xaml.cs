/*
 * Shows a web page for managing the signed-in user's payment methods. When the page appears, it
 * asks the API for a management URL using the stored credentials. It adds success and cancel
 * return addresses to that URL and puts it on the view model. The web view's navigation handlers
 * watch for those addresses to close the page, and they clear the loading flag.
 */
using Dralenix.App.Services.Models.Api;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.ViewModels.Payment;
using Dralenix.PassengerApp.Views.Templates;
using Plugin.Connectivity;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Payments
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ManagePaymentMethodsPage : ContentPage
	{
		APIUser user;

		private PaymentsViewModel ViewModel => (PaymentsViewModel)BindingContext;

		public PaymentOptionModel PaymentOptions { get; private set; }

		public ManagePaymentMethodsPage()
		{
			// ViewModel casts BindingContext, so this must be assigned before IsLoading is set.
			BindingContext = new PaymentsViewModel();
			ViewModel.IsLoading = true;
			InitializeComponent();

		}

		async void WebView_Navigating(System.Object sender, Xamarin.Forms.WebNavigatingEventArgs e)
		{
			// These prefixes match the return addresses appended in GetManageToken, and either one
			// pops the page.
			if (e.Url.StartsWith("https://success.payments.example"))
			{
				await Navigation.PopAsync();
			}

			if (e.Url.StartsWith("https://cancel.payments.example"))
			{
				await Navigation.PopAsync();
			}
		}

		protected override void OnAppearing()
		{
			// Runs only if GetManageToken throws, then marshals to the main thread to update the
			// UI.
			GetManageToken().ContinueWith(t =>
			{
				var error = t.Exception;
				Device.BeginInvokeOnMainThread(async () =>
				{
					ViewModel.IsLoading = false;
					await App.Current.DisplayErrorMessage("Cannot Manage Payment Methods", "You cannot manage payment methods at this time. Please try again", "OK");
				});
			}, TaskContinuationOptions.OnlyOnFaulted);
			base.OnAppearing();
		}

		async Task GetManageToken()
		{
			user = App.Current.SettingsService.User;

			var response = await App.Current.ApiService.ManagePaymentMethods(user.UserName, user.Password);

			if (response != null && response.Success)
			{
				ViewModel.URL = response.Result.PaymentOptions.PaymentUrl + "?success_url=https://success.payments.example&cancel_url=https://cancel.payments.example";
			}
			else
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					// Shows the server's first message when one exists, otherwise a generic text.
					var message = response?.Messages != null && response.Messages.Any() ? response.Messages.First() : "You cannot manage payment methods at this time. Please try again";

					await App.Current.DisplayErrorMessage("Cannot Manage Payment Methods", message, "OK");
				});
			}

			ViewModel.IsLoading = false;
		}

		async void WebView_Navigated(System.Object sender, Xamarin.Forms.WebNavigatedEventArgs e)
		{
			// Fires for every completed page load.
			ViewModel.IsLoading = false;
		}
	}
}
