/*
 * Shows a list of regions and marks the one matching the region stored in settings as selected.
 * The parameterless constructor starts with an empty, loading list, and the first OnAppearing
 * fills it. That fetch also saves the regions to settings. The other constructor builds the list
 * at once from the regions it is given. When built with the registered flag, the page first shows
 * a registration modal once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dralenix.App.Extensions;
using Dralenix.App.Resources;
using Dralenix.App.Services.Models.Api.Response.NextStop;
using Dralenix.App.ViewModels;
using Dralenix.PassengerApp.Views.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Company
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegionPage
    {
        private RegionModel region;
        private bool loadRegionsOnAppearing;
        private bool Registered;
        private ViewModels.RegionsViewModel ViewModel => (ViewModels.RegionsViewModel) BindingContext;

        public RegionPage()
        {
            // Makes the first OnAppearing fetch the regions; until then the page binds to the
            // empty collection with loading on.
            loadRegionsOnAppearing = true;
            var viewModel = new ViewModels.RegionsViewModel
            {
                IsLoading = true,
                Items = new List<ViewModels.RegionItemViewModel>().ToObservableCollection()
            };
            BindingContext = viewModel;
            InitializeComponent();
        }

        public RegionPage(IEnumerable<RegionModel> itemsList, bool registered)
        {
            Registered = registered;
            region = App.Current.SettingsService.Region;
            var viewModel = new ViewModels.RegionsViewModel();
            var p = ViewModels.RegionsViewModel.List(itemsList).ToList();
            foreach (var item in p)
            {
                // Ids are compared as strings, so a stored region with Id 5 selects the item whose
                // Id is "5"; with no stored region the left side is null.
                item.ItemSelected = region?.Id.ToString() == item.Id;
                if (item.ItemSelected)
                {
                    viewModel.Selected = item;
                }
            }

            viewModel.Items = p.ToObservableCollection();
            BindingContext = viewModel;
            InitializeComponent();
        }
        
        protected override async void OnAppearing()
        {
            if (Registered)
            {
                // Cleared before the await, so the modal is pushed only once even if the page
                // appears again.
                Registered = false;
                await Navigation.PushModalAsync(new RegisteredModal());
            }
            // Re-read on each appearance so the selection reflects the current setting.
            region = App.Current.SettingsService.Region;
    
            try
            {
                if (loadRegionsOnAppearing)
                {
                    // Cleared before the fetch, so a failed request is not retried on later
                    // appearances.
                    loadRegionsOnAppearing = false;
                    var response = await ViewModels.RegionsViewModel.GetRegions();
                    App.Current.SettingsService.Regions = response.Items.Select(r => new RegionModel(r)).ToList();
                    var p = ViewModels.RegionsViewModel.List(response.Items).ToList();
                    foreach (var item in p)
                    {
                        item.ItemSelected = region?.Id.ToString() == item.Id;
                        if (item.ItemSelected)
                        {
                            ((ViewModels.RegionsViewModel)BindingContext).Selected = item;
                        }
                    }
                    ((ViewModels.RegionsViewModel)BindingContext).Items = p.ToObservableCollection();
                }
            }
            catch(Exception)
            {
                // Reached by any failure in fetching or building the list; loading is still turned
                // off below.
                await App.Current.HandleWebException("Cannot get regions at this time. Please try again later", "Regions");
            }
            ((BaseViewModelExtendable)BindingContext).IsLoading = false;
        }
        
        async void CloseClickedHandler(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
    }
}
