using System.Collections.Generic;

namespace Dralenix.App.Services.Models.ApiV2.Response
{
    /// <summary>
    /// Ticket filters in groups; the group with Key "tags" holds the ticket tags.
    /// </summary>
    public class TicketTagsResponseModel
    {
        public List<TicketTagGroupModel> Objects { get; set; }
    }

    public class TicketTagGroupModel
    {
        public string Key { get; set; }
        public List<TicketTagModel> Objects { get; set; }
    }

    public class TicketTagModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
