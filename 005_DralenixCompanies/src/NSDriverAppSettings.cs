/*
 * Groups a driver app's menu with its configuration in one object.
 */
namespace Dralenix.Companies
{
    public class NSDriverAppSettings
    {
        public NSDriverAppSettings()
        {
            // Only Menu gets an instance here; Settings keeps its default until assigned.
            this.Menu = new AppMenu();
        }
        public AppMenu Menu { get; set; }

        public DriverAppConfig Settings { get; set; }
    }
}
