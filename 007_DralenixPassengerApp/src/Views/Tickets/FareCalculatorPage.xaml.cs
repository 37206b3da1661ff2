/*
 * Runs a fare lookup screen with a service picker, origin and destination pickers and a price
 * list, all kept in the FareCalculatorViewModel that serves as binding context. Each time the page
 * appears it loads the services, selects the one given to the constructor and then loads that
 * service's fare locations. Changing the service clears both ends and the prices and reloads the
 * locations. Once both ends are chosen, each picker change requests prices for the selected
 * service and pair.
 */
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.ViewModels.Tickets;
using Dralenix.App.ViewModels.Travel;
using Dralenix.PassengerApp.Helpers;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Tickets
{
	[XamlCompilation(XamlCompilationOptions.Compile)]

	public partial class FareCalculatorPage : ContentPage
	{
		private FareCalculatorViewModel ViewModel => (FareCalculatorViewModel)BindingContext;

		public FareCalculatorPage()
		{
			InitializeComponent();
		}

		public FareCalculatorPage(BusServiceItemViewModel service)
		{
			// The view model is set before InitializeComponent, so the XAML bindings resolve
			// against it and the page starts in the loading state.
			BindingContext = new FareCalculatorViewModel() { Service = service, IsLoading = true };
			InitializeComponent();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Not awaited, because GetServices is async void, so OnAppearing returns before the
			// services arrive.
			GetServices();

			// Set mobile tickets visibility
			ViewMobileTickets.Show = App.Current.CompanyConfiguration.AppConfiguration.DralenixPassenger.Menu.Pages.Any(page => page == Dralenix.Companies.AppPage.BuyTickets);
		}

		private async void GetServices()
		{
			try
			{
				ViewModel.IsLoading = true;

				var result = await App.Current.DataManagementService.GetServices();

				if(result.Success)
				{
					ViewModel.Services = result.Result;
					// FindIndex gives -1 when the passed service is not in the list, which leaves
					// the picker without a selection.
					SelectedService.SelectedIndex = ViewModel.Services.FindIndex(x => x.Id == ViewModel.Service.Id);

					GetServiceLocations();
				}
			}
			catch (Exception)
			{ }
			finally
			{
				ViewModel.IsLoading = false;
			}
		}

		private async void GetServiceLocations()
		{
			try
			{
				ViewModel.IsLoading = true;

				// With no selected service the cast yields null and reading Id throws, which the
				// empty catch absorbs, so Locations stays unchanged.
				var fareLocationsResult = await App.Current.ApiService.GetFareLocations(((BusService)SelectedService.SelectedItem).Id.ToString());

				// A null or empty result keeps the locations already shown.
				if (fareLocationsResult != null && fareLocationsResult.Any())
				{
					ViewModel.Locations = fareLocationsResult;
				}
			}
			catch (Exception)
			{ }
			finally
			{
				ViewModel.IsLoading = false;
			}
		}

		private void SwitchOriginAndDestination(object sender, EventArgs e)
		{
			var origin = ViewModel.Origin;
			ViewModel.Origin = ViewModel.Destination;
			ViewModel.Destination = origin;
			// The pickers are set by hand because their selection is not bound to the view model.
			// Both ends are swapped first, so each SelectedIndexChanged fetches the swapped fares.
			Origin.SelectedItem = ViewModel.Origin;
			Destination.SelectedItem = origin;
		}

		private void Picker_SelectedIndexChanged(object sender, EventArgs e)
		{
			var picker = (Picker)sender;

			if (picker == Origin)
			{
				ViewModel.Origin = (FareLocation)picker.SelectedItem;
			}
			else
			{
				ViewModel.Destination = (FareLocation)picker.SelectedItem;
			}

			// After a service change both ends are null, so no request is made until the user
			// picks both again.
			if (ViewModel.Origin != null && ViewModel.Destination != null)
			{
				GetFares();
			}
		}

		private async void GetFares()
		{
			try
			{
				ViewModel.IsLoading = true;

				var fareCalculatorResult = await App.Current.ApiService.GetFarePrices(((BusService)SelectedService.SelectedItem).Id.ToString(), ViewModel.Origin.Id.ToString(), ViewModel.Destination.Id.ToString());

				if (fareCalculatorResult != null)
				{
					ViewModel.Prices = fareCalculatorResult.Prices;
				}
				else
				{
					// A null response gives an empty list, while an exception sets Prices to null.
					ViewModel.Prices = new System.Collections.ObjectModel.ObservableCollection<FarePrice>();
				}
			}
			catch (Exception)
			{
				ViewModel.Prices = null;
			}
			finally
			{
				ViewModel.IsLoading = false;
			}
		}

		private void Picker_SelectedIndexChanged_Service(object sender, EventArgs e)
		{
			// Clearing the ends keeps a location from the previous service out of the next fare
			// request.
			ViewModel.Origin = null;
			ViewModel.Destination = null;
			ViewModel.Prices = null;

			GetServiceLocations();
		}

		#region Commands
		/// <summary>
		/// Each read of this property builds a new Command.
		/// </summary>
		public ICommand GoToMobileTicketsCommand => new Command(async () => await GoToMobileTicketsCommandAsync());
		public async Task GoToMobileTicketsCommandAsync()
		{
			NavigationHelper.ShowMainPage(false);
			await App.Current.MainPage.Navigation.PushAsync(new TicketsPage());
		}

		#endregion
	}
}
