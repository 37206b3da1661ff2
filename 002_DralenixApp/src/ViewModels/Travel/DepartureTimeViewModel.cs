/*
 * Turns one departure time result into the short text a departure row shows.
 */
using Dralenix.App.Extensions;
using Dralenix.App.Services.Utils;

namespace Dralenix.App.ViewModels.Travel
{
    /// <summary>
    /// The departure time a row shows: "Due", "5 mins" or "14:05".
    /// </summary>
    public class DepartureTimeViewModel
    {
        public DepartureTimeViewModel(TimeResult time)
        {
            // Checked in order: Due wins over a clock time, which wins over minutes. Minutes "5"
            // with no Time gives 5, a space, and "min" passed through ToPlural with 5. If none
            // match, Text stays null and HasValue is false.
            if (time.Due)
                Text = "Due";
            else if (!string.IsNullOrEmpty(time.Time))
                Text = time.Time;
            else if (int.TryParse(time.Minutes, out var minutes))
                Text = $"{minutes} {"min".ToPlural(minutes)}";
        }

        public string Text { get; }

        public bool HasValue => !string.IsNullOrEmpty(Text);
    }
}
