/*
 * Settable user profile fields; Id is a string here, unlike the object Id of IUser.
 */
namespace Dralenix.App.Services.Models.ApiV2
{
    public interface IUserModel
    {
        string Email { get; set; }
        string Id { get; set; }
        string Image { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }

    }
}
