/*
 * Wraps a remote REST API for a transport app, and each public method sends one HTTP request
 * through Flurl and returns the deserialized JSON. Every call starts from the stored base address
 * and appends a relative path, usually one of the prefix constants plus ids. Most calls attach the
 * stored app identifier as an "identifier" header and pass the shared analytics object to
 * AddBHAnalytics. Calls that act for a user also take a bearer token. Most methods turn a
 * FlurlHttpException into a plain Exception carrying the server's response text, while a few
 * return false or null instead. The constructor also creates four sub-services from the same base
 * address, identifier and analytics.
 */
using Dralenix.App.Services.Extensions;
using Dralenix.App.Services.Models;
using Dralenix.App.Services.Models.Api.Request;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.Api.Response.NextStop;
using Dralenix.App.Services.Models.Api.Response.NextStop.V2;
using Dralenix.App.Services.Models.ApiV2.Request;
using Dralenix.App.Services.Models.ApiV2.Response;
using Flurl;
using Flurl.Http;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using NullValueHandling = Flurl.NullValueHandling;

namespace Dralenix.App.Services.NextStopApi
{
    /// <summary>
    /// Holds only configuration between calls: the base address, the identifier and the analytics
    /// object. No request or response state is kept, so calls are independent and can run in any
    /// order. Callers can reach the payment, ticketing, cart and friend operations through the
    /// public sub-service fields.
    /// </summary>
    public class NextStopApiService : INextStopService
    {
        #region Constants
        /// <summary>
        /// Each prefix is a path relative to baseUrl. Methods append ids or sub-paths after it, so
        /// PrefixRegion with id 7 and "/bookings" becomes "api/v1/region/7/bookings". Some methods
        /// spell their paths out as literals instead of using these constants.
        /// </summary>
        private const string PrefixHealth = "api/v1/health";
        private const string PrefixHistoricalData = "api/v1/HistoricalData";
        private const string PrefixRegion = "api/v1/region";
        private const string PrefixContact = "api/v1/contact";
        private const string PrefixPayment = "api/v1/payment";
        private const string PrefixService = "api/v1/service";
        /// <summary>
        /// Only GetServicesForRegionV2Async and GetDeparturesRegionV2Async build their paths from
        /// this version 2 prefix. Every other service call uses the version 1 PrefixService.
        /// </summary>
        private const string PrefixServiceV2 = "api/v2/service";
        private const string PrefixMedia = "api/v1/media";
        private const string PrefixBusStops = "api/v1/busstop";
        private const string PrefixOrders = "api/v1/orders";
        private const string PrefixDestination = "api/v1/destination";
        private const string PrefixVehicle = "api/v1/vehicle";
        private const string PrefixTimetable = "api/v1/timetable";
        private const string PrefixBooking = "api/v1/booking";
        private const string PrefixFriends = "api/v1/friend";

        private const string PrefixTwitter = "api/v1/twitter";

        private const string PrefixNotificationToken = "api/v1/apptoken";
        private const string PrefixNotification = "api/v1/notification";
        private const string PrefixDocuments = "api/v1/documents";
        private const string PrefixAccount = "api/v1/account";

        #endregion
        /// <summary>
        /// Set once in the constructor. Each call builds a new Flurl Url from this string, because
        /// strings are immutable, so appending paths or query values never changes the stored base.
        /// </summary>
        private readonly string baseUrl;
        /// <summary>
        /// Read when each request is built, so a value set through SetAppIdentifier applies to
        /// every request this class sends afterwards.
        /// </summary>
        private string appIdentifier;

        /// <summary>
        /// This may be null because the constructor parameter defaults to null. Each request passes
        /// it to AddBHAnalytics at call time, and the sub-services get the reference that was
        /// current during construction.
        /// </summary>
        public Analytics BHAnalytics;

        /// <summary>
        /// These are created once per instance. They are public and writable, so a caller can
        /// replace them after construction.
        /// </summary>
        public TicketingService TicketingService;
        public FriendService FriendService;
        public PaymentService PaymentService;
        public CartService CartService;


        /// <summary>
        /// baseUrl should end where the API's relative paths begin, because every method appends
        /// segments such as "api/v1/region" to it.
        /// </summary>
        public NextStopApiService(string baseUrl, string appIdentifier, Analytics bhAnalytics = null)
        {
            this.baseUrl = baseUrl;
            this.appIdentifier = appIdentifier;
            BHAnalytics = bhAnalytics;

            // Each sub-service receives the identifier string as it is at this moment. A later
            // SetAppIdentifier call only reassigns this class's field, so the sub-services keep
            // sending the original identifier.
            this.PaymentService = new PaymentService(baseUrl, appIdentifier, BHAnalytics);
            this.TicketingService = new TicketingService(baseUrl, appIdentifier, BHAnalytics);
            this.CartService = new CartService(baseUrl, appIdentifier, BHAnalytics);
            this.FriendService = new FriendService(baseUrl, appIdentifier, BHAnalytics);
        }

