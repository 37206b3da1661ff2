/*
 * Wraps a list of document groups, each holding its titled documents.
 */
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public class DocumentsResponseModel
    {
        public List<DocumentGroupItem> Objects { get; set; }
    }
}
