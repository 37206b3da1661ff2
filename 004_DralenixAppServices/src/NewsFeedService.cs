using System.Threading.Tasks;
using Dralenix.App.Services.Models.Api;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.Services
{
    /// <summary>
    /// The operator's news feed of one company, from the portal at apiHost.
    /// </summary>
    public class NewsFeedService
    {
        readonly string apiHost;

        public NewsFeedService(string apiHost, string companyGuid)
        {
            this.apiHost = apiHost;
        }

        public Task<ResultWithResponseModel<OperatorFeedViewModel>> CompanyNewsFeed(string companyGuid, string userId)
        {
            return new DraleNixService(apiHost, companyGuid).OperatorNews(userId);
        }
    }
}
