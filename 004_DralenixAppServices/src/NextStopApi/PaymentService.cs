/*
 * Calls the payment endpoints under api/v1/payment with Flurl. Each method appends its route to
 * baseUrl, sets the identifier header, attaches analytics through AddBHAnalytics, and then posts
 * or gets JSON. Ticket payment success and failure are reported per provider, and the SumUp
 * methods fix the provider name. An HTTP error is rethrown as a plain Exception whose message is
 * the response body; any other error becomes a new Exception carrying only the original message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dralenix.App.Services.Extensions;
using Dralenix.App.Services.Models.ApiV2.Request;
using Flurl;
using Flurl.Http;
using Dralenix.App.Services.Models.ApiV2.Response;
using Newtonsoft.Json;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.Services.NextStopApi
{
    public class PaymentService
    {
        readonly string baseUrl;
        readonly string appIdentifier;
        /// <summary>
        /// Public and writable, so analytics can be set or swapped after construction;
        /// AddBHAnalytics receives whatever this field holds, including null.
        /// </summary>
        public Analytics BHAnalytics;
        const string Prefix = "api/v1/payment";
        public PaymentService(string baseUrl, string appIdentifier, Analytics bhAnalytics = null)
        {
            this.baseUrl = baseUrl;
            this.appIdentifier = appIdentifier;
            this.BHAnalytics = bhAnalytics;
        }

        /// <summary>
        /// This constructor leaves appIdentifier null, and every request still passes that null to
        /// WithHeader.
        /// </summary>
        public PaymentService(string baseUrl, Analytics bhAnalytics = null)
        {
            this.baseUrl = baseUrl;
            this.BHAnalytics = bhAnalytics;
        }

        /// <summary>
        /// Posts the driver, currency, payment reference and extra info to the provider's Failed
        /// route, with no bearer token; for provider SumUp and fare 42 the path is
        /// api/v1/payment/Ticket/42/SumUp/Failed.
        /// </summary>
        public async Task PaymentByPaymentProviderError(string paymentProvider, int ticketFareId, string driverId, string paymentRef, string currency, Dictionary<string, string> additionalInfo)
        {
            try
            {
                var post = new TicketPaymentProviderModel(driverId, currency, paymentRef, additionalInfo);
                var q = JsonConvert.SerializeObject(post);
                var route = $"{Prefix}/Ticket/{ticketFareId}/{paymentProvider}/Failed";
                
                // Passing false leaves the slashes in the route unencoded, so the route becomes
                // several path segments rather than one.
                await baseUrl
                              .AppendPathSegment(route
                              , false)
                             .WithHeader("identifier", appIdentifier)
                             .AddBHAnalytics(BHAnalytics)
                             .PostJsonAsync(post);
            }
            catch (FlurlHttpException ex)
            {
                // The status code is not kept; callers see only the server's response text as the
                // message.
                throw new Exception(await ex.GetResponseStringAsync());
            }
            catch (Exception ex)
            {
                // Wrapping keeps only the message, so the original exception type, inner exception
                // and stack trace do not reach the caller.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sends the same body and headers as the failure call, but to the route without the Failed
        /// segment, e.g. api/v1/payment/Ticket/42/SumUp.
        /// </summary>
        public async Task PaymentByPaymentProvider(string paymentProvider, int ticketFareId, string driverId, string paymentRef, string currency, Dictionary<string,string> additionalInfo)
        {
            try
            {
                var post = new TicketPaymentProviderModel(driverId, currency, paymentRef, additionalInfo);
                var q = JsonConvert.SerializeObject(post);
                var route = $"{Prefix}/Ticket/{ticketFareId}/{paymentProvider}";


                await baseUrl
                              .AppendPathSegment(route
                              , false)
                             .WithHeader("identifier", appIdentifier)
                             .AddBHAnalytics(BHAnalytics)
                             .PostJsonAsync(post);
            }
            catch (FlurlHttpException ex)
            {
                throw new Exception(await ex.GetResponseStringAsync());
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// A GET on the bare prefix, and the only call in this class that sends a bearer token; the
        /// JSON reply is deserialized into PaymentApiModel.
        /// </summary>
        public async Task<PaymentApiModel> InitiatePayment(string authToken)
        {
            try
            {
                return await baseUrl
                              .AppendPathSegment(Prefix, false)
                             .WithOAuthBearerToken(authToken)
                             .WithHeader("identifier", appIdentifier)
                             .AddBHAnalytics(BHAnalytics)
                             .GetJsonAsync<PaymentApiModel>();
            }
            catch(FlurlHttpException ex)
            {
                throw new Exception(await ex.GetResponseStringAsync());
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Thin wrappers that fix the provider segment to SumUp.
        /// </summary>
        public async Task PaymentBySumUpError(int ticketFareId, string driverId, string paymentRef, string currency, Dictionary<string, string> additionalInfo)
        {
            await PaymentByPaymentProviderError("SumUp", ticketFareId, driverId, paymentRef, currency, additionalInfo);            
        }

        public async Task PaymentBySumUp(int ticketFareId, string driverId, string paymentRef, string currency, Dictionary<string, string> additionalInfo)
        {
            await PaymentByPaymentProvider("SumUp", ticketFareId, driverId, paymentRef, currency, additionalInfo);            
        }
    }
}
