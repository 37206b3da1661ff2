using System;

namespace Dralenix.App.Events
{
    /// <summary>
    /// Carries no data; raised when an activated ticket has been shown and closed.
    /// </summary>
    public class TicketActivationEvent : EventArgs
    {
        public TicketActivationEvent()
        {
        }
    }
}
