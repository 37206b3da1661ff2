// Stand-in of the Dralenix portal server, the NextStop API and Google's directions and places:
// starts the minimal API on the given address, checks the api-key header of every portal request
// and maps the routes the apps call (004 Constants/Urls.cs, 004 NextStopApi/, Google's web services).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Backend
{
    public static class Server
    {
        public static void Main(string[] args)
        {
            var urls = args.SkipWhile(a => a != "--urls").Skip(1).FirstOrDefault() ?? "http://127.0.0.1:5000";
            Start(urls, Path.Combine(AppContext.BaseDirectory, "data"), args).WaitForShutdown();
        }

        /// <summary>
        /// Loads the seed data of dataFolder and serves it on url (e.g. http://127.0.0.1:5123);
        /// returns once the server listens. args may carry host settings (e.g. Kestrel's certificate).
        /// </summary>
        public static WebApplication Start(string url, string dataFolder, params string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();
            var store = Store.Load(dataFolder);

            app.Use(async (context, next) =>
            {
                // The NextStop API checks its own identifier header and Google its key.
                if (!context.Request.Path.StartsWithSegments("/paymentpage") && !context.Request.Path.StartsWithSegments("/images") && !context.Request.Path.StartsWithSegments("/api/v1") && !context.Request.Path.StartsWithSegments("/maps")
                    && !store.Portal.ApiKeys.Contains((string)context.Request.Headers["api-key"]))
                {
                    await Api.Error(401, "Authorization has been denied for this request.").ExecuteAsync(context);
                    return;
                }
                await next();
            });

            AccountRoutes.Map(app, store);
            SocialRoutes.Map(app, store);
            TicketRoutes.Map(app, store);
            CartRoutes.Map(app, store);
            StopRoutes.Map(app, store);
            BusRoutes.Map(app, store);
            OfferRoutes.Map(app, store);
            NextStopRoutes.Map(app, store);
            GoogleRoutes.Map(app, store);
            FeedRoutes.Map(app, store);

            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }
    }

    /// <summary>
    /// Refusals in the portal's shape: {Message, ModelState: field → messages}.
    /// </summary>
    static class Api
    {
        public static IResult Error(int status, string message, string field = null)
        {
            var modelState = field == null ? null : new Dictionary<string, List<string>> { [field] = new List<string> { message } };
            return Results.Json(new { Message = field == null ? message : "The request is invalid.", ModelState = modelState }, statusCode: status);
        }

        public static IResult Invalid(string field, string message) => Error(400, message, field);

        public static IResult NotFound(string message) => Error(404, message);

        /// <summary>Runs action on the user named by userId under the store's lock, or refuses when there is none.</summary>
        public static IResult WithUser(Store store, string userId, Func<User, IResult> action)
        {
            lock (store.Lock)
            {
                var user = store.User(userId);
                return user == null ? NotFound("User not found.") : action(user);
            }
        }

        /// <summary>A position as the apps read it: latitude and longitude as invariant text.</summary>
        public static object Coords(double latitude, double longitude) => new { Latitude = latitude.ToString(CultureInfo.InvariantCulture), Longitude = longitude.ToString(CultureInfo.InvariantCulture) };

        /// <summary>Reads a position given as latitude and longitude texts (invariant numbers).</summary>
        public static bool TryPosition(string latitude, string longitude, out double lat, out double lon)
        {
            lon = 0;
            return double.TryParse(latitude, NumberStyles.Float, CultureInfo.InvariantCulture, out lat) && double.TryParse(longitude, NumberStyles.Float, CultureInfo.InvariantCulture, out lon);
        }

        /// <summary>Address of the user's photo on this server, or null without one.</summary>
        public static string PhotoUrl(User user, HttpRequest request) => user?.Photo == null ? null : $"{request.Scheme}://{request.Host}/images/users/{user.Id}.jpg";
    }
}
