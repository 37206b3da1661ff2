/*
 * Part of the notifications page: the constructor builds the page from its compiled XAML, and a
 * static selection event is declared here.
 */
using System;
using Dralenix.Notifications;
using Dralenix.Notifications.Models;
using Dralenix.PassengerApp.ViewModels.Notifications;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Notifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NotificationsPage : ContentPage
	{
        /// <summary>
        /// Static, so handlers attach to the class rather than one page, and every page instance
        /// shares them.
        /// </summary>
        public static event EventHandler NotificationSelected;

		public NotificationsPage ()
		{
			InitializeComponent ();
		}
	}
}
