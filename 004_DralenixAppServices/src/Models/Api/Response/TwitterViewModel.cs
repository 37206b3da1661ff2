namespace Dralenix.App.Services.Models.Api.Response
{
    public class TwitterViewModel
    {
    }

    public class TweetModel
    {
    }
}
