using System.Collections.Generic;

namespace Dralenix.App.Services.Models.ApiV2.Response
{
    /// <summary>
    /// A titled group of the company's documents.
    /// </summary>
    public class DocumentGroupItem
    {
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string Description { get; set; }
        public List<DocumentItem> Documents { get; set; }
    }

    /// <summary>
    /// One document, opened at Url.
    /// </summary>
    public class DocumentItem
    {
        public string Name { get; set; }
        public string Url { get; set; }
    }
}
