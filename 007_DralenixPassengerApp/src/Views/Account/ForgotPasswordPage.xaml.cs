/*
 * Code-behind for a page that requests a password reminder for an email address. The constructor
 * binds a new view model before loading the XAML. The click handler validates the address and
 * checks connectivity, calls the authentication service on a background task, then shows a message
 * and returns to the root page on the main thread.
 */
using Dralenix.App.Behaviors;
using Dralenix.App.Services.Helpers;
using Dralenix.App.ViewModels;
using Dralenix.App.ViewModels.Account;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Account
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ForgotPasswordPage : ContentPage
	{
		ForgotPasswordViewModel ViewModel
		{
			// The cast runs on every access, so any other binding-context type throws here.
			get { return (ForgotPasswordViewModel)BindingContext; }
		}

		public ForgotPasswordPage()
		{
			var viewmodel = new ForgotPasswordViewModel();
			this.BindingContext = viewmodel;
			InitializeComponent();
		}

		async void Button_Clicked(object sender, EventArgs e)
		{
			// Nothing happens, and no message is shown, when the address is empty, invalid or the
			// device is offline.
			if (!string.IsNullOrEmpty(ViewModel.Username) && StringHelper.IsEmailValid(ViewModel.Username))
			{
				if (await App.IsOnline())
				{
					((BaseViewModelExtendable)this.BindingContext).IsBusy = true;
					try
					{
						await Task.Run(async () =>
						{
							// Both branches show the same message and pop to root, so the result
							// does not change what the user sees.
							if (App.Current.AuthenticationService.ForgotPassword(ViewModel.Username).Success)
							{
								// UI work is sent to the main thread because this code runs inside
								// Task.Run.
								Device.BeginInvokeOnMainThread(async () =>
								{
									await App.Current.DisplayErrorMessage("Password reminder has been sent", "An email reminder has been sent to your registered email address " + ViewModel.Username, "ok");
									await Navigation.PopToRootAsync();
								});
							}
							else
							{
								Device.BeginInvokeOnMainThread(async () =>
								{
									await App.Current.DisplayErrorMessage("Password reminder has been sent", "An email reminder has been sent to your registered email address " + ViewModel.Username, "ok");
									await Navigation.PopToRootAsync();
								});
							}
						});
						((BaseViewModelExtendable)this.BindingContext).IsBusy = false;
					}
					catch (Exception)
					{
						((BaseViewModelExtendable)this.BindingContext).IsBusy = false;
					}
				}
			}
		}
	}
}
