/*
 * Wraps a ticket tag from the server for the filter list, adding a selection flag that bindings
 * follow.
 */
using Dralenix.App.Services.Models.ApiV2.Response;

namespace Dralenix.App.ViewModels.Tickets
{
    /// <summary>
    /// One ticket tag; IsSelected marks the tag the list is filtered by.
    /// </summary>
    public class TicketTagViewModel : ExtendedBindableObject
    {
        private bool _IsSelected;

        public TicketTagViewModel()
        {
        }

        /// <summary>
        /// Copies only Id and Name, so IsSelected starts false; a null tag throws
        /// NullReferenceException.
        /// </summary>
        public TicketTagViewModel(TicketTagModel tag)
        {
            Id = tag.Id;
            Name = tag.Name;
        }

        public string Id { get; set; }
        public string Name { get; set; }

        public bool IsSelected
        {
            get => _IsSelected;
            set
            {
                _IsSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }
    }
}
