/*
 * Shows the service updates for the current region and opens a detail page for a tapped update.
 * The page starts with a placeholder view model flagged as loading. On appearing, while that flag
 * is set, it fetches the updates and replaces the binding context with a list view model, or
 * clears the flag on failure.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Dralenix.App.ViewModels;
using Dralenix.App.Services.Models.Api;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.PassengerApp.Views.Components;

namespace Dralenix.PassengerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceUpdatesPage : ContentPage
    {
        public ServiceUpdatesPage()
        {
            BindingContext = new BaseViewModelExtendable
            {
                IsLoading = true
            };

            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            Menu.HighlightMenu("info");
            
            // After a failed fetch the flag is false, so later appearances do not retry.
            if (((BaseViewModelExtendable)BindingContext).IsLoading)
            {
                ResultWithResponseModel<RssListModelModel> resultServiceUpdates = await App.Current.ApiService.ServiceUpdates(App.Current.SettingsService.Region?.Name);

                if (resultServiceUpdates.Success && resultServiceUpdates.Result.Items != null)
                {
                    BindingContext = new ServiceUpdatesViewModel(resultServiceUpdates.Result?.Items);
                }
                else
                {
                    ((BaseViewModelExtendable)BindingContext).IsLoading = false;
                }
            }

            base.OnAppearing();
        }

        private async void Item_Selected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this event again with a null item, which returns
            // here.
            if (e.SelectedItem == null)
            {
                return;
            }

            ((ListView)sender).SelectedItem = null;

            if (e.SelectedItem is ServiceUpdateViewModel item)
            {
                await Navigation.PushAsync(new ServiceUpdatePage(item));
            }
        }
    }
}
