/*
 * An empty ticket group model that declares no properties at all.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public class TicketGroupModel
    {
    }
}
