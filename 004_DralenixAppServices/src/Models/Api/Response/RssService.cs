/*
 * Fetches an RSS document from a URL and turns its channel items into RssFeedItem objects. RssFeed
 * first reads the source into an XDocument with DTD processing ignored. It then writes that
 * document back to a string and deserializes the string into the nested FeedSchema classes with
 * XmlSerializer. Each channel item becomes one RssFeedItem with the HTML tags stripped from its
 * description, and RssFeedItem keeps the publication date as text until PublishedDate is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Dralenix.App.Services.Models.Api.Response
{
  public class RssService
  {
    public static List<RssFeedItem> RssFeed(string url)
    {
      try
      {
        var serializer = new XmlSerializer(typeof(FeedSchema.rss));
        FeedSchema.rss result;

        XDocument document;
        // XmlReader.Create resolves and reads the url itself. DtdProcessing.Ignore skips any
        // DOCTYPE instead of failing on it, and whitespace-only nodes are dropped.
        using (var feedReader = System.Xml.XmlReader.Create(url, new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Ignore, IgnoreWhitespace = true }))
          document = XDocument.Load(feedReader);

        // XmlSerializer then parses this string form of the loaded tree, not the source stream.
        using (var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(document.ToString())))
          result = (FeedSchema.rss) serializer.Deserialize(reader);
        // Items are mapped in feed order. Tags are removed with a pattern that drops everything
        // from a < to the next >, so "<p>Delays on <b>route 5</b></p>" becomes "Delays on route
        // 5". The Other property is not filled here.
        return
          result.channel.item.Select(feed => new RssFeedItem
            {
              Title = feed.title,
              Link = feed.link,
              Description = feed.description == null ? null : Regex.Replace(feed.description, "<[^>]*>", string.Empty),
              Image = feed.image,
              PublishedDateString =  feed.pubDate
            })
            .ToList();
      }
      catch (Exception e)
      {
        // Any loading, parsing or mapping failure reaches the caller as an exception, and no list
        // is returned.
        throw e;
      }
    }

    public class FeedSchema
    {
      public FeedSchema()
      {
      }

      /// <summary>
      /// The root element must be named rss with no namespace, and child element names must match
      /// these lower-case property names exactly for XmlSerializer to fill them.
      /// </summary>
      [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
      [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
      public class rss
      {
        private rssChannel channelField;

        private decimal versionField;

        public rssChannel channel
        {
          get { return channelField; }
          set { channelField = value; }
        }

        /// <summary>
        /// version is read from an attribute and parsed as a decimal, so version="2.0" gives 2.0.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal version
        {
          get { return versionField; }
          set { versionField = value; }
        }
      }

      [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
      public class rssChannel
      {
        private string titleField;

        private string linkField;

        private string pubDateField;

        private string generatorField;

        private string descriptionField;

        private string languageField;

        private rssChannelItem[] itemField;

        public string title
        {
          get { return titleField; }
          set { titleField = value; }
        }

        public string link
        {
          get { return linkField; }
          set { linkField = value; }
        }

        public string pubDate
        {
          get { return pubDateField; }
          set { pubDateField = value; }
        }

        public string generator
        {
          get { return generatorField; }
          set { generatorField = value; }
        }

        public string description
        {
          get { return descriptionField; }
          set { descriptionField = value; }
        }

        public string language
        {
          get { return languageField; }
          set { languageField = value; }
        }

        /// <summary>
        /// Each repeated item element of the channel goes into this array.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("item")]
        public rssChannelItem[] item
        {
          get { return itemField; }
          set { itemField = value; }
        }
      }

      [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
      public class rssChannelItem
      {
        private string titleField;

        private string linkField;

        private string imageField;

        private string pubDateField;

        private string descriptionField;

        private string guidField;

        private string otherField;

        public string title
        {
          get { return titleField; }
          set { titleField = value; }
        }

        public string link
        {
          get { return linkField; }
          set { linkField = value; }
        }

        /// <summary>
        /// image and other are read only from child elements with exactly those names; RSS
        /// enclosure or media elements are not mapped to them.
        /// </summary>
        public string image
        {
          get { return imageField; }
          set { imageField = value; }
        }

        public string pubDate
        {
          get { return pubDateField; }
          set { pubDateField = value; }
        }

        public string description
        {
          get { return descriptionField; }
          set { descriptionField = value; }
        }

        public string guid
        {
          get { return guidField; }
          set { guidField = value; }
        }

        public string other
        {
          get { return otherField; }
          set { otherField = value; }
        }
      }
    }

    public class RssFeedItem
    {
      public string Title { get; set; }
      public string Link { get; set; }
      public string Description { get; set; }
      public string Image { get; set; }
      public string PublishedDateString { get; set; }
      public string Other { get; set; }

      /// <summary>
      /// Parses PublishedDateString with DateTime.TryParse under the current culture. A null or
      /// unparseable string gives DateTime.MinValue, because TryParse sets the out value to its
      /// default on failure.
      /// </summary>
      public DateTime PublishedDate
      {
        get
        {
          DateTime returnValue;
          DateTime.TryParse(PublishedDateString, out returnValue);
          return returnValue;
        }
      }
    }
  }
}
