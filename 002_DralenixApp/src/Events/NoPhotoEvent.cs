/*
 * Event arguments that carry no data; raising the event is the whole signal.
 */
using System;

namespace Dralenix.App.Events
{
    public class NoPhotoEvent : EventArgs
    {
        public NoPhotoEvent()
        {
        }
    }
}
