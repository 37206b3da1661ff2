/*
 * Flattened feed shapes. RssListModelModel carries channel details and a list of RssModelModel
 * entries, and each entry may list the RssServiceModel services it affects, with their ids and
 * regions as text.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class RssListModelModel
    {
        public string Title { get; set; }
        public string Link { get; set; }
        public DateTime PublishedDate { get; set; }
        public string Description { get; set; }
        public string Generator { get; set; }
        public string Language { get; set; }
        public List<RssModelModel> Items { get; set; }
    }
    public class RssModelModel
    {
        public string Title { get; set; }
        public string Link { get; set; }
        public DateTime PublishedDate { get; set; }
        public string Description { get; set; }
        public string Guid { get; set; }
        /// <summary>
        /// When is free text beside the parsed PublishedDate, not a second date value.
        /// </summary>
        public string When { get; set; }
        public List<RssServiceModel> AffectedServices { get; set; }
    }

    public class RssServiceModel
    {
        public string Title { get; set; }
        public string TicketerId { get; set; }
        /// <summary>
        /// Both service ids are strings, so numeric-looking ids compare as text.
        /// </summary>
        public string DralenixId { get; set; }
        public string Regions { get; set; }
    }

}
