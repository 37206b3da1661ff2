/*
 * Generic version of ResultModel that also deserializes a successful body into Result of type T.
 * On failure it returns the response's RequestMessage as Request. Unlike ResultModel, the catch
 * does not return. It only sets a coded message and falls through to the shared failure result, so
 * ResponseCode keeps the real status. Failure bodies are parsed as DraleNixService.ResultMessage
 * whatever the status, as long as there is content. The fallback message is used only when Content
 * is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace Dralenix.App.Services.Models.Api
{
    public class ResultWithResponseModel<T>
    {
        public T Result { get; set; }
        public bool Success { get; set; }
        public List<string> Messages { get; set; }
        public HttpStatusCode ResponseCode { get; set; }

        /// <summary>
        /// Only ReturnResult can set this, and it does so only on the failure result, so successful
        /// results leave it null.
        /// </summary>
        public HttpRequestMessage Request { get; private set; }


        internal static ResultWithResponseModel<T> ReturnResult(HttpResponseMessage response, string defaultErrorMessage = "")
        {
            string r = string.Empty;
            DraleNixService.ResultMessage message;
            try
            {
                if (response.IsSuccessStatusCode)
                {
                    r = response.Content.ReadAsStringAsync().Result;
                    // An empty success body still counts as success, with Result left as
                    // default(T).
                    if (!string.IsNullOrEmpty(r))
                        return new ResultWithResponseModel<T> { Success = true, Result = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(r), ResponseCode = response.StatusCode };
                    return new ResultWithResponseModel<T> { Success = true, ResponseCode = response.StatusCode };
                }

                // This branch and the next one run the same statements. The status split only
                // decides which branch reads the content.
                if (response != null && response.Content != null && (int)response.StatusCode < 500)
                {
                    r = response.Content.ReadAsStringAsync().Result;
                    message = Newtonsoft.Json.JsonConvert.DeserializeObject<DraleNixService.ResultMessage>(r);
                }
                else if (response != null && response.Content != null)
                {
                    r = response.Content.ReadAsStringAsync().Result;
                    message = Newtonsoft.Json.JsonConvert.DeserializeObject<DraleNixService.ResultMessage>(r);
                }
                else
                {

                    // Reached only when Content is null. For a 404 with no default, the text ends
                    // "Code: 201-404".
                    message = new DraleNixService.ResultMessage
                    {
                        Message = string.IsNullOrEmpty(defaultErrorMessage) ?
                                    $"Cannot make this request at this time. Please try again later. Code: 201-{(int)response.StatusCode}"
                                    : defaultErrorMessage
                    };
                }
            }
            catch (Exception)
            {
                // There is no return here, so control continues to the shared failure result
                // below.
                message = new DraleNixService.ResultMessage
                {
                    Message = $"Cannot make this request at this time. Please try again later. Code: 234"
                };
            }

            // Messages follows the same rules as ResultModel: one comma-joined string per
            // ModelState key, else Message, else ReasonPhrase when the deserialized message is
            // null.
            return new ResultWithResponseModel<T>
            {
                Success = false,
                Messages = message != null ? message.ModelState != null && message.ModelState != null && message.ModelState.Count > 0 ?

                                                    message.ModelState
                                                            .Select(x => string.Join(",", x.Value))
                                                            .ToList()
                                                            :
                                                            new List<string> { message.Message }
                                                            :
                                                            new List<string> { response.ReasonPhrase },
                ResponseCode = response.StatusCode,
                Request = response.RequestMessage
            };
        }

    }    

}
