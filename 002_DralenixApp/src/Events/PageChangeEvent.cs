using System;
using Xamarin.Forms;

namespace Dralenix.App.Events
{
    public class PageChangeEvent : EventArgs
    {
        /// <summary>
        /// Whether or not the back navigation on Android or UWP will Return to the Root or the Previous Page?
        /// </summary>
        public bool ToRoot { get; set; } = false;

        /// <summary>
        ///  Will navigate to new page after going back to Root Page? Only if ToRoot is True
        /// </summary>
        public bool NavigateAfterGoingToRoot { get; set; } = false;

        /// <summary>
        /// Page to show; TabbedPage holds the alternative when the target is tabbed.
        /// </summary>
        public ContentPage Page { get; set; }

        public TabbedPage TabbedPage { get; set; }

        public PageChangeEvent()
        {
        }
    }
}
