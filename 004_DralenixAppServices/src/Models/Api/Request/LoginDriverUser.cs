/*
 * Request body for a driver login, carrying only a PIN string.
 */
namespace Dralenix.App.Services.Models.Api.Request
{
    public class LoginDriverUser
    {
        public string Pin { get; set; }
    }
}
