/*
 * Sends HTTP requests for derived service classes and returns the raw HttpResponseMessage. Each
 * request method builds a new HttpClient from one of three factories, then sends a GET, a JSON
 * POST or a multipart POST. The factories differ in the Accept header, the api-key value and
 * whether analytics and user-agent headers are added. Any exception while building or sending is
 * caught and becomes an empty response with status 500, so callers check the status code instead
 * of catching.
 */
namespace Dralenix.App.Services.Base
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;

    using System.Text;
    using System.Threading.Tasks;
    using Newtonsoft.Json;

    public abstract class BaseService
    {
        /// <summary>
        /// May be null, in which case WebClient adds no analytics headers; it is read on every
        /// WebClient call, so later item changes reach later requests.
        /// </summary>
        public Analytics BHAnalytics;
        public BaseService(Analytics bhAnalytics = null)
        {
            this.BHAnalytics = bhAnalytics;
        }

        internal async Task<HttpResponseMessage> GetXml(string url)
        {
            try
            {
                // Passing false makes the Accept header application/xml; the analytics headers are
                // still added.
                var newClient = WebClient(false);

                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);

                return await newClient.SendAsync(request);
            }
            catch (Exception ex)
            {
                // Reached on errors such as a network failure or a relative url, since these
                // clients have no base address; the 500 response carries no content.
                return new HttpResponseMessage() { StatusCode = HttpStatusCode.InternalServerError };
            }
        }

        public async Task<HttpResponseMessage> Get(string url)
        {
            try
            {
                var newClient = WebClient();

                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);

                return await newClient.SendAsync(request);
            }
            catch (Exception ex)
            {
                return new HttpResponseMessage() { StatusCode = HttpStatusCode.InternalServerError };
            }
        }

        internal async Task<HttpResponseMessage> PostKiosk(string url, object model)
        {
            try
            {
                var newClient = WebClientKiosk();
                // A null model sends an empty body that is still labelled application/json.
                HttpContent httpContent = new StringContent(model != null ? JsonConvert.SerializeObject(model) : "", Encoding.UTF8, "application/json");
                return await newClient.PostAsync(url, httpContent);
            }
            catch (Exception ex)
            {
                return new HttpResponseMessage() { StatusCode = HttpStatusCode.InternalServerError };
            }
        }

        internal async Task<HttpResponseMessage> Post(string url, object model, Dictionary<string, string> userAgents=null)
        {
            try
            {
                var newClient = WebClient(true, userAgents);
                HttpContent httpContent = new StringContent(model != null ? JsonConvert.SerializeObject(model) : "", Encoding.UTF8, "application/json");
                return await newClient.PostAsync(url, httpContent);
            }
            catch (Exception ex)
            {
                return new HttpResponseMessage() { StatusCode = HttpStatusCode.InternalServerError };
            }
        }

        internal async Task<HttpResponseMessage> PostMultipart(string url, byte[] file, string name = "post", string fileName = "postUpload.jpg")
        {
            try
            {
                var newClient = WebClientStandard();

                using (var multipartFormDataContent = new MultipartFormDataContent())
                {
                    // The whole array becomes one form part under the given field and file name; a
                    // null array makes MemoryStream throw, which ends in the 500 response.
                    multipartFormDataContent.Add(new StreamContent(new MemoryStream(file)), name, fileName);

                    // Awaiting inside the using block keeps the content alive until the post
                    // completes.
                    return await newClient.PostAsync(url, multipartFormDataContent);
                }
            }
            catch (Exception ex)
            {
                return new HttpResponseMessage() { StatusCode = HttpStatusCode.InternalServerError };
            }
        }

        /// <summary>
        /// Copies from the stream's current position to its end; the stream is neither rewound nor
        /// closed.
        /// </summary>
        internal byte[] ReadBytes(Stream input)
        {
            using (var ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }

        internal HttpClient WebClient(bool json = true, Dictionary<string, string> userAgents = null)
        {
            var client = new HttpClient();

            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(json ? "application/json" : "application/xml"));
            client.DefaultRequestHeaders.Add("api-key", "YOUR_API_KEY");

            if (BHAnalytics != null && BHAnalytics.Items != null)
            {
                // Each item becomes a header with the BHA- prefix; a key that is not a valid
                // header name makes Add throw out of WebClient, and the calling request method
                // turns that into the 500 response.
                foreach (var kvp in BHAnalytics.Items)
                {
                    client.DefaultRequestHeaders.Add("BHA-" + kvp.Key, kvp.Value);
                }
            }

            if(userAgents!=null && userAgents.Count>0)
            {
                foreach (var userAgent in userAgents)
                {
                    try
                    {
                        // Spaces are stripped from the key because product tokens cannot contain
                        // them, e.g. "My App" with "2.1" gives "MyApp/2.1"; an entry that still
                        // fails to parse is skipped by the empty catch so the rest are still
                        // added.
                        var productInfo = new ProductInfoHeaderValue(new ProductHeaderValue(userAgent.Key.Replace(" ",""), userAgent.Value));
                        client.DefaultRequestHeaders.UserAgent.Add(productInfo);
                    }
                    catch { }
                }
            }

                return client;
        }

        internal HttpClient WebClientKiosk(bool json = true)
        {
            var client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            client.DefaultRequestHeaders.Add("api-key", "YOUR_KIOSK_API_KEY");
            return client;
        }


        internal HttpClient WebClientStandard()
        {
            // Only api-key is set here: no Accept header and no analytics headers.
            return new HttpClient() { DefaultRequestHeaders = { { "api-key", "YOUR_API_KEY" } } };
        }
    }
}
