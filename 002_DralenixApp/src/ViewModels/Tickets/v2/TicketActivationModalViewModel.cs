using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.ViewModels.Tickets.v2
{
    /// <summary>
    /// The purchased ticket the activation modal asks to activate.
    /// </summary>
    public class TicketActivationModalViewModel : BaseViewModelExtendable
    {
        public DetailModel Ticket { get; set; }
    }
}
