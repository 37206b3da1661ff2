/*
 * Declares DepartureModel as a class with no members or data.
 */
namespace Dralenix.App.Services.Models.Api.Response.NextStop.V2
{
    public class DepartureModel
    {
    }
}
