/*
 * Route and region shapes plus an XML feed mapping. OperatorRoute pairs a line id and name with a
 * friendly name computed on read. FavouriteRoute groups a description, image and content with
 * lines held in two forms, and OperatorRegions holds named coordinates. Routes nests XmlSerializer
 * classes for an RSS feed whose channel carries a single route string and a list of items.
 */
using Dralenix.App.Services.Helpers;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class OperatorRoute
    {
        public int LineId { get; set; }
        public string LineName { get; set; }
        /// <summary>
        /// Computed on every read by passing LineName to StringHelper.FriendlyLineName; there is no
        /// setter and no cached copy.
        /// </summary>
        public string LineFriendlyName
        {
            get
            {
                return StringHelper.FriendlyLineName(LineName);
            }
        }
    }

    public class FavouriteRoute
    {
        /// <summary>
        /// Both lists start empty so lines can be added straight away; the class does not keep
        /// LinesString and Lines in step.
        /// </summary>
        public FavouriteRoute()
        {
            Lines = new List<FavouriteRouteLine>();
            LinesString = new List<string>();
        }
        public int Id { get; set; }
        public string RouteDescription { get; set; }
        public string Image { get; set; }
        public string Content { get; set; }
        public List<string> LinesString { get; set; }
        public List<FavouriteRouteLine> Lines { get; set; }
    }

    public class FavouriteRouteLine
    {
        public string Line { get; set; }
        public string Service { get; set; }
        public string Operators { get; set; }
        public string RouteDescription { get; set; }
    }

    /// <summary>
    /// Operating Regions
    /// </summary>
    public class OperatorRegions
    {
        /// <summary>
        /// Coordinates are strings here, unlike the decimal pairs in the park-and-ride models, so
        /// they must be parsed before any numeric use.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
    }

    /// <summary>
    /// == Routes ==
    /// </summary>
    public class Routes
    {
        /// <summary>
        /// Container only. Its nested classes are reached as Routes.rss and so on, which keeps them
        /// apart from the same-named classes in ParkAndRideRss.
        /// </summary>
        public Routes()
        {
        }
        /// <summary>
        /// Root type: the root element is matched by the class name rss in no namespace, with a
        /// decimal version attribute and one channel child. AnonymousType keeps the type unnamed in
        /// a generated schema.
        /// </summary>
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
        [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
        public class rss
        {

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
            /// Taken from the root's version attribute and parsed as decimal, so text such as 2.0
            /// reads as 2.0m and non-numeric text fails deserialisation.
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
        /// Channel metadata as child elements. Unlike the park-and-ride feed, route here is one
        /// text element and not a list of route elements.
        /// </summary>
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
        public class rssChannel
        {

            private string titleField;

            private string linkField;

            /// <summary>
            /// XmlSerializer reads this in the XML Schema dateTime form, so the channel's pubDate
            /// text must follow that form.
            /// </summary>
            private System.DateTime pubDateField;

            private string generatorField;

            private string descriptionField;

            /// <summary>
            /// Holds the text of the channel's single route element.
            /// </summary>
            private string routeField;

            private string languageField;

            private rssChannelItem[] itemField;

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

            public string route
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
            /// Each item child directly under the channel becomes one entry, with no wrapping
            /// element.
            /// </summary>
            [System.Xml.Serialization.XmlElementAttribute("item")]
            public rssChannelItem[] item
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
        /// One feed entry. XmlSerializer matches its lowercase property names to element names
        /// case-sensitively, so title fills title and an element named Title is ignored.
        /// </summary>
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
        public class rssChannelItem
        {

            private string titleField;

            private string linkField;

            private string imageField;

            /// <summary>
            /// Follows the same dateTime form rule as the channel's pubDate.
            /// </summary>
            private System.DateTime pubDateField;

            private string descriptionField;

            /// <summary>
            /// guid is kept as plain text and not parsed as a Guid, so any identifier string fits.
            /// </summary>
            private string guidField;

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

            public string image
            {
                get
                {
                    return this.imageField;
                }
                set
                {
                    this.imageField = value;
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

            public string guid
            {
                get
                {
                    return this.guidField;
                }
                set
                {
                    this.guidField = value;
                }
            }
        }
    }
}
