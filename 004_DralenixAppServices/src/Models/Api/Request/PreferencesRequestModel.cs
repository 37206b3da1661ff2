/*
 * Request body pairing a user id with the integer ids of the interests the user selected.
 */
namespace Dralenix.App.Services.Models.Api.Request
{
    public class PreferencesRequestModel
    {
        public int[] Interests { get; set; }

        public string UserId { get; set; }
    }
}
