/*
 * Returns one fixed colour and one fixed icon name for any bus service.
 */
namespace Dralenix.PassengerApp.Utils
{
    public class BusServiceUtil
    {
        internal static string ServiceColor(string service)
        {
            return "#6aacc8";
        }

        internal static string ServiceImage(string service)
        {
            return "ic_bus_24_grey";
        }
    }
}
