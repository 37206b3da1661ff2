/*
 * Models places used as journey end points, and the raw place search results they are built from.
 * PlaceResponse holds a query and its PlaceResult list. A PlaceModel can be built from each
 * result, reducing it to id, name, coordinates, a two-way place type and associated destinations.
 * JourneyPlanLocationModel groups PlaceModels and can also supply a fixed sample list.
 */
using System;
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class JourneyPlanLocationModel
    {
        public List<PlaceModel> Items { get; set; }

        /// <summary>
        /// Builds a fixed list of five places: three airport terminals and two hotels. Coordinates
        /// are given as decimal-degree strings. Id and AssociatedDestinations are left null on
        /// every entry, so callers must not expect them to be filled here.
        /// </summary>
        internal static JourneyPlanLocationModel Dummy()
        {
            return new JourneyPlanLocationModel
            {
                Items = new List<PlaceModel>
                {
                    new PlaceModel
                    {
                        Type = PlaceType.Airport,
                        Location = new LatitudeLongitude
                        {
                            Latitude = "51.471128",
                            Longitude = "-0.453438"
                        },
                        Name = "Terminal 1,2,3"
                    },
                new PlaceModel
                    {
                        Type = PlaceType.Airport,
                        Location = new LatitudeLongitude
                        {
                            Latitude = "51.458863",
                            Longitude = "-0.446639"
                        },
                        Name = "Terminal 4"
                    },
                new PlaceModel
                {
                        Type = PlaceType.Airport,
                        Location = new LatitudeLongitude
                        {
                            Latitude = "51.471856",
                            Longitude = "-0.489580"
                        },
                        Name = "Terminal 5"
                    },
                  new PlaceModel
                    {
                        Type = PlaceType.Hotel,
                        Location = new LatitudeLongitude
                        {
                            Latitude = "51.481239",
                            Longitude = "-0.483135"
                        },
                        Name = "Thistle London Heathrow Terminal 5 Hotel"
                    },
                  new PlaceModel
                    {

                        Type = PlaceType.Hotel,
                        Location = new LatitudeLongitude
                        {
                            Latitude = "51.483973",
                            Longitude = "-0.451252"
                        },
                        Name = "Park Inn by Radisson London Heathrow"
                    }

                }
            };


        }

    }

    public class PlaceModel
    {
        /// <summary>
        /// Parameterless constructor kept so the type can be created with an object initializer, as
        /// Dummy does, or by a serializer.
        /// </summary>
        public PlaceModel()
        {

        }

        /// <summary>
        /// Maps a search result to a place. A null Source or Coords throws, because both are read
        /// without a check.
        /// </summary>
        public PlaceModel(PlaceResult x)
        {
            Id = x.DestinationId;
            Name = x.Name;
            // Copies the two coordinate strings into a new LatitudeLongitude, so later changes to
            // the result's Coords do not reach this place.
            Location = new LatitudeLongitude { Latitude = x.Coords.Latitude, Longitude = x.Coords.Longitude };
            // Any result whose lower-cased Source contains "airport" becomes Airport, and every
            // other source becomes Hotel. For example, Source "Airports-DB" gives Airport, while
            // "Station" gives Hotel.
            Type = x.Source.ToLower().Contains(PlaceType.Airport.ToString().ToLower()) ? PlaceType.Airport : PlaceType.Hotel;
            // The list reference is assigned rather than copied, so the place and the result share
            // the same list instance.
            AssociatedDestinations = x.AssociatedDestinations;
        }
        /// <summary>
        /// Nullable because it comes straight from PlaceResult.DestinationId, which may be absent.
        /// </summary>
        public int? Id { get; set; }
        public string Name { get; set; }
        public PlaceType Type { get; set; }
        public LatitudeLongitude Location { get; set; }

        public List<int> AssociatedDestinations { get; set; }
    }

    /// <summary>
    /// Wraps a place search: the query text and the results it matched.
    /// </summary>
    public class PlaceResponse
    {
        public string Query { get; set; }
        public List<PlaceResult> Results { get; set; }
    }

    /// <summary>
    /// Of these fields, the PlaceModel constructor reads only Name, Source, Coords, DestinationId
    /// and AssociatedDestinations.
    /// </summary>
    public class PlaceResult
    {
        public string Name { get; set; }
        public object StopIndicator { get; set; }
        public object StopBearing { get; set; }
        public string StopIndicatorOrBearing { get; set; }
        public string DisplayName { get; set; }
        public string MatchName { get; set; }
        public bool NotStartsWith { get; set; }
        public bool NotDirectMatch { get; set; }
        public bool Priority { get; set; }
        public bool IsBusStop { get; set; }
        public object AtcoCode { get; set; }
        public int MatchedWords { get; set; }
        public int Order { get; set; }
        public string Source { get; set; }
        public string CategoryIconUrl { get; set; }
        public Coords Coords { get; set; }
        public string Address { get; set; }
        public object Locality { get; set; }
        public string Type { get; set; }
        public int? DestinationId { get; set; }
        public List<int> AssociatedDestinations { get; set; }
    }

    /// <summary>
    /// Keeps coordinates as strings, in the same form LatitudeLongitude uses.
    /// </summary>
    public class Coords
    {
        public string Latitude { get; set; }
        public string Longitude { get; set; }
    }

}
