/*
 * Declares DestinationModel as a class with no members or data.
 */
namespace Dralenix.App.Services.Models.Api.Response.NextStop
{
    public class DestinationModel
    {
    }
}
