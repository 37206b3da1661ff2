using System.Collections.Generic;
using Dralenix.App.Services.Base;

namespace Dralenix.App.Services
{
    /// <summary>
    /// Client for the Dralenix portal API: every route of Constants.Urls is joined to the base
    /// address, and the company key is sent with each request.
    /// </summary>
    public partial class DraleNixService : BaseService
    {
        readonly string baseUrl;
        readonly string key;

        /// <summary>
        /// Error body of a refused call: the server's message and, per field, its messages.
        /// </summary>
        public class ResultMessage
        {
            public string Message { get; set; }
            public Dictionary<string, List<string>> ModelState { get; set; }
        }

        public DraleNixService(string baseUrl, string key, Analytics bhAnalytics = null) : base(bhAnalytics)
        {
            this.baseUrl = baseUrl;
            this.key = key;
        }
    }
}
