/*
 * Names the font families used for text and numbers.
 */
namespace Dralenix.PassengerApp.Constants
{
    public static class Fonts
    {
        public static readonly string Default = "Montserrat-Light";
        /// <summary>
        /// Default and DefaultLight resolve to the same font.
        /// </summary>
        public static readonly string DefaultLight = "Montserrat-Light";
        public static readonly string DefaultRegular = "Montserrat-Regular";
        public static readonly string DefaultBold = "Montserrat-Bold";

        public static readonly string Numbers = "Roboto-Thin";
    }
}
