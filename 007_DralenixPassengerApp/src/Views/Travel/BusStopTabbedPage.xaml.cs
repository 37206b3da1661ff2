/*
 * Shows a bus service's route as two tabs, outbound then inbound, each a BusStopsPage built from
 * the view model's direction data. The tracked tab index decides which tab gets position
 * refreshes, both from OnAppearing and from "NextStop_Changed" messages, and which tab has its
 * next-stop state reset. The saved flag comes from stored favourites for the current region.
 */
using System;
using System.Linq;
using Dralenix.App.Controls;
using Dralenix.App.Services.Models.Api.Response.NextStop;
using Dralenix.App.Utils;
using Dralenix.App.ViewModels.Travel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Travel;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class BusStopTabbedPage : CustomTabbedPage
{
	private BusStopsPage outboundPage;
	private BusStopsPage inboundPage;
	/// <summary>
	/// Index of the visible tab. It starts at 0, the outbound tab, until CurrentPageChanged updates
	/// it.
	/// </summary>
	private int pageIndex;

	private BusStopTabbedViewModel ViewModel => (BusStopTabbedViewModel) BindingContext;

	public BusStopTabbedPage()
	{
		InitializeComponent();
		
		outboundPage = new BusStopsPage();
		Children.Add(outboundPage);
		
        inboundPage = new BusStopsPage();
		Children.Add(inboundPage);
	}

	protected override async void OnAppearing()
	{
		await ((BusStopsPage) Children[this.pageIndex]).UpdateLatestPosition();
		
		// Unsubscribing first stops repeated appearances from stacking duplicate handlers for the
		// same message.
		MessagingCenter.Unsubscribe<App, Dralenix.App.Models.NextStopResult>(this, "NextStop_Changed");
		MessagingCenter.Subscribe<App, Dralenix.App.Models.NextStopResult>(this, "NextStop_Changed", async (sender, e) =>
		{
			var page = (BusStopsPage) Children[this.pageIndex];
			// Stores the latest stop on the app before the visible tab refreshes its position.
			App.Current.RecentStop = e;
			await page.UpdateLatestPosition();
		});

		base.OnAppearing();
	}

	public BusStopTabbedPage(BusStopTabbedViewModel selectedItem)
	{
		this.BindingContext = selectedItem;
		InitializeComponent();
		
		Title = selectedItem.Service.Service;

		// Waypoints with a zero latitude or longitude are dropped. If WayPoints is null, null is
		// passed instead of a list.
		outboundPage = new BusStopsPage(
			this.ViewModel.Service, this.ViewModel.Outbound.Direction, this.ViewModel.Outbound.RoutePlanModel.ToList(), this.ViewModel.Outbound.WayPoints?.Select(s => new WaypointItemModel(s.Latitude, s.Longitude)).Where(z => z.Latitude != 0 && z.Longitude != 0).ToList(), selectedItem.CanBookService);
		Children.Add(outboundPage);
		Children[0].Title = "Outbound";

        inboundPage = new BusStopsPage(
	        this.ViewModel.Service, this.ViewModel.Inbound.Direction, this.ViewModel.Inbound.RoutePlanModel.ToList(), this.ViewModel.Inbound.WayPoints?.Select(s => new WaypointItemModel(s.Latitude, s.Longitude)).Where(z => z.Latitude != 0 && z.Longitude != 0).ToList(), selectedItem.CanBookService);
		Children.Add(inboundPage);
		Children[1].Title = "Inbound";
		
		((IsSavedViewModel) BindingContext).IsSaved = Favourites.IsBusServiceSaved(selectedItem.Service.Service, App.Current.SettingsService.Region?.Id);

		CurrentPageChanged += async (object sender, EventArgs e) =>
		{
			this.pageIndex = Children.IndexOf (this.CurrentPage);
			
			// Switching tabs resets the newly shown tab's next stop and then broadcasts
			// "NextStop_Reset".
			await ((BusStopsPage) Children[this.pageIndex]).ResetNextStop(Dralenix.App.Utils.Notifications.NextStopAlertEnabled);
			MessagingCenter.Send(this, "NextStop_Reset");
		};
		
		// The outbound tab is reset once here, because the handler above only runs when the tab
		// changes.
		Device.BeginInvokeOnMainThread(async () =>
		{
			await ((BusStopsPage) Children[0]).ResetNextStop(Dralenix.App.Utils.Notifications.NextStopAlertEnabled);
		});
	}
}
