/*
 * Holds Uri, Extension and FullUri strings, and ToString returns only FullUri, or null when it is
 * unset.
 */
using System;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class Base64Model
    {
        public string Uri { get; set; }
        public string Extension { get; set; }
        public string FullUri { get; set; }
        public override string ToString()
        {
            return FullUri;
        }
    }
}
