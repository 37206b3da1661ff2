/*
 * Declares AppRegistration as a class with no members or data.
 */
namespace Dralenix.App.Services.Models.Api.Response
{
    public class AppRegistration
    {
    }
}
