/*
 * Exposes a read-only user id, typed as object, and a username.
 */
namespace Dralenix.App.Services
{
    public interface IUser
    {
        object Id { get; }
        string Username { get; }

    }
}
