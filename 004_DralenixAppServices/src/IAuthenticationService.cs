/*
 * Contract for checking an identifier and secret asynchronously; the response reports success, a
 * message, and which service produced it.
 */
using System.Threading.Tasks;

namespace Dralenix.App.Services
{
    public interface IAuthenticationResponse
    {
        IAuthenticationService Sender { get; }
        bool IsAuthenticated { get; }
        string Message { get; }
    }

    public interface IAuthenticationService
    {
        Task<IAuthenticationResponse> TryCredentials(string identifier, string secret);
    }
}
