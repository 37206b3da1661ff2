/*
 * Declares one asynchronous call that returns a string token.
 */
using System.Threading.Tasks;

namespace Dralenix.PassengerApp.Services
{
    public interface IFirebaseMessagingBackgroundDependency
    {
        Task<string> GetTokenCommand();
    }
}
