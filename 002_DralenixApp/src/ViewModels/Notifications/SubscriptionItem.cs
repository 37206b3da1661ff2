using System;
using System.ComponentModel;
using Dralenix.App.Services.Models.ApiV2.Response;

namespace Dralenix.App.ViewModels.Notifications
{
    /// <summary>
    /// Something the user can be told about: all alerts, a bus line or a region. Two items are
    /// equal when their key and type are, whatever their name or subscribed flag. Kept in the
    /// settings as JSON, so it is a plain object that tells its changes.
    /// </summary>
    public class SubscriptionItem : INotifyPropertyChanged, IEquatable<SubscriptionItem>
    {
        public SubscriptionItem()
        {
        }

        public SubscriptionItem(string name, string key, AppNotificationActionEnum type)
        {
            Name = name;
            Key = key;
            Type = type;
        }

        public string Name { get; set; }
        public string Key { get; set; }
        public AppNotificationActionEnum Type { get; set; }

        private bool isSubscribed;
        public bool IsSubscribed
        {
            get => isSubscribed;
            set
            {
                isSubscribed = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSubscribed)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool Equals(SubscriptionItem other) => other != null && Key == other.Key && Type == other.Type;

        public override bool Equals(object obj) => Equals(obj as SubscriptionItem);

        public override int GetHashCode() => (Key ?? "").GetHashCode() ^ Type.GetHashCode();
    }
}
