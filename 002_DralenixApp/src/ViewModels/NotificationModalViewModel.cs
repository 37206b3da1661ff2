/*
 * Carries two notification preference flags, both false until set, whose setters raise changes for
 * binding. NotificationEventArgs pairs each flag's old and new value, so a handler can tell which
 * preference changed and in which direction.
 */
using System;
using Xamarin.Forms;

namespace Dralenix.App.ViewModels
{
    public class NotificationModalViewModel : BaseViewModelExtendable
    {
        private bool nextStopNotifications = false;
        public bool HasNextStopNotifications
        {
            get
            {
                return nextStopNotifications;
            }
            set
            {
                nextStopNotifications = value;
                RaisePropertyChanged(() => HasNextStopNotifications);
            }
        }

        /// <summary>
        /// This is the backing field for HasAudioAlertNotifications despite its spelling.
        /// </summary>
        private bool autioAlertNotifications = false;
        public bool HasAudioAlertNotifications
        {
            get
            {
                return autioAlertNotifications;
            }
            set
            {
                autioAlertNotifications = value;
                RaisePropertyChanged(() => HasAudioAlertNotifications);
            }
        }
    }

    public class NotificationEventArgs : EventArgs
    {
        public bool HasAudioNotificationsOld { get; set; }

        public bool HasAudioNotificationsNew { get; set; }

        public bool HasNextStopNotificationsOld { get; set; }

        public bool HasNextStopNotificationsNew { get; set; }
    }
}
