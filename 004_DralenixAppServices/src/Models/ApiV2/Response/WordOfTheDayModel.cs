/*
 * Holds a list of word-of-the-day items, each with a WordOfTheDayEnum Type, a Title and a Message.
 */
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public class WordOfTheDayModel
    {
        public List<WordOfTheDayItem> Items { get; set; }
    }

    public class WordOfTheDayItem
    {
        public WordOfTheDayEnum Type { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
