/*
 * Presents one region as a bindable list item and handles the user picking it. On selection,
 * SelectedCommandAsync copies the item's fields back into a RegionModel and offers a
 * service-updates subscription for a signed-in user. It then stores the region in the settings
 * service, clears the saved services and ticket tag, and navigates onward using the region's
 * destinations. The subscription step sits in its own try block, so a failure there does not stop
 * the region from being saved or the navigation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Dralenix.App;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.Api.Response.NextStop;
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.ViewModels;
using Dralenix.App.ViewModels.Notifications;
using Dralenix.PassengerApp.Helpers;
using Xamarin.Forms;

namespace Dralenix.PassengerApp.ViewModels
{

    public class RegionItemViewModel : ExtendedBindableObject
    {
        bool _ItemSelected;
        string _Region;
        string _id;
        string _Country;

        public bool ItemSelected
        {
            get { return _ItemSelected; }
            set
            {
                _ItemSelected = value;
                base.RaisePropertyChanged(() => ItemSelected);
            }
        }

        public string Region
        {
            get { return _Region; }
            set
            {
                _Region = value;
                base.RaisePropertyChanged(() => Region);
            }
        }

        public string Id
        {
            get { return _id; }
            set
            {
                _id = value;
                base.RaisePropertyChanged(() => Id);
            }
        }

        public string Country
        {
            get { return _Country; }
            set
            {
                _Country = value;
                base.RaisePropertyChanged(() => Country);
            }
        }

        public string DisplayName { get; set; }

        public string Image { get; set; }

        public string ImageInverse { get; set; }

        public string ImageMasthead { get; set; }

        public List<RailModel> RailStations { get; set; }

        public List<DestinationModel> Destinations { get; set; }

        public bool HasPin { get; set; }

        public bool CanBookService { get; set; }

        public string TwitterHandle { get; set; }

        /// <summary>
        /// The command uses the item passed as its parameter, and a new Command is created on each
        /// read of the property.
        /// </summary>
        public ICommand SelectedCommand => new Command<RegionItemViewModel>(async (r) => { await SelectedCommandAsync(r); });

        /// <summary>
        /// r.Id must hold integer text, because int.Parse throws on anything else, including null.
        /// That parse runs before the try block, so it would end the method before any settings
        /// change.
        /// </summary>
        public async Task SelectedCommandAsync(RegionItemViewModel r)
        {

            var region = new RegionModel
            {
                Id = int.Parse(r.Id),
                Name = r.Region,
                Country = r.Country,
                Image = r.Image,
                ImageInverse = r.ImageInverse,
                RailStations = r.RailStations,
                Destinations = r.Destinations,
                ImageMasthead = r.ImageMasthead,
                HasPin = r.HasPin,
                HasBookableService = r.CanBookService,
                TwitterHandle = r.TwitterHandle,
                DisplayName = r.DisplayName
            };

            // Every exception in this block is caught and ignored, whether it comes from the
            // missing-user check, the alert or the subscribe call. Selection then continues as
            // usual.
            try
            {
                if (App.Current.SettingsService.User == null)
                {
                    throw new Exception(
                        "User is in skipped state. You can't subscribe without a user");
                }

                // DisplayAlert returns true for "Yes" and false for "No".
                var subscribe = await App.Current.MainPage.DisplayAlert("Service Updates",
                    "Would you like to subscribe to service updates for " + region.DisplayName +
                    ". This will allow us to send you information about the bus service, " +
                    "including changes to timetables and any disruptions to scheduled departures.",
                    "Yes", "No");

                // A "No" answer sends an explicit unsubscribe for the same region, so the
                // subscription ends up matching the user's latest answer. Both calls build the
                // item from the region's DisplayName and Name with the Service action.
                if (subscribe)
                    await NotificationSettingsViewModel.Subscribe(App.Current.SettingsService.User.Id,
                        new SubscriptionItem(region.DisplayName, region.Name, AppNotificationActionEnum.Service));
                else
                    await NotificationSettingsViewModel.UnSubscribe(
                        App.Current.SettingsService.User.Id,
                        new SubscriptionItem(region.DisplayName, region.Name, AppNotificationActionEnum.Service));
            }
            catch (Exception)
            {
            }

            // The region is saved only after the subscription prompt, and the saved services and
            // ticket tag are cleared so no values from the previous region remain.
            App.Current.SettingsService.Region = region;
            App.Current.SettingsService.SavedServices = null;
            App.Current.SettingsService.TicketTag = null;

            await NavigationHelper.DestinationOrHome(r.Destinations, false);
        }
    }
}
