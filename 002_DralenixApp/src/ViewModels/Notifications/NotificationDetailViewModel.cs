using System;
using Xamarin.Forms;

namespace Dralenix.App.ViewModels.Notifications
{
    /// <summary>
    /// One notification opened on its own: its subject and message, its date, and the page its
    /// button leads to, if any.
    /// </summary>
    public class NotificationDetailViewModel : BaseViewModelExtendable
    {
        public class NotificationContent
        {
            public string Subject { get; set; }
            public string Message { get; set; }
        }

        public NotificationContent Content { get; set; }
        public DateTime Date { get; set; }
        public string SubTitle { get; set; }

        private Page actionPage;
        public Page ActionPage
        {
            get => actionPage;
            set
            {
                actionPage = value;
                RaisePropertyChanged(() => ActionPage);
            }
        }

        public static NotificationDetailViewModel Convert(NotificationItemViewModelV2 item)
        {
            return new NotificationDetailViewModel
            {
                Content = new NotificationContent { Subject = item.Subject, Message = item.Content },
                Date = item.Date,
                SubTitle = item.Date.ToString("g")
            };
        }
    }
}
