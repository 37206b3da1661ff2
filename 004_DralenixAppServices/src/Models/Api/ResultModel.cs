/*
 * Turns an HttpResponseMessage into a flat Success, Messages and ResponseCode result without
 * deserializing any body on success. Failed responses below 500 have their body read as
 * DraleNixService.ResultMessage, and statuses of 500 or more get a caller-supplied or coded
 * fallback message. Any exception along the way is swallowed and replaced with a fixed coded
 * message and InternalServerError, so callers always get a ResultModel back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace Dralenix.App.Services.Models.Api
{
    public class ResultModel
    {
        public bool Success { get; set; }
        public List<string> Messages { get; set; }
        public HttpStatusCode ResponseCode { get; set; }


        internal static ResultModel ReturnResult(HttpResponseMessage response, string defaultErrorMessage = "")
        {
            try
            {
                // IsSuccessStatusCode covers 200 to 299, and on that path Messages is left null.
                if (response.IsSuccessStatusCode)
                    return new ResultModel { Success = true, ResponseCode = response.StatusCode };

                DraleNixService.ResultMessage message = null;
                if (response != null && response.Content != null && (int)response.StatusCode < 500)
                {
                    // Reading .Result blocks the calling thread until the body has been read, and
                    // a body that is not valid JSON throws into the catch below.
                    message = Newtonsoft.Json.JsonConvert.DeserializeObject<DraleNixService.ResultMessage>(response.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    // With no default message, a 503 response produces the text ending "Code:
                    // 209-503".
                    message = new DraleNixService.ResultMessage
                    {
                        Message = string.IsNullOrEmpty(defaultErrorMessage) ?
                                    $"Cannot make this request at this time. Please try again later. Code: 209-{(int)response.StatusCode}"
                                    : defaultErrorMessage
                    };
                }

                // Each ModelState entry becomes one message, made by joining that key's values
                // with commas, so two keys give two strings. Without ModelState entries the single
                // Message is used, and if the body deserialized to null the response's
                // ReasonPhrase is used instead.
                return new ResultModel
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
                    ResponseCode = response.StatusCode
                };
            }
            catch (Exception)
            {
                // This also covers malformed JSON, so the real status code is replaced with
                // InternalServerError here.
                return new ResultModel
                {
                    Success = false,
                    Messages = new List<string> { "Cannot make this request at this time. Please try again later. Code: 294" },
                    ResponseCode = HttpStatusCode.InternalServerError
                };
            }
        }
    }
}
