// Stand-in of the Dralenix portal server: special offers of local partners.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Backend
{
    /// <summary>
    /// Serves partner offers from the store under its lock: one running offer by id, a page of
    /// running ones newest first, or the running ones within 10 km of a position, nearest first.
    /// </summary>
    static class OfferRoutes
    {
        const double NearbyKm = 10;

        internal static bool Running(Offer o) => !(o.StartDate > DateTime.Now) && !(o.EndDate < DateTime.Now);

        internal static object OfferView(Offer o) => new
        {
            o.Id, o.Title, o.MainText, o.PromoText, WidgetTitle = o.PromoText, WidgetText = o.Title, o.PromoCode, o.Image, o.AddressLine1, o.TownCity, o.PostCode, o.ContactNumber, o.WebsiteAddress, o.CategoryName, o.Terms,
            o.StartDate, o.EndDate, Location = Api.Coords(o.Latitude, o.Longitude)
        };

        public static void Map(WebApplication app, Store store)
        {
            app.MapGet("/api/SpecialOffers/GetSpecialOffer", (int id) =>
            {
                lock (store.Lock)
                {
                    var offer = store.Offers.FirstOrDefault(o => o.Id == id && Running(o));
                    return offer == null ? Api.NotFound("This offer is no longer available.") : Results.Json(OfferView(offer));
                }
            });

            // Running offers, newest first, page by page (the first page is 1).
            app.MapGet("/api/SpecialOffers/GetSpecialOffersFiltered", (int? page, int? take) =>
            {
                lock (store.Lock)
                    return Results.Json(store.Offers.Where(Running).OrderByDescending(o => o.StartDate).Skip((Math.Max(page ?? 1, 1) - 1) * (take ?? 10)).Take(take ?? 10).Select(OfferView).ToList());
            });

            app.MapGet("/api/SpecialOffers/SpecialOffersNearby", (string latitude, string longitude) =>
            {
                if (!Api.TryPosition(latitude, longitude, out var lat, out var lon))
                    return Api.Invalid("Latitude", "A position is needed to find offers nearby.");
                lock (store.Lock)
                    return Results.Json(store.Offers.Where(Running).Select(o => (o, km: StopRoutes.Km(lat, lon, o.Latitude, o.Longitude))).Where(x => x.km <= NearbyKm)
                        .OrderBy(x => x.km).Select(x => OfferView(x.o)).ToList());
            });
        }
    }
}
