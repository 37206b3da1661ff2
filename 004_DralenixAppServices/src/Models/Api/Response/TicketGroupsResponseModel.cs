/*
 * Lists ticket groups with their status and the join methods each allows, and carries the code
 * used when joining a group.
 */
namespace Dralenix.App.Services.Models.Api.Response
{
    public class TicketGroupsResponseModel
    {
        public GroupResponseItem[] Groups { get; set; }
    }

    public class JoinGroupRequestModel
    {
        public string Code { get; set; }
    }

    public class GroupResponseItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public GroupStatus Status { get; set; }
        public TicketGroupJoinOptionsModel JoinOptions { get; set; }
    }

    /// <summary>
    /// The two flags are independent, so a group can allow joining by request, by code, both, or
    /// neither.
    /// </summary>
    public class TicketGroupJoinOptionsModel
    {
        public bool Request { get; set; }
        public bool Code { get; set; }
    }
}
