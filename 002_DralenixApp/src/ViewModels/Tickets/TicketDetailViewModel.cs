/*
 * Shows one ticket together with its fare list, which is built once in the constructor, plus a
 * terms section the view can toggle.
 */
using System.Collections.Generic;

namespace Dralenix.App.ViewModels.Tickets
{
    public class TicketDetailViewModel : BaseViewModelExtendable
    {
        public TicketDetailViewModel(TicketViewModel ticket)
        {
            Details = ticket;
            Fares = TicketViewModel.ConvertToFares(ticket);
        }

        public TicketViewModel Details { get; }
        public List<TicketViewModel> Fares { get; }
        /// <summary>
        /// The terms section starts open.
        /// </summary>
        private bool _TermsOpen = true;

        public bool TermsOpen
        {
            get => _TermsOpen;
            set
            {
                _TermsOpen = value;
                RaisePropertyChanged(() => TermsOpen);
            }
        }
    }
}
