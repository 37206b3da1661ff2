using System;
using System.Collections.Generic;
using Dralenix.App.Services.Models.Api;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.Api.Response.NextStop;
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.ViewModels.Account;
using Dralenix.App.ViewModels.Notifications;
using Dralenix.Companies.Models;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Dralenix.App.Utils
{
    /// <summary>
    /// The app's saved state: the signed-in user, the chosen company and region, and the caches of
    /// server answers. Each value is kept as JSON in the device's settings under its property name,
    /// so a new instance reads back what an earlier one saved; an instance keeps what it has read,
    /// so changes made to a returned collection are seen by later reads of the same instance.
    /// </summary>
    public class SettingsService
    {
        public static ISettings AppSettings => CrossSettings.Current;

        public static readonly JsonSerializerSettings JsonDefaultSettings = new JsonSerializerSettings();

        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        private T Get<T>(string key)
        {
            if (!values.TryGetValue(key, out var value))
            {
                var json = AppSettings.GetValueOrDefault(key, null);
                value = string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json, JsonDefaultSettings);
                values[key] = value;
            }
            return (T)value;
        }

        /// <summary>
        /// Null removes the saved value.
        /// </summary>
        private void Set<T>(string key, T value)
        {
            values[key] = value;
            AppSettings.AddOrUpdateValue(key, value == null ? null : JsonConvert.SerializeObject(value, Formatting.None, JsonDefaultSettings));
        }

        /// <summary>
        /// Made once, on the first read, and kept from then on.
        /// </summary>
        public string InstallID
        {
            get
            {
                var id = Get<string>(nameof(InstallID));
                if (string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString();
                    Set(nameof(InstallID), id);
                }
                return id;
            }
        }

        public APIUser User { get => Get<APIUser>(nameof(User)); set => Set(nameof(User), value); }
        public CompanyEnum? Company { get => Get<CompanyEnum?>(nameof(Company)); set => Set(nameof(Company), value); }
        public RegionModel Region { get => Get<RegionModel>(nameof(Region)); set => Set(nameof(Region), value); }
        public List<RegionModel> Regions { get => Get<List<RegionModel>>(nameof(Regions)); set => Set(nameof(Regions), value); }
        public UserTokenModel FirebaseToken { get => Get<UserTokenModel>(nameof(FirebaseToken)); set => Set(nameof(FirebaseToken), value); }
        public string TicketTag { get => Get<string>(nameof(TicketTag)); set => Set(nameof(TicketTag), value); }

        /// <summary>
        /// Setting the services also stamps SavedServicesDate with the time they were saved.
        /// </summary>
        public ResultWithResponseModel<List<BusService>> SavedServices
        {
            get => Get<ResultWithResponseModel<List<BusService>>>(nameof(SavedServices));
            set
            {
                Set(nameof(SavedServices), value);
                Set(nameof(SavedServicesDate), (DateTime?)DateTime.Now);
            }
        }
        public DateTime? SavedServicesDate => Get<DateTime?>(nameof(SavedServicesDate));

        /// <summary>
        /// Setting the documents also stamps SavedDocumentsDate with the time they were saved.
        /// </summary>
        public DocumentsResponseModel SavedDocuments
        {
            get => Get<DocumentsResponseModel>(nameof(SavedDocuments));
            set
            {
                Set(nameof(SavedDocuments), value);
                Set(nameof(SavedDocumentsDate), (DateTime?)DateTime.Now);
            }
        }
        public DateTime? SavedDocumentsDate => Get<DateTime?>(nameof(SavedDocumentsDate));

        public ResultWithResponseModel<MyTicketModel> SavedMyTickets { get => Get<ResultWithResponseModel<MyTicketModel>>(nameof(SavedMyTickets)); set => Set(nameof(SavedMyTickets), value); }
        public Tuple<TicketItem, DateTime, int?> SavedActiveTicket { get => Get<Tuple<TicketItem, DateTime, int?>>(nameof(SavedActiveTicket)); set => Set(nameof(SavedActiveTicket), value); }
        public Dictionary<string, TicketsConfigurationModel> SavedTicketsByTag { get => Get<Dictionary<string, TicketsConfigurationModel>>(nameof(SavedTicketsByTag)); set => Set(nameof(SavedTicketsByTag), value); }
        public DateTime? SavedTicketsDate { get => Get<DateTime?>(nameof(SavedTicketsDate)); set => Set(nameof(SavedTicketsDate), value); }
        public ResultWithResponseModel<TicketGroupsResponseModel> SavedGroupTickets { get => Get<ResultWithResponseModel<TicketGroupsResponseModel>>(nameof(SavedGroupTickets)); set => Set(nameof(SavedGroupTickets), value); }
        public Dictionary<int, Dictionary<string, ResultWithResponseModel<TicketsViewModel>>> SavedGroupTicketsByGroupAndTag { get => Get<Dictionary<int, Dictionary<string, ResultWithResponseModel<TicketsViewModel>>>>(nameof(SavedGroupTicketsByGroupAndTag)); set => Set(nameof(SavedGroupTicketsByGroupAndTag), value); }
        public DateTime? SavedGroupTicketsDate { get => Get<DateTime?>(nameof(SavedGroupTicketsDate)); set => Set(nameof(SavedGroupTicketsDate), value); }
        public List<Friend> SavedFriends { get => Get<List<Friend>>(nameof(SavedFriends)); set => Set(nameof(SavedFriends), value); }

        /// <summary>
        /// An empty list until the user subscribes to something.
        /// </summary>
        public List<SubscriptionItem> SavedSubscriptions { get => Get<List<SubscriptionItem>>(nameof(SavedSubscriptions)) ?? new List<SubscriptionItem>(); set => Set(nameof(SavedSubscriptions), value); }
        public DateTime? SavedFriendDate { get => Get<DateTime?>(nameof(SavedFriendDate)); set => Set(nameof(SavedFriendDate), value); }
    }
}
