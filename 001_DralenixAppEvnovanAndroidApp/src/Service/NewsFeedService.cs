/*
 * Gets the company news feed for a user by calling the async service and blocking until it
 * finishes. Any exception is swallowed, and the caller then gets the empty result created at the
 * start.
 */
using System.Threading.Tasks;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.Api;

namespace Dralenix.App.Evnovan.AndroidApp.Service
{
    public class NewsFeedService
    {
        internal static ResultWithResponseModel<OperatorFeedViewModel> CompanyNewsFeed(string userId)
        {
            var result = new ResultWithResponseModel<OperatorFeedViewModel>();
            var service = new Dralenix.App.Services.NewsFeedService(DralenixApp.ApiHost, DralenixApp.CompanyGuid);
            try
            {
                // Task.Run moves the await off the caller's synchronization context, so blocking
                // on GetResult from the UI thread does not deadlock.
                Task t = Task.Run(async() =>
                {
                    result = await service.CompanyNewsFeed(DralenixApp.CompanyGuid, userId);
                });
                t.GetAwaiter().GetResult();
            }
            catch (System.Exception)
            {
            };

            return result;
        }
    }
}
