/*
 * Lists the companies from the app configuration and marks the one whose Id matches the current
 * company configuration as selected, once at construction and again on appearing when a reload
 * flag is set. On appearing it first pushes a one-time registration modal, then reloads if asked,
 * routes any failure to the app's web-exception handler, and clears the loading state.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Dralenix.App.ViewModels.Company;
using Dralenix.App.Services;
using Dralenix.Companies.Models;
using Dralenix.PassengerApp.ViewModels;
using Dralenix.App.Extensions;
using Dralenix.PassengerApp.Views.Account;

namespace Dralenix.PassengerApp.Views.Company
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CompanyPage : ContentPage
	{

		CompanysViewModel ViewModel => (CompanysViewModel)BindingContext;
		bool loadRegionsOnAppearing = false;
		bool Registered;
		public CompanyPage(bool registered=false)
		{
			Registered = registered;
			var items = CompanysViewModel.List(App.Current.AppConfiguration.Companys).ToList();
			var viewModel = new CompanysViewModel();

			// If several items match, the last one becomes Selected; if none match, Selected stays
			// unset.
			foreach (var c in items)
			{
				c.ItemSelected = App.Current.CompanyConfiguration?.Id == c.Id;
				if (c.ItemSelected)
				{
					viewModel.Selected = c;
				}
			}

			viewModel.Items = items.ToObservableCollection();
			BindingContext = viewModel;
			// The view model is assigned before InitializeComponent, so bindings start from the
			// filled list.
			InitializeComponent();
		}

		protected override async void OnAppearing()
		{
			if (Registered)
			{
				// Cleared before awaiting, so a later appearance, such as after the modal closes,
				// does not push it again.
				Registered = false;
				await Navigation.PushModalAsync(new RegisteredModal());
			}
			try
			{
				if (loadRegionsOnAppearing)
				{
					// Cleared first, so a failed reload is not retried on the next appearance.
					this.loadRegionsOnAppearing = false;
					var items = CompanysViewModel.List(App.Current.AppConfiguration.Companys).ToList();

					foreach (var c in items)
					{
						c.ItemSelected = App.Current.CompanyConfiguration?.Id == c.Id;
						if (c.ItemSelected)
						{
							ViewModel.Selected = c;
						}
					}

					((CompanysViewModel)BindingContext).Items = items.ToObservableCollection();
				}
			}
			catch (Exception)
			{
				await App.Current.HandleWebException("We cannot get your company List. Please try again later","Companies");
			}
			
			// Runs after both a successful reload and a handled failure.
			ViewModel.IsLoading = false;
		}
	}
}
