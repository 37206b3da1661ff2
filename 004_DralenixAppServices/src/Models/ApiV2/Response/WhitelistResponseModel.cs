/*
 * Whitelist response: an UpdatedDate plus a sequence of Code and Value items, each with an Active
 * flag.
 */
using System;
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public class WhitelistResponseModel
    {
        public DateTime UpdatedDate { get; set; }
        public IEnumerable<WhitelistItem> Objects { get; set; }
    }

    public class WhitelistItem
    {
		public string Code { get; set; }
        public string Value { get; set; }
        public bool Active { get; set; }
    }
}
