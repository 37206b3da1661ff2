/*
 * Request body that carries only the user name for a forgotten-password request.
 */
namespace Dralenix.App.Services.Models.Api.Request
{
    public class ForgotPasswordModel
    {
        public string UserName { get; set; }
    }
}
