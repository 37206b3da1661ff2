using System.Collections.Generic;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.Services.Models.ApiV2.Response
{
    /// <summary>
    /// The tickets on sale, each with its fares, in the same shape as the v1 ticket types.
    /// </summary>
    public class TicketsConfigurationModel
    {
        public List<TicketTypeViewModel> Objects { get; set; }
    }
}
