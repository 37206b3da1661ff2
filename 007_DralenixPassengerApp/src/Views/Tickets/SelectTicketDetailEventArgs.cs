/*
 * Event data that hands one ticket view model from the event raiser to its handlers.
 */
using System;
using Dralenix.App.ViewModels.Tickets;

namespace Dralenix.PassengerApp.Views.Tickets
{
    public class SelectTicketDetailEventArgs : EventArgs
    {
        #region Propiedades

        /// <summary>
        /// Stays null unless the raiser sets it, and handlers may also reassign it.
        /// </summary>
        public TicketViewModel SelectedItem { get; set; }

        #endregion
    }
}
