namespace Dralenix.App.Services.Models.Api.Request
{
    public class SupportInputModel
    {
    }
}
