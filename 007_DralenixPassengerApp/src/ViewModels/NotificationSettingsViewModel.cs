/*
 * Manages notification subscriptions. It builds a catalogue of subscribable items: one generic
 * network entry, then service lines, then regions. Each item is marked subscribed by comparing it
 * with the locally saved subscription list. Subscribe and unsubscribe commands read the signed-in
 * user from settings, call the server through the static helpers, and update the saved list. They
 * then rebuild MyItems from that list and recompute the flags on Items. GetMySubsAsync with force
 * first merges the server's view into the saved list; without force it only shows what is saved.
 * Failures are reported through MessagingCenter with an "Error" message rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dralenix.App;
using Dralenix.App.Extensions;
using Dralenix.App.Resources;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.ViewModels;
using Dralenix.App.ViewModels.Notifications;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Dralenix.PassengerApp.ViewModels
{
    public class NotificationSettingsViewModel : BaseNotificationSettingsViewModel
    {
        /// <summary>
        /// Display name of the single generic entry. Both the catalogue and the server-list
        /// normaliser use it, so both produce the same item.
        /// </summary>
        private const string NetworkHeader = "General notifications";

        public override void OpenAppSettingsCommandAsync()
        {
            // Opens the device settings page for this app, identified by its package name.
            App.Current.NativeServices.LaunchSettingsApp(AppInfo.PackageName);
        }

        /// <summary>
        /// The saved list changes only after the server call returns; an exception from the await
        /// skips the rest. The list is read, appended to and assigned back as a whole, so the
        /// settings setter receives the new list.
        /// </summary>
        public static async Task Subscribe(
            string userId,
            SubscriptionItem item)
        {
            item.IsSubscribed = true;

            await App.Current.ApiService.NotificationSubscribeToGroupAsync(userId, item.Key, item.Type);

            var subs = App.Current.SettingsService.SavedSubscriptions;
            subs.Add(item);
            App.Current.SettingsService.SavedSubscriptions = subs;
        }

        public static async Task UnSubscribe(
            string userId,
            SubscriptionItem item)
        {
            item.IsSubscribed = false;

            await App.Current.ApiService.NotificationUnSubscribeToGroupAsync(userId, item.Key, item.Type);

            var subs = App.Current.SettingsService.SavedSubscriptions;
            // Matching is by key and type, not by reference, so every saved entry with the same
            // pair is removed, even a separate object.
            subs.RemoveAll(x => x.Key == item.Key && x.Type == item.Type);
            App.Current.SettingsService.SavedSubscriptions = subs;
        }

        /// <summary>
        /// async void, so callers cannot await it. With no signed-in user it returns before
        /// IsLoading is set. After the server call, MyItems is replaced from the saved list and
        /// Items gets its flags recomputed against it.
        /// </summary>
        public override async void UnsubscribeCommandAsync(SubscriptionItem item)
        {
            var me = App.Current.SettingsService.User;

            if (me == null) return;

            try
            {
                IsLoading = true;

                await UnSubscribe(me.Id, item);

                MyItems = App.Current.SettingsService.SavedSubscriptions.ToObservableCollection();
                Items = SetIsSubscribed(Items.ToList()).ToObservableCollection();
            }
            catch (Exception ex)
            {
                MessagingCenter.Send(nameof(NotificationSettingsViewModel), "Error", ex.Message);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Mirrors UnsubscribeCommandAsync, with the server subscribe call and an append to the
        /// saved list in place of the removal.
        /// </summary>
        public override async void SubscribeCommandAsync(SubscriptionItem item)
        {
            var me = App.Current.SettingsService.User;

            if (me == null) return;

            try
            {
                IsLoading = true;

                await Subscribe(me.Id, item);

                MyItems = App.Current.SettingsService.SavedSubscriptions.ToObservableCollection();
                Items = SetIsSubscribed(Items.ToList()).ToObservableCollection();
            }
            catch (Exception ex)
            {
                MessagingCenter.Send(nameof(NotificationSettingsViewModel), "Error", ex.Message);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Branches on the item's current flag. The chosen async void command cannot be awaited, so
        /// this returns as soon as that command reaches its first await.
        /// </summary>
        public override async void ToggleSubscribeCommandAsync(SubscriptionItem item)
        {
            if (item.IsSubscribed == true)
            {
                UnsubscribeCommandAsync(item);
            }
            else
            {
                SubscribeCommandAsync(item);
            }
        }

        /// <summary>
        /// Mutates the given items in place and returns the same list. Each flag becomes whether
        /// the saved list Contains an equal item. For example, catalogue [network, line A] with
        /// saved [line A] gives network false and line A true. If nothing is saved (null), the
        /// flags are left unchanged.
        /// </summary>
        private static List<SubscriptionItem> SetIsSubscribed(List<SubscriptionItem> items)
        {
            var savedSubs = App.Current.SettingsService.SavedSubscriptions;

            if (savedSubs != null)
            {
                foreach (var item in items)
                {
                    item.IsSubscribed = savedSubs.Contains(item);
                }
            }

            return items;
        }

        /// <summary>
        /// Regions and services are fetched concurrently. WhenAll rethrows if either fails, and the
        /// catch reports the error.
        /// </summary>
        public override async void GetSubsAsync(bool force = false)
        {
            try
            {
                IsRefreshing = true;

                var regionTask = RegionsViewModel.GetRegions();

                var serviceTask =
                    App.Current.DataManagementService.GetServices();

                await Task.WhenAll(regionTask, serviceTask);

                var regions = regionTask.Result.Items
                    .Select(x => new SubscriptionItem(
                        x.DisplayName,
                        x.Name,
                        AppNotificationActionEnum.Region));

                // A line entry uses its ticketer code as key, so subscribing sends that code to
                // the server with the Service type.
                var services = serviceTask.Result.Result
                    .Select(x => new SubscriptionItem(
                        x.LineName,
                        x.TicketerCode,
                        AppNotificationActionEnum.Service));

                // Order is the generic entry first, then services, then regions. For example, 2
                // lines and 3 regions give 6 items.
                var list = new List<SubscriptionItem>(new[]
                {
                    new SubscriptionItem(
                        NetworkHeader,
                        "anything",
                        AppNotificationActionEnum.Generic),
                }).Concat(services).Concat(regions);

                Items = SetIsSubscribed(list.ToList()).ToObservableCollection();
            }
            catch (Exception ex)
            {
                MessagingCenter.Send(nameof(NotificationSettingsViewModel), "Error", ex.Message);
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// A server refresh happens only when force is set and a user is signed in. Otherwise
        /// MyItems comes from the saved list and is left as it was if that list is null. Items
        /// falls back to an empty list when it has not been loaded yet.
        /// </summary>
        public override async void GetMySubsAsync(bool force = false)
        {
            var me = App.Current.SettingsService.User;

            if (force && me != null)
            {
                try
                {
                    IsRefreshing = true;

                    await UpdateLocalSubscriptions(me.Id);

                    MyItems = App.Current.SettingsService.SavedSubscriptions
                        .ToObservableCollection();

                    Items = SetIsSubscribed(Items?.ToList() ?? new List<SubscriptionItem>())
                        .ToObservableCollection();
                }
                catch (Exception ex)
                {
                    MessagingCenter.Send(nameof(NotificationSettingsViewModel), "Error", ex.Message);
                }
                finally
                {
                    IsRefreshing = false;
                }
            }
            else
            {
                var localSubscription = App.Current.SettingsService.SavedSubscriptions;

                if (localSubscription != null)
                {
                    MyItems = localSubscription.ToObservableCollection();
                }
            }
        }

        /// <summary>
        /// Rebuilds the saved list from the server's subscriptions. Region subscriptions are
        /// dropped, and each remaining group name serves as both name and key. A generic server
        /// entry is swapped for the catalogue's network entry. The result is saved items the server
        /// also has, then all server items, deduplicated, with empty names removed. For example,
        /// saved [A, B] and server [A, C] give [A, A, C], which becomes [A, C]. Saved items the
        /// server lacks, including every saved region, are dropped.
        /// </summary>
        public static async Task UpdateLocalSubscriptions(string userId)
        {
            NotificationSubscriptionResponseModel subscriptions =
                await App.Current.ApiService.NotificationSubscriptionsAsync(userId);

            // Lazy query: each later pass (FirstOrDefault, ToList, each Contains) re-runs the
            // projection and builds fresh objects until it is assigned a list.
            IEnumerable<SubscriptionItem> converted =
                subscriptions.Objects
                    .Where(x => x.Action != AppNotificationActionEnum.Region)
                    .Select(x => new SubscriptionItem(x.GroupName, x.GroupName, x.Action));

            var network = converted
                .FirstOrDefault(x => x.Type == AppNotificationActionEnum.Generic);

            if (network != null)
            {
                var networkConverted = converted.ToList();
                networkConverted.Remove(network);

                networkConverted.Add(new SubscriptionItem(
                    NetworkHeader,
                    "anything",
                    AppNotificationActionEnum.Generic));

                converted = networkConverted;
            }

            var list = App.Current.SettingsService.SavedSubscriptions
                .Where(x => converted.Contains(x))
                .Concat(converted)
                .Distinct()
                .Where(x => !string.IsNullOrEmpty(x.Name))
                .ToList();

            App.Current.SettingsService.SavedSubscriptions = list;
        }
    }
}