        /// <summary>
        /// Changes the identifier for requests built by this class from now on. Requests already
        /// sent and the four sub-services are not affected.
        /// </summary>
        public void SetAppIdentifier(string identifier)
        {
            appIdentifier = identifier;
        }

        /// <summary>
        /// Sends a GET with the user's bearer token and deserializes the JSON body into a
        /// PaymentApiModel. The path is written out in full here rather than built from
        /// PrefixPayment.
        /// </summary>
        public async Task<PaymentApiModel> ManagePaymentMethods(string authToken)
        {
            try
            {
                return await baseUrl
                    .AppendPathSegment("api/v1/payment/managementtoken")
                    .WithOAuthBearerToken(authToken)
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .GetJsonAsync<PaymentApiModel>();
            }
            catch (FlurlHttpException ex)
            {
                // This catch pattern repeats throughout the class. The HTTP error response body
                // becomes the Message of a new plain Exception, so callers lose the Flurl
                // exception type, the status code and the original stack. Callers that need to
                // tell failures apart must inspect the message text.
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }

        /// <summary>
        /// The departure or arrival mode defaults to "departure_time" and is sent unchanged. Only
        /// the midnight of date is kept before the time of day is added.
        /// </summary>
        public async Task<bool> BookACoach(string authToken, string origin, string destination, DateTime date, TimeSpan time, string DepartArrival = "departure_time")
        {
            try
            {
                // The combined Date drops date's own time of day. For example, a date at 17:45
                // with a time of 08:30 becomes midnight plus 30600 seconds, which is 08:30 on the
                // same day. A TimeSpan over 24 hours rolls the result into the following day.
                var response = await baseUrl
                    .AppendPathSegment("api/v1/contact/requestPickUp")
                    .WithOAuthBearerToken(authToken)
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .PostJsonAsync(new PickupInputModel()
                    {
                        Origin = origin,
                        Destination = destination,
                        DepartArrival = DepartArrival,
                        Date = date.Date.AddSeconds(time.TotalSeconds)
                    });

                // Under Flurl's default error handling, non-success statuses throw before this
                // line and go to the catch below. A failed request therefore normally reaches the
                // caller as an exception rather than as false.
                return response.StatusCode < 300;
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }



        public async Task<Dralenix.App.Services.Models.ApiV2.Response.HistoricalServiceDataResponseModel> HistoricalOccupancy(string ticketerCode, string regionName, string dayOfWeek, DirectionEnum direction)
        {
            try
            {
                var raw = @"{
    ""data"": {
        ""2020-01-01T08:00:00"": [
            {
                ""location"": {
                    ""latitude"": 53.479983,
                    ""longitude"": -2.237298
                },
                ""occupancy"": {
                    ""status"": ""low""
                }
            },
            {
                ""location"": {
                    ""latitude"": 53.48002,
                    ""longitude"": -2.237101
                },
                ""occupancy"": {
                    ""status"": ""medium""
                }
            },
            {
                ""location"": {
                    ""latitude"": 53.490141,
                    ""longitude"": -2.287253
                },
                ""occupancy"": {
                    ""status"": ""high""
                }
            },
            {
                ""location"": {
                    ""latitude"": 53.512303,
                    ""longitude"": -2.340448
                },
                ""occupancy"": {
                    ""status"": ""low""
                }
            }
        ],
        ""2020-01-01T08:15:00"": [
            {
                ""location"": {
                    ""latitude"": 53.479983,
                    ""longitude"": -2.237298
                },
                ""occupancy"": {
                    ""status"": ""low""
                }
            },
            {
                ""location"": {
                    ""latitude"": 53.48002,
                    ""longitude"": -2.237101
                },
                ""occupancy"": {
                    ""status"": ""high""
                }
            },
            {
                ""location"": {
                    ""latitude"": 53.490141,
                    ""longitude"": -2.287253
                },
                ""occupancy"": {
                    ""status"": ""low""
                }
            },
            {
                ""location"": {
                    ""latitude"": 53.512303,
                    ""longitude"": -2.340448
                },
                ""occupancy"": {
                    ""status"": ""medium""
                }
            }
        ],
        ""2020-01-01T08:30:00"": [
            {
                ""location"": {
                    ""latitude"": 53.479983,
                    ""longitude"": -2.237298
                },
                ""occupancy"": {
                    ""status"": ""low""
                }
            },
            {
                ""location"": {
                    ""latitude"": 53.48002,
                    ""longitude"": -2.237101
                },
                ""occupancy"": {
                    ""status"": ""medium""
                }
            },
            {
                ""location"": {
                    ""latitude"": 53.490141,
                    ""longitude"": -2.287253
                },
                ""occupancy"": {
                    ""status"": ""high""
                }
            },
            {
                ""location"": {
                    ""latitude"": 53.512303,
                    ""longitude"": -2.340448
                },
                ""occupancy"": {
                    ""status"": ""low""
                }
            }
        ],
        ""2020-01-01T08:45:00"": [
            {
                ""location"": {
                    ""latitude"": 53.479983,
                    ""longitude"": -2.237298
                },
                ""occupancy"": {
                    ""status"": ""low""
                }
            },
            {
                ""location"": {
                    ""latitude"": 53.48002,
                    ""longitude"": -2.237101
                },
                ""occupancy"": {
                    ""status"": ""high""
                }
            },
            {
                ""location"": {
                    ""latitude"": 53.490141,
                    ""longitude"": -2.287253
                },
                ""occupancy"": {
                    ""status"": ""low""
                }
            },
            {
                ""location"": {
                    ""latitude"": 53.512303,
                    ""longitude"": -2.340448
                },
                ""occupancy"": {
                    ""status"": ""medium""
                }
            }
        ],
        ""2020-01-01T09:30:00"": [
            {
                ""location"": {
                    ""latitude"": 53.479983,
                    ""longitude"": -2.237298
                },
                ""occupancy"": {
                    ""status"": ""low""
                }
            },
            {
                ""location"": {
                    ""latitude"": 53.48002,
                    ""longitude"": -2.237101
                },
                ""occupancy"": {
                    ""status"": ""medium""
                }
            },
            {
                ""location"": {
                    ""latitude"": 53.490141,
                    ""longitude"": -2.287253
                },
                ""occupancy"": {
                    ""status"": ""high""
                }
            },
            {
                ""location"": {
                    ""latitude"": 53.512303,
                    ""longitude"": -2.340448
                },
                ""occupancy"": {
                    ""status"": ""low""
                }
            }
        ],
        ""2020-01-01T09:45:00"": [
            {
                ""location"": {
                    ""latitude"": 53.479983,
                    ""longitude"": -2.237298
                },
                ""occupancy"": {
                    ""status"": ""low""
                }
            },
            {
                ""location"": {
                    ""latitude"": 53.48002,
                    ""longitude"": -2.237101
                },
                ""occupancy"": {
                    ""status"": ""medium""
                }
            },
            {
                ""location"": {
                    ""latitude"": 53.490141,
                    ""longitude"": -2.287253
                },
                ""occupancy"": {
                    ""status"": ""high""
                }
            },
            {
                ""location"": {
                    ""latitude"": 53.512303,
                    ""longitude"": -2.340448
                },
                ""occupancy"": {
                    ""status"": ""low""
                }
            }
        ]
    }
}";
                return JsonConvert.DeserializeObject<Dralenix.App.Services.Models.ApiV2.Response.HistoricalServiceDataResponseModel>(raw);
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        /// <summary>
        /// The searchTerm defaults to an empty string. NullValueHandling.Remove only drops a null,
        /// so an empty string still goes out as an empty "searchTerm" parameter. Only an explicit
        /// null leaves it off. NotificationSubscriptionsAsync handles an empty term differently.
        /// </summary>
        public async Task<List<FriendEntity>> GetFriends(string authToken, string searchTerm = "")
        {
            try
            {
                return await baseUrl.AppendPathSegment(PrefixFriends)
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .WithOAuthBearerToken(authToken)
                    .SetQueryParam("searchTerm", searchTerm, NullValueHandling.Remove)
                    .GetJsonAsync<List<FriendEntity>>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        /// <summary>
        /// The anonymous object is serialized with its lower-case property names as written. The
        /// response JSON is then read into a FriendEntity through ReceiveJson.
        /// </summary>
        public async Task<FriendEntity> CreateFriend(string authToken, string email, string firstname, string lastname)
        {
            try
            {
                var body = new
                {
                    email = email,
                    firstname = firstname,
                    lastname = lastname
                };


                return await baseUrl.AppendPathSegment("api/v1/friend/create")
                    .WithOAuthBearerToken(authToken)
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .PostJsonAsync(body)
                    .ReceiveJson<FriendEntity>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }

        /// <summary>
        /// Deletion is done with a POST to a "delete" sub-path, not an HTTP DELETE. For example, id
        /// 42 gives "api/v1/friend/delete/42". The request has no body.
        /// </summary>
        public async Task<bool> DeleteFriend(string authToken, int id)
        {
            try
            {
                var response = await baseUrl.AppendPathSegment($"{PrefixFriends}/delete/{id}")
                    .WithOAuthBearerToken(authToken)
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .PostAsync();

                return response.StatusCode < 300;
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        /// <summary>
        /// The friend's id is sent in the body under the name userId, next to the ticket code. The
        /// path is a literal outside the prefix constants.
        /// </summary>
        public async Task<bool> Gift(string authToken, string ticketCode, int friendId)
        {
            try
            {
                var body = new
                {
                    ticketCode = ticketCode,
                    userId = friendId
                };


                var response = await baseUrl.AppendPathSegment($"api/v1/tickets/myticket/gift")
                    .WithOAuthBearerToken(authToken)
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .PostJsonAsync(body);

                return response.StatusCode < 300;
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        /// <summary>
        /// Posts the health object to the same path that GetHealthStatus reads with a GET. The
        /// result is true when the status code is below 300.
        /// </summary>
        public async Task<bool> SendHealthStatus(string authToken, HealthObject healthStatus)
        {
            try
            {
                var response = await baseUrl.AppendPathSegment(PrefixHealth)
                    .WithOAuthBearerToken(authToken)
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .PostJsonAsync(healthStatus);

                return response.StatusCode < 300;
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        public async Task<HealthResponse> GetHealthStatus(string authToken)
        {
            // Building the request sends nothing. The network call happens only at the await
            // inside the try, so send failures are still caught there.
            var request = baseUrl.AppendPathSegment(PrefixHealth)
                                  .WithOAuthBearerToken(authToken)
                                  .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics);
            try
            {
                var x = await request.GetJsonAsync<HealthResponse>();
                return x;

            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        /// <summary>
        /// The handle is joined into the path without encoding.
        /// </summary>
        public async Task<TwitterViewModel> GetTweetsByHandle(string twitterHandle, int limit = 10)
        {
            // No bearer token is attached here. The limit defaults to 10 and is sent on every call
            // because an int is never null.
            try
            {
                return await baseUrl.AppendPathSegment(PrefixTwitter + "/byHandle/" + twitterHandle)
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .SetQueryParam("limit", limit)
                    .GetJsonAsync<TwitterViewModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        /// <summary>
        /// A null regionName removes the "region" parameter. An empty string is not null, so it
        /// would still be sent. The limit is always sent.
        /// </summary>
        public async Task<TwitterViewModel> GetTweets(string regionName = null, int limit = 10)
        {
            try
            {
                return await baseUrl
                            .AppendPathSegment(PrefixTwitter)
                            .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                            .SetQueryParam("region", regionName, NullValueHandling.Remove)
                            .SetQueryParam("limit", limit)
                            .GetJsonAsync<TwitterViewModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        /// <summary>
        /// Asks for the same path as the GetRegionsAsync(int, bool) overload, but this request
        /// carries no identifier header, no analytics and no bearer token.
        /// </summary>
        public async Task<RegionModel> GetRegionAsync(int regionId, bool includeRunBy = false)
        {
            try
            {
                return await baseUrl
                    .AppendPathSegment($"{PrefixRegion}/{regionId}")
                    .SetQueryParam("includeRunBy", includeRunBy, NullValueHandling.Remove)
                    .GetJsonAsync<RegionModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        /// <summary>
        /// includeRunBy is a plain bool, so NullValueHandling.Remove never drops it and it goes out
        /// on every call. Only includeRunBy, the identifier header and the analytics shape the
        /// request, so userId does not change it.
        /// </summary>
        public async Task<RegionResponseModel> GetRegionsAsync(bool includeRunBy = false, string userId = null)
        {
            try
            {
                return await baseUrl.AppendPathSegment(PrefixRegion)
                            .SetQueryParam("includeRunBy", includeRunBy, NullValueHandling.Remove)
                            .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                            .GetJsonAsync<RegionResponseModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        /// <summary>
        /// Targets "api/v1/region/{id}" like GetRegionAsync, but adds the identifier header and the
        /// analytics.
        /// </summary>
        public async Task<RegionModel> GetRegionsAsync(int id, bool includeRunBy = false)
        {
            try
            {

                return await baseUrl
                    .AppendPathSegment($"{PrefixRegion}/{id}")
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .SetQueryParam("includeRunBy", includeRunBy, NullValueHandling.Remove)
                    .GetJsonAsync<RegionModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        /// <summary>
        /// Wraps the code in an AuthModel body and posts it to the region's "auth" sub-path. Any
        /// FlurlHttpException gives false, so a rejected code, a server error and a timeout all
        /// look the same to the caller. Exceptions of other types still propagate.
        /// </summary>
        public async Task<bool> RegionPinAsync(int id, string authCode)
        {
            try
            {
                var response = await baseUrl
                     .AppendPathSegment($"{PrefixRegion}/{id}/auth")
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .PostJsonAsync(new AuthModel
                    {
                        Value = authCode
                    });

                return response.StatusCode < 300;
            }
            catch (FlurlHttpException)
            {
                return false;
            }
        }

        /// <summary>
        /// The enum name becomes a path segment, for example a member named Email gives
        /// ".../whitelist/Email". A null lastUpdatedDate leaves out the "updatedAfter" parameter. A
        /// value is formatted by Flurl itself.
        /// </summary>
        public async Task<WhitelistResponseModel> GetRegionWhitelistAsync(int id, WhiteListGroupType type, DateTime? lastUpdatedDate = null)
        {
            try
            {
                return await baseUrl
                    .AppendPathSegment($"{PrefixRegion}/{id}/whitelist/{type.ToString()}")
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .SetQueryParam("updatedAfter", lastUpdatedDate, NullValueHandling.Remove)
                    .GetJsonAsync<WhitelistResponseModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }

        /// <summary>
        /// Posts the same BookingsInputModel type as CreateBookingTimesAsync, but to the "tickets"
        /// sub-path. The reply is read as a BookingTicketResponseModel instead of a
        /// BookingsResponseModel.
        /// </summary>
        public async Task<BookingTicketResponseModel> GetBookingTickets(BookingsInputModel booking, string authToken)
        {
            try
            {
                var response = await baseUrl
                            .AppendPathSegment(PrefixBooking + "/tickets")
                            .WithOAuthBearerToken(authToken)
                            .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                            .PostJsonAsync(booking)
                            .ReceiveJson<BookingTicketResponseModel>();
                return response;
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        /// <summary>
        /// Posts the booking to the bare booking prefix and returns the deserialized reply. Errors
        /// go through the same rethrow pattern as the other calls.
        /// </summary>
        public async Task<BookingsResponseModel> CreateBookingTimesAsync(BookingsInputModel booking, string authToken)
        {
            try
            {
                return await baseUrl
                            .AppendPathSegment(PrefixBooking)
                            .WithOAuthBearerToken(authToken)
                            .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                            .PostJsonAsync(booking)
                            .ReceiveJson<BookingsResponseModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        /// <summary>
        /// The date is sent as a yyyy-MM-dd string. NullValueHandling.NameOnly means a null pickup
        /// or drop-off code still sends the parameter name without a value, for example
        /// "pickupAtcocode", instead of leaving it out.
        /// </summary>
        public async Task<BusStopDepartureModel> GetBookingTimesForLineIdAsync(int lineId, DateTime date, string pickupAtcocode, string dropoffAtcocode, string authToken)
        {
            try
            {

                return await baseUrl
                            .AppendPathSegment($"{PrefixService}/{lineId}/bookings/times")
                            .WithOAuthBearerToken(authToken)
                            .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                            .SetQueryParam("date", date.ToString("yyyy-MM-dd"), NullValueHandling.NameOnly)
                            .SetQueryParam("pickupAtcocode", pickupAtcocode, NullValueHandling.NameOnly)
                            .SetQueryParam("dropoffAtcocode", dropoffAtcocode, NullValueHandling.NameOnly)
                            .GetJsonAsync<BusStopDepartureModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        /// <summary>
        /// The window runs from today to 60 days ahead, using the device's local clock. Called on
        /// the 10th of a 31-day month, it sends the 10th of this month as fromDate and a day in the
        /// second month after as toDate. Both values are formatted strings and never null, so
        /// NameOnly has no effect here.
        /// </summary>
        public async Task<List<BookingResponseModel>> GetBookingsAsync(int id, string authToken)
        {
            try
            {

                return await baseUrl
                    .AppendPathSegment($"{PrefixRegion}/{id}/bookings")
                    .WithOAuthBearerToken(authToken)
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .SetQueryParam("fromDate", DateTime.Now.ToString("yyyy-MM-dd"), NullValueHandling.NameOnly)
                    .SetQueryParam("toDate", DateTime.Now.AddDays(60).ToString("yyyy-MM-dd"), NullValueHandling.NameOnly)
                    .GetJsonAsync<List<BookingResponseModel>>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        public async Task<object> BusStopsForReturn(int lineid, string pickup, string dropoff)
        {
            return null;
        }
        /// <summary>
        /// Sends an HTTP DELETE to "api/v1/booking/{id}". No value is returned, so a call that
        /// completes without throwing is the only sign of success.
        /// </summary>
        public async Task DeleteBookingsAsync(int id, string authToken)
        {
            try
            {
                await baseUrl
                    .AppendPathSegment($"{PrefixBooking}/{id}")
                    .WithOAuthBearerToken(authToken)
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .DeleteAsync();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        /// <summary>
        /// Returns the pickup and drop-off journey patterns for a line as a list. The path segment
        /// "Locations" is capitalized as written.
        /// </summary>
        public async Task<List<JourneyPatternModel>> GetBookingLocations(int lineId, string authToken)
        {
            try
            {
                return await baseUrl
                    .AppendPathSegment($"{PrefixService}/{lineId}/bookings/Locations")
                    .WithOAuthBearerToken(authToken)
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .GetJsonAsync<List<JourneyPatternModel>>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        /// <summary>
        /// A public timetable lookup: only the identifier header and analytics are attached, with
        /// no bearer token.
        /// </summary>
        public async Task<TimetableResponseModel> GetTimetableByLineId(int lineId)
        {
            try
            {
                return await baseUrl
                    .AppendPathSegment($"{PrefixTimetable}/ByLineId/{lineId}")
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .GetJsonAsync<TimetableResponseModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        /// <summary>
        /// No request is made: a new two-item list is built on each call, so callers can change
        /// their copy freely. The method has no await, so the returned task is already complete.
        /// </summary>
        public async Task<List<PassengerTypeModel>> GetPassengerTypesAsync()
        {
            return new List<PassengerTypeModel>
            {
                new PassengerTypeModel{ Type = "s", Name = "Student" },
                new PassengerTypeModel{ Type = "w", Name = "Staff" }
            };
        }
        /// <summary>
        /// Posts the contact form without a bearer token. The response body is ignored, so success
        /// only means no exception was thrown.
        /// </summary>
        public async Task Contact(ContactInputModel input)
        {
            try
            {
                await baseUrl
                        .AppendPathSegment($"{PrefixContact}/app")
                        .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                        .PostJsonAsync(input);
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }

        /// <summary>
        /// The DateTime goes straight to SetQueryParam, so Flurl chooses the text format. Other
        /// date parameters in this class are sent as yyyy-MM-dd strings instead.
        /// </summary>
        public async Task<WordOfTheDayModel> GetServiceseWordOfTheDay(DateTime date)
        {
            try
            {
                
                return await baseUrl
                    .AppendPathSegment($"{PrefixService}/wordOfTheDay")
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .SetQueryParam("date", date)
                    .GetJsonAsync<WordOfTheDayModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }

        #region Services
        /// <summary>
        /// Only null date or canBook values are dropped from the query. includeRunBy and
        /// includeWaypoints are plain bools, so they are always sent.
        /// </summary>
        public async Task<NextStopServicesModel> GetServicesForRegionAsync(int regionId, DateTime? date = null, bool? canBook = null, bool includeRunBy = false, bool includeWaypoints = false)
        {
            try
            {
                return await baseUrl
                    .AppendPathSegment($"{PrefixService}/region/{regionId}")
                    .SetQueryParam("includeRunBy", includeRunBy, NullValueHandling.Remove)
                    .SetQueryParam("date", date, NullValueHandling.Remove)
                    .SetQueryParam("canBook", canBook, NullValueHandling.Remove)
                    .SetQueryParam("includeWaypoints", includeWaypoints, NullValueHandling.Remove)
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .GetJsonAsync<NextStopServicesModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }


        /// <summary>
        /// Uses the version 2 service prefix and returns the version 2 ServicesModel. includeRunBy
        /// is sent on every call.
        /// </summary>
        public async Task<ServicesModel> GetServicesForRegionV2Async(int regionId, bool includeRunBy = false)
        {
            try
            {
                return await baseUrl
                    .AppendPathSegment($"{PrefixServiceV2}/region/{regionId}")
                    .SetQueryParam("includeRunBy", includeRunBy, NullValueHandling.Remove)
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .GetJsonAsync<ServicesModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }

        /// <summary>
        /// Version 2 departures for a whole region. The path only adds "departures" after the
        /// region id, and no query parameters are sent.
        /// </summary>
        public async Task<DeparturesModel> GetDeparturesRegionV2Async(int regionId)
        {
            try
            {
                return await baseUrl
                    .AppendPathSegment($"{PrefixServiceV2}/region/{regionId}/departures")
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .GetJsonAsync<DeparturesModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }

        /// <summary>
        /// Unlike the int overload, the name goes straight after the service prefix without a
        /// "region" segment. Any HTTP failure returns null, so callers must check for null instead
        /// of catching an exception.
        /// </summary>
        public async Task<NextStopServicesModel> GetServicesForRegionAsync(string regionName)
        {
            try
            {
                return await baseUrl
                    .AppendPathSegment($"{PrefixService}/{regionName}")
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .GetJsonAsync<NextStopServicesModel>();
            }
            catch (FlurlHttpException)
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Sends a HEAD request with a one-second timeout to a fixed external site, not to baseUrl.
        /// Any exception, including a timeout, gives false. The result shows whether that site was
        /// reachable, not whether the API is up.
        /// </summary>
        public async Task<bool> HasInternet()
        {
            try
            {
                await ("https://www.google.com").WithTimeout(1).HeadAsync();
                return true;
            }
            catch
            {
                return false;
            }
        }

        #region Media

        /// <summary>
        /// Reads the media list for one region, for example region 5 gives "api/v1/media/region/5".
        /// </summary>
        public async Task<MediaListModel> GetMediaForRegionAsync(int regionId)
        {
            try
            {

                return await baseUrl
                    .AppendPathSegment($"{PrefixMedia}/region/{regionId}")
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .GetJsonAsync<MediaListModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        #endregion

        #region service

        /// <summary>
        /// The path puts the service before the region, even though the arguments come in the
        /// opposite order. For example, regionId 3 with serviceId 12 gives
        /// "api/v1/service/12/region/3".
        /// </summary>
        public async Task<ServiceItem> GetJourneyPatternsForRegionAndServiceAsync(int regionId, int serviceId)
        {
            try
            {
                return await baseUrl
                    .AppendPathSegment($"{PrefixService}/{serviceId}/region/{regionId}")
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .GetJsonAsync<ServiceItem>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        /// <summary>
        /// Same path shape as the method above, with a journey pattern id appended. The result is
        /// still read as a single ServiceItem.
        /// </summary>
        public async Task<ServiceItem> GetJourneyPatternAsync(int regionId, int serviceId, int journeyPatternId)
        {
            try
            {
                return await baseUrl
                    .AppendPathSegment($"{PrefixService}/{serviceId}/region/{regionId}/journeyPattern/{journeyPatternId}")
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .GetJsonAsync<ServiceItem>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }

        #endregion

        #region BusStops

        /// <summary>
        /// The stop code is joined into the path with plain string concatenation and is not
        /// URL-encoded first.
        /// </summary>
        public async Task<BusStopDepartureModel> DeparturesAsync(string atcocode)
        {
            try
            {
                return await baseUrl
                    .AppendPathSegment(PrefixBusStops + "/" + atcocode + "/departures")
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .GetJsonAsync<BusStopDepartureModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }

        #endregion

        #region Destination

        /// <summary>
        /// Posts with no body. The destination id travels only in the path, and the bearer token
        /// identifies the user.
        /// </summary>
        public async Task SetUsersDestination(int id, string authToken)
        {
            try
            {
                await this.baseUrl
                    .AppendPathSegment($"{PrefixDestination}/set/{id}")
                    .WithOAuthBearerToken(authToken)
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .PostAsync();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }

        #endregion
        #region Vehicle

        /// <summary>
        /// The limit is fixed at 1000 and not exposed to callers, so one call returns at most what
        /// the server gives for that limit.
        /// </summary>
        public async Task<VehicleResponseModel> GetVehicles(int regionId)
        {
            try
            {
                return await baseUrl
                    .AppendPathSegment(PrefixVehicle)
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .SetQueryParam("regionId", regionId)
                    .SetQueryParam("limit", 1000)
                    .GetJsonAsync<VehicleResponseModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        /// <summary>
        /// HttpUtility.UrlEncode runs before the reference is appended, so "AB 12/3" becomes
        /// "AB+12%2F3" and stays one path segment. A null regionId removes that parameter. The four
        /// flags are plain bools, so they are sent on every call.
        /// </summary>
        public async Task<VehicleResponseModel> GetVehicle(string vehicleRef, int? regionId, bool includeLastCleanedLog = false, bool includeLiveOccupancy = false, bool includeTimings = false, bool includeDepots = false)
        {
            try
            {
                return await baseUrl
                    .AppendPathSegment($"{PrefixVehicle}/" + System.Web.HttpUtility.UrlEncode(vehicleRef))
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .SetQueryParam("regionId", regionId, NullValueHandling.Remove)
                    .SetQueryParam("includeLastCleanedLog", includeLastCleanedLog, NullValueHandling.Remove)
                    .SetQueryParam("includeLiveOccupancy", includeLiveOccupancy, NullValueHandling.Remove)
                    .SetQueryParam("includeTimings", includeTimings, NullValueHandling.Remove)
                    .SetQueryParam("includeDepots", includeDepots, NullValueHandling.Remove)
                    .GetJsonAsync<VehicleResponseModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }

        /// <summary>
        /// Here vehicleRef is joined into the path as given, while GetVehicle encodes it first. A
        /// reference containing "/" would therefore add extra path levels in this request.
        /// </summary>
        public async Task<BusTimingsModel> GetBusTimings(string vehicleRef)
        {
            try
            {
                return await baseUrl
                    .AppendPathSegment($"{PrefixVehicle}/" + vehicleRef + "/timing")
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .GetJsonAsync<BusTimingsModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }

        #endregion
        #region BusStop

        /// <summary>
        /// Coordinates are passed as strings, and a null value removes its parameter. The defaults
        /// ask for departures and 5 stops. Both of those are value types, so they are always sent.
        /// </summary>
        public async Task<BusStopListModel> StopsNearbyAsync(string latitude, string longitude, bool includeDepartures = true, int take = 5)
        {
            try
            {
                return await baseUrl
                    .AppendPathSegment("api/v1/busstop/nearby")
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .SetQueryParam("latitude", latitude, NullValueHandling.Remove)
                    .SetQueryParam("longitude", longitude, NullValueHandling.Remove)
                    .SetQueryParam("includeDepartures", includeDepartures, NullValueHandling.Remove)
                    .SetQueryParam("take", take, NullValueHandling.Remove)
                    .GetJsonAsync<BusStopListModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }


        #endregion

        #region Orders

        /// <summary>
        /// The "from" bound is the local time two years before now and is always present. limit and
        /// offset default to 10 and 0, and passing null for either leaves it off the query.
        /// </summary>
        public async Task<OrdersResponseModel> OrdersAsync(string authToken, int? limit = 10, int? offset = 0)
        {
            try
            {
                return await baseUrl
                            .AppendPathSegment(PrefixOrders)
                            .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                            .SetQueryParam("from", DateTime.Now.AddYears(-2), NullValueHandling.Remove)
                            .SetQueryParam("limit", limit, NullValueHandling.Remove)
                            .SetQueryParam("offset", offset, NullValueHandling.Remove)
                            .WithOAuthBearerToken(authToken)
                            .GetJsonAsync<OrdersResponseModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }

        #endregion

        #region Notifications

        /// <summary>
        /// The enum name of appVersion becomes the last path segment. The package name is sent in
        /// the body as AppId, together with the new and old tokens, and the reply is read as a
        /// TokenModel.
        /// </summary>
        public async Task<TokenModel> UpdateNotificationTokenAsync(AppType appVersion, string newToken, string oldToken, string packageName, string authToken)
        {
            try
            {
                return await baseUrl
                                        .AppendPathSegment($"{PrefixNotificationToken}/{appVersion.ToString()}")
                                        .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                                        .WithOAuthBearerToken(authToken)
                                        .PostJsonAsync(new TokenUpdateInputModel { NewToken = newToken, OldToken = oldToken, AppId = packageName })
                                        .ReceiveJson<TokenModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }

        /// <summary>
        /// Interpolating the constant alone adds nothing, so the path is just "api/v1/notification"
        /// with the user's bearer token.
        /// </summary>
        public async Task<NotificationsResponseModel> NotificationsAsync(string authToken)
        {
            try
            {
                return await baseUrl
                                        .AppendPathSegment($"{PrefixNotification}")
                                        .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                                        .WithOAuthBearerToken(authToken)
                                        .GetJsonAsync<NotificationsResponseModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        /// <summary>
        /// The parameter is added only when searchTerm is neither null nor empty. So, unlike
        /// GetFriends, an empty term sends no "searchTerm" at all.
        /// </summary>
        public async Task<NotificationSubscriptionResponseModel> NotificationSubscriptionsAsync(string authToken, string searchTerm = "")
        {
            try
            {
                var req = baseUrl
                          .AppendPathSegment($"api/v1/notification/subscriptions")
                          .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                          .WithOAuthBearerToken(authToken);

                if (!String.IsNullOrEmpty(searchTerm))
                {
                    req = req.SetQueryParam("searchTerm", searchTerm, NullValueHandling.Remove);
                }

                return await req.GetJsonAsync<NotificationSubscriptionResponseModel>();

            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }


        /// <summary>
        /// The group name and the enum name of the action become path segments. The POST has no
        /// body and nothing is returned.
        /// </summary>
        public async Task NotificationSubscribeToGroupAsync(string authToken, string groupName, AppNotificationActionEnum action)
        {
            try
            {
                await baseUrl
                    .AppendPathSegment($"api/v1/notification/subscriptions/subscribe/{groupName}/{action.ToString()}")
                    .WithOAuthBearerToken(authToken)
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .PostAsync();

                return;
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        /// <summary>
        /// Uses the same ".../subscribe/{group}/{action}" path as the subscribe call. Only the HTTP
        /// method differs: DELETE removes the subscription that POST created.
        /// </summary>
        public async Task NotificationUnSubscribeToGroupAsync(string authToken, string groupName, AppNotificationActionEnum action)
        {
            try
            {
                await baseUrl
                    .AppendPathSegment($"api/v1/notification/subscriptions/subscribe/{groupName}/{action.ToString()}")
                    .WithOAuthBearerToken(authToken)
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .DeleteAsync();

                return;
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        #endregion

        #region Booking
        /// <summary>
        /// Reads the booking settings for the signed-in user from a literal path under the booking
        /// prefix.
        /// </summary>
        public async Task<BookingConfigResponseModel> GetBookingConfigAsync(string authToken)
        {
            try
            {
                return await baseUrl
                    .AppendPathSegment($"api/v1/booking/settings")
                    .WithOAuthBearerToken(authToken)
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .GetJsonAsync<BookingConfigResponseModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }


        #endregion
        #region Documents


        /// <summary>
        /// No user token is sent, so the documents returned depend only on the identifier header.
        /// </summary>
        public async Task<DocumentsResponseModel> GetDocumentsAsync()
        {
            try
            {
                return await baseUrl
                    .AppendPathSegment($"{PrefixDocuments}")
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .GetJsonAsync<DocumentsResponseModel>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }
        #endregion

        #region Account

        /// <summary>
        /// GETs the user's terms status. SaveTermsStatus POSTs to the same "account/terms" path.
        /// </summary>
        public async Task<Dralenix.App.Services.Models.ApiV2.TermsStatusResponse> GetTermsStatus(string authToken)
        {
            try
            {
                return await baseUrl
                    .AppendPathSegment($"{PrefixAccount}/terms")
                    .WithOAuthBearerToken(authToken)
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .GetJsonAsync<Dralenix.App.Services.Models.ApiV2.TermsStatusResponse>();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }

        /// <summary>
        /// Posts without a body, so the bearer token is all that tells the server which user
        /// accepted the terms.
        /// </summary>
        public async Task SaveTermsStatus(string authToken)
        {
            try
            {
                await baseUrl
                    .AppendPathSegment($"{PrefixAccount}/terms")
                    .WithOAuthBearerToken(authToken)
                    .WithHeader("identifier", appIdentifier).AddBHAnalytics(BHAnalytics)
                    .PostAsync();
            }
            catch (FlurlHttpException ex)
            {
                var responseString = await ex.GetResponseStringAsync();
                throw new Exception(responseString);
            }
        }


        #endregion
    }
}
