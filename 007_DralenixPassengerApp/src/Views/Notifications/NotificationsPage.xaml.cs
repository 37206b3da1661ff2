/*
 * Shows the passenger's recent notifications and routes a tapped one to the matching screen or
 * action. The constructor sets a view model flagged as loading, and the first appearance uses that
 * flag to fetch the list. Selecting a row sets the flag while it navigates or adds a ticket to the
 * cart, then clears both the flag and the selection.
 */
using Dralenix.App.Converters;
using Dralenix.App.Resources;
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.ViewModels.Notifications;
using Dralenix.PassengerApp.ViewModels;
using System;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Notifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsPage : ContentPage
	{
        /// <summary>
        /// Only valid while BindingContext is the NotificationsViewModel set in the constructor.
        /// </summary>
        private NotificationsViewModel ViewModel => (NotificationsViewModel)BindingContext;

        public NotificationsPage()
		{
            Title = "Recent Notifications";
            // The context must be set before the toolbar item reads ViewModel's command below.
            BindingContext = new NotificationsViewModel
            {
                IsLoading = true
            };
            InitializeComponent();

            var settingsMenuItem = new ToolbarItem
            {
                Text = AppResources.Timetable,
                IconImageSource = (ImageSource)new FontAwesomeConverter().Convert("fas, cogs", null, Color.White, System.Globalization.CultureInfo.CurrentCulture),
                Command = ViewModel.NotificationSettingsCommand
            };
            ToolbarItems.Add(settingsMenuItem);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Only fetches while the flag is set, so later appearances reuse the loaded list.
            if (ViewModel.IsLoading)
            {
                await ViewModel.GetItemsCommandAsync();
            }
            ViewModel.IsLoading = false;
        }

        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this handler again with a null item, which this
            // check skips.
            var item = e.SelectedItem as NotificationItemViewModelV2;
            if (item != null)
            {
                ViewModel.IsLoading = true;
                if (item.Type == NotificationType.Alert)
                {
                    // Service and Region alerts open the service update only when the details
                    // carry one.
                    if (item.Event == NotificationEvent.Service)
                    {
                        if (item.Details.ServiceUpdate != null)
                            await Navigation.PushAsync(new ServiceUpdatePage(item.Details.ServiceUpdate));
                    }
                    else if (item.Event == NotificationEvent.Region)
                    {
                        if (item.Details.ServiceUpdate != null)
                            await Navigation.PushAsync(new ServiceUpdatePage(item.Details.ServiceUpdate));
                    }
                    else
                    {
                        await Navigation.PushAsync(new NotificationDetailPage(NotificationDetailViewModel.Convert(item)));
                    }
                }
                if (item.Type == NotificationType.Ticket)
                {
                    await ViewModel.AddToCart(item.Details.Ticket.TicketId);
                }

                ViewModel.IsLoading = false;
            }

            // Unselect item
            ((ListView)sender).SelectedItem = null;
        }
    }
}
