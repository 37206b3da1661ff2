/*
 * Shows ticket tags for the user to pick one as a filter. When the page appears and the device is
 * online, it fetches tags for the current region and the mobile category, puts a synthetic "All"
 * entry first, flattens the groups keyed "tags", and marks the entry matching the stored tag
 * setting. Picking an entry saves it to settings, sends a "TagChanged" message and pops the modal
 * page. IsBusy on the view model blocks picks while loading or after a pick has begun.
 */
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.ViewModels.Tickets;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Dralenix.App.Services.NextStopApi.TicketingService;
using System;
using System.Linq;
using System.Collections.Generic;
using Dralenix.App.Extensions;

namespace Dralenix.PassengerApp.Views.Tickets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketFilterPage : ContentPage
    {
        /// <summary>
        /// Used as both Id and Name of the root entry; choosing it stores an empty string as the
        /// tag setting, not this text.
        /// </summary>
        private const string AllTag = "All";

        TicketTagListViewModel ViewModel => (TicketTagListViewModel)BindingContext;

        public TicketFilterPage()
        {
            // IsBusy starts true so the page shows as loading until OnAppearing finishes.
            BindingContext = new TicketTagListViewModel
            {
                IsBusy = true
            };

            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            if (await App.IsOnline())
            {
                try
                {
                    var tags = new List<TicketTagViewModel>();
                    (BindingContext as TicketTagListViewModel).IsBusy = true;
                    var response = await App.Current.NextStopApiService.TicketingService.GetTags(App.Current.SettingsService.Region?.Name , TicketCategory.Mobile);


                    // add root tag
                    tags.Add(new TicketTagViewModel()
                    {
                        Id = AllTag,
                        Name = AllTag

                    });

                    // flatten tags
                    foreach (var tagGroup in response.Objects.Where(x => x.Key == "tags"))
                    {
                        // Each child of a matching group becomes one flat entry, so the group
                        // level is dropped.
                        var children = tagGroup.Objects.Select(t => new TicketTagViewModel(t)).ToList();
                        tags.AddRange(children);
                    }

                    var currentTag = App.Current.SettingsService.TicketTag;
                    tags.ForEach(x =>
                    {
                        // The root's Id is "All", so once the setting is an empty string no entry,
                        // not even "All", ends up marked.
                        x.IsSelected = x.Id == currentTag;
                    });
                    
                    (BindingContext as TicketTagListViewModel).Items = tags.ToObservableCollection();
                    

                }
                catch (Exception)
                {
                    (BindingContext as TicketTagListViewModel).IsBusy = false;
                }
            }

            (BindingContext as TicketTagListViewModel).IsBusy = false;
        }

        private async void Ticket_Selected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null || !(e.SelectedItem is TicketTagViewModel)) return;
            (e.SelectedItem as TicketTagViewModel).IsSelected = true;

            // The entry is marked before this check, so a tap while busy still highlights it but
            // saves and sends nothing.
            if (ViewModel.IsBusy) return;
            (BindingContext as TicketTagListViewModel).IsBusy = true;

            if ((e.SelectedItem as TicketTagViewModel).Id == AllTag)
            {
                App.Current.SettingsService.TicketTag = "";
            }
            else
            {
                App.Current.SettingsService.TicketTag = (e.SelectedItem as TicketTagViewModel).Id;
            }

            // The setting is written before sending, so subscribers read the new tag.
            MessagingCenter.Send<string>("TicketFilterPage", "TagChanged");
            
            if (Navigation.ModalStack.Count > 0)
            {
                await Navigation.PopModalAsync();
            }

            (sender as ListView).SelectedItem = null;
        }

        /// <summary>
        /// Closing keeps the stored tag and sends no message.
        /// </summary>
        async void Close_Clicked(object sender, EventArgs e)
        {
            if (Navigation.ModalStack.Count > 0)
            {
                await Navigation.PopModalAsync();
            }
        }
    }
}
