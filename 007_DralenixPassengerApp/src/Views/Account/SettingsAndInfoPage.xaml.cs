/*
 * Shows an account settings and info page whose list combines a notifications entry, added only
 * for a signed-in user, with one entry per document group fetched from the data service. The
 * constructor builds the fixed entries and app details, and the first appearance appends the
 * documents to the view model's MenuItems. A selected entry opens either a document group page,
 * matched back by title, or a page created from its type. The view model's IsLoading flag is
 * shared by loading and navigation, so taps are ignored while either runs.
 */
using System;
using System.Collections.Generic;
using Dralenix.App.Models;
using Dralenix.App.Resources;
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.ViewModels.Account;
using Dralenix.PassengerApp.Views.Company;
using Dralenix.PassengerApp.Views.Notifications;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsAndInfoPage
    {
        /// <summary>
        /// Kept after loading so that a selected document entry can be mapped back to its group.
        /// </summary>
        DocumentsResponseModel docs;
        SettingsViewModel ViewModel => (SettingsViewModel)BindingContext;

        bool firstLoad = true;

        public SettingsAndInfoPage()
        {

            var items = new List<MasterDetailPageMenuItem>();

            if (App.Current.SettingsService.User != null)
            {
                items.Add(new MasterDetailPageMenuItem
                {
                    Id = 1,
                    Title = AppResources.MenuNotifications,
                    SubTitle = AppResources.NotificationsManage,
                    TargetType = typeof(NotificationSettingsPage)
                });
            }

            BindingContext = new SettingsViewModel(items);

            InitializeComponent();
            // The named labels exist only after InitializeComponent, so they are filled here.
            CompanyName.Text = AppInfo.Name;
            version.Text = AppInfo.VersionString;
            build.Text = AppInfo.BuildString;
            Culture.Text = System.Globalization.CultureInfo.InstalledUICulture.Name;
        }

        protected override async void OnAppearing()
        {
            if (firstLoad)
            {
                // Cleared before loading so that returning to this page does not append the
                // documents again.
                firstLoad = false;
                GetDocuments();
            }
        }

        private async void GetDocuments()
        {
            try
            {

                ViewModel.IsLoading = true;
                docs = await App.Current.DataManagementService.GetDocumentsAsync();
                // Each group goes after the fixed entries, and the DocumentGroupItem target type
                // tags it as a document entry rather than a page to construct.
                docs.Objects.ForEach(item =>
                {
                    var newItem = new MasterDetailPageMenuItem
                    {
                        Title = item.Title,
                        SubTitle = item.SubTitle,
                        TargetType = typeof(DocumentGroupItem),
                    };

                    ViewModel.MenuItems.Add(newItem);
                });


            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                App.Current.HandleWebException(ex.Message, ErrorResources.Error);
            }
            finally
            {

                // Runs on success or failure so that the list accepts taps again.
                ViewModel.IsLoading = false;
            }
        }

        async void Item_Selected(object sender, SelectedItemChangedEventArgs e)
        {
            var responseItem = e.SelectedItem;

            var item = responseItem as MasterDetailPageMenuItem;

            if (item == null)
            {
                return;
            }

            if (!ViewModel.IsBusy && !ViewModel.IsLoading)
            {
                ViewModel.IsLoading = true;


                if (item.TargetType == typeof(DocumentGroupItem))
                {
                    // Find returns the first group with a matching title, so two groups that share
                    // a title both open the first one.
                    var page = new DocumentGroupPage(docs.Objects.Find(x => x.Title == item.Title));
                    await Navigation.PushAsync(page);
                }
                else
                {
                    // The target page type needs a public parameterless constructor.
                    var page = (Page)Activator.CreateInstance(item.TargetType);
                    await Navigation.PushAsync(page);
                }


                ViewModel.IsLoading = false;
            }
            ((ListView)sender).SelectedItem = null;
        }
    }
}
