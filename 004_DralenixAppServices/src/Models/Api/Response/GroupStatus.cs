/*
 * Group membership states; zero, the default value, is NotInGroup.
 */
namespace Dralenix.App.Services.Models.Api.Response
{
    public enum GroupStatus
    {
        NotInGroup,
        Requested,
        Confirmed,
        Refused
    }
}
