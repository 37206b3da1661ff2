/*
 * Park-and-ride data in two forms. ParkAndRideLocationModel is a flat location with route,
 * address, coordinates and distance. ParkAndRideRss nests the XmlSerializer classes for an
 * RSS-style feed, in which a channel holds route elements and each route holds location items. The
 * item fields line up with the flat model's location fields, and a route's title and number line
 * up with RouteName and RouteNumber, so one flat model matches one item together with its
 * enclosing route.
 */
using System;
using Dralenix.App.Services.Helpers;
using System.Xml.Serialization;

namespace Dralenix.App.Services.Models.Api.Response
{
    /// <summary>
    /// One site with its route's name and number.
    /// </summary>
    public class ParkAndRideLocationModel
    {
        public int Id { get; set; }
        //Route details
        public string RouteName { get; set; }
        public string RouteNumber { get; set; }

        //Location details
        public string Title { get; set; }
        public string OpeningTimes { get; set; }
        /// <summary>
        /// Opening times and cost are free text and are not parsed.
        /// </summary>
        public string Cost { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Postcode { get; set; }
        /// <summary>
        /// Coordinates are decimal here, the same type as the feed item's latitude and longitude.
        /// </summary>
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public string MoreInformation { get; set; }
        /// <summary>
        /// Distance and DistanceInMinutes are plain settable values; this class never computes them
        /// from the coordinates.
        /// </summary>
        public decimal Distance { get; set; }
        public decimal DistanceInMinutes { get; set; }
        /// <summary>
        /// Builds a comma-joined address on each read: Address1 first, then Address2 and Postcode
        /// only when they are non-empty. For "1 Station Road", null and "AB1 2CD" it returns "1
        /// Station Road, AB1 2CD".
        /// </summary>
        public string Address
        {
            get
            {
                string address = string.Empty;
                // Address1 always comes first and a null value interpolates as empty, so a missing
                // Address1 with Postcode "AB1 2CD" gives ", AB1 2CD".
                address = $"{Address1}";
                if (!string.IsNullOrEmpty(Address2))
                {
                    address += $", {Address2}";
                }
                if (!string.IsNullOrEmpty(Postcode))
                {
                    address += $", {Postcode}";
                }

                return address;
            }
        }
    }
    /// <summary>
    /// Container only. Its nested classes are reached as ParkAndRideRss.rss and so on, which keeps
    /// them apart from the same-named classes nested in Routes.
    /// </summary>
    public class ParkAndRideRss
    {
        /// <summary>
        /// Empty constructor; the outer class holds no state.
        /// </summary>
        public ParkAndRideRss()
        {
        }
        /// <summary>
        /// Root type for the feed. No element name is given, so the root element is matched by the
        /// class name rss in no namespace. IsNullable = false stops a null root from being written
        /// as xsi:nil, and AnonymousType keeps the type unnamed in a generated schema.
        /// </summary>
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
        [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
        public class rss
        {

            /// <summary>
            /// Backing fields: each property below only reads or writes its field, with no checks.
            /// </summary>
            private rssChannel channelField;

            private decimal versionField;

            public rssChannel channel
            {
                get
                {
                    return this.channelField;
                }
                set
                {
                    this.channelField = value;
                }
            }

            /// <summary>
            /// Read from the root element's version attribute, not from a child element, and parsed
            /// as decimal, so text such as 2.0 reads as 2.0m and non-numeric text fails
            /// deserialisation.
            /// </summary>
            [System.Xml.Serialization.XmlAttributeAttribute()]
            public decimal version
            {
                get
                {
                    return this.versionField;
                }
                set
                {
                    this.versionField = value;
                }
            }
        }

        /// <summary>
        /// The feed's channel: title, link, date, generator, description and language as child
        /// elements, followed by the route list.
        /// </summary>
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
        public class rssChannel
        {

            private string titleField;

            private string linkField;

            /// <summary>
            /// XmlSerializer reads DateTime from text in the XML Schema dateTime form, so the
            /// feed's pubDate must use that form to deserialise.
            /// </summary>
            private System.DateTime pubDateField;

            private string generatorField;

            private string descriptionField;

            private string languageField;

            private rssChannelRoute[] routeField;

            public string title
            {
                get
                {
                    return this.titleField;
                }
                set
                {
                    this.titleField = value;
                }
            }

            public string link
            {
                get
                {
                    return this.linkField;
                }
                set
                {
                    this.linkField = value;
                }
            }

            public System.DateTime pubDate
            {
                get
                {
                    return this.pubDateField;
                }
                set
                {
                    this.pubDateField = value;
                }
            }

            public string generator
            {
                get
                {
                    return this.generatorField;
                }
                set
                {
                    this.generatorField = value;
                }
            }

            public string description
            {
                get
                {
                    return this.descriptionField;
                }
                set
                {
                    this.descriptionField = value;
                }
            }

            public string language
            {
                get
                {
                    return this.languageField;
                }
                set
                {
                    this.languageField = value;
                }
            }

            /// <summary>
            /// XmlElement("route") maps each repeated route child of the channel straight into this
            /// array, with no wrapping element around them.
            /// </summary>
            [System.Xml.Serialization.XmlElementAttribute("route")]
            public rssChannelRoute[] route
            {
                get
                {
                    return this.routeField;
                }
                set
                {
                    this.routeField = value;
                }
            }
        }

        /// <summary>
        /// One route: its title and number, followed by the park-and-ride items listed under it.
        /// </summary>
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
        public class rssChannelRoute
        {

            private string titleField;

            private string routeNumberField;

            private rssChannelRouteItem[] itemField;

            public string title
            {
                get
                {
                    return this.titleField;
                }
                set
                {
                    this.titleField = value;
                }
            }

            public string routeNumber
            {
                get
                {
                    return this.routeNumberField;
                }
                set
                {
                    this.routeNumberField = value;
                }
            }

            /// <summary>
            /// Each item child of a route becomes one entry; the items sit directly under the route
            /// element.
            /// </summary>
            [System.Xml.Serialization.XmlElementAttribute("item")]
            public rssChannelRouteItem[] item
            {
                get
                {
                    return this.itemField;
                }
                set
                {
                    this.itemField = value;
                }
            }
        }

        /// <summary>
        /// One park-and-ride location as the feed gives it. XmlSerializer matches property names to
        /// element names case-sensitively, so openingTimes fills openingTimes and an element named
        /// OpeningTimes is ignored.
        /// </summary>
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
        public class rssChannelRouteItem
        {

            /// <summary>
            /// ushort, so the id element must hold a whole number from 0 to 65535; anything else
            /// fails deserialisation.
            /// </summary>
            private ushort idField;

            private string titleField;

            private string openingTimesField;

            private string costField;

            private string address1Field;

            private string address2Field;

            private string postcodeField;

            /// <summary>
            /// Latitude and longitude are decimal, so the feed must give them as plain numbers such
            /// as 51.5.
            /// </summary>
            private decimal latitudeField;

            private decimal longitudeField;

            private string moreInformationField;

            public ushort id
            {
                get
                {
                    return this.idField;
                }
                set
                {
                    this.idField = value;
                }
            }

            public string title
            {
                get
                {
                    return this.titleField;
                }
                set
                {
                    this.titleField = value;
                }
            }

            public string openingTimes
            {
                get
                {
                    return this.openingTimesField;
                }
                set
                {
                    this.openingTimesField = value;
                }
            }

            public string cost
            {
                get
                {
                    return this.costField;
                }
                set
                {
                    this.costField = value;
                }
            }

            public string address1
            {
                get
                {
                    return this.address1Field;
                }
                set
                {
                    this.address1Field = value;
                }
            }

            public string address2
            {
                get
                {
                    return this.address2Field;
                }
                set
                {
                    this.address2Field = value;
                }
            }

            public string postcode
            {
                get
                {
                    return this.postcodeField;
                }
                set
                {
                    this.postcodeField = value;
                }
            }

            public decimal latitude
            {
                get
                {
                    return this.latitudeField;
                }
                set
                {
                    this.latitudeField = value;
                }
            }

            public decimal longitude
            {
                get
                {
                    return this.longitudeField;
                }
                set
                {
                    this.longitudeField = value;
                }
            }

            public string moreInformation
            {
                get
                {
                    return this.moreInformationField;
                }
                set
                {
                    this.moreInformationField = value;
                }
            }
        }
    }
}
