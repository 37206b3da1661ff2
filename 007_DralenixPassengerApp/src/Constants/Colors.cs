/*
 * Holds the app's shared colour palette as static values parsed once from hex strings, for pages
 * to reference instead of repeating literals.
 */
using Xamarin.Forms;

namespace Dralenix.PassengerApp.Constants
{
    public static class Colors
    {
        public static readonly Color DefaultBg = Color.FromHex("#f5f5f5");
        public static readonly Color NavText = Color.FromHex("#030303");
        public static readonly Color Primary = Color.FromHex("#0076FF");
        /// <summary>
        /// Static readonly fields initialise in textual order, so Primary is already set when these
        /// two copy it.
        /// </summary>
        public static readonly Color DefaultResponse = Primary;
        public static readonly Color DefaultResponseBorder = Primary;
        public static readonly Color Seperator = Color.FromHex("#DDDDDD");
        public static readonly Color Success = Color.FromHex("#44db5e");
        public static readonly Color Danger = Color.FromHex("#fe2851");
    }
}
