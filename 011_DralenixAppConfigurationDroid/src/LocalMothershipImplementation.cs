using Android.App;
using Dralenix.Companies;
using Dralenix.Companies.Models;

namespace Dralenix.AppConfiguration.Droid
{
    public class LocalMothershipImplementation : RegionShowingImplementation, IMothership
    {
        Activity baseActivity;

        public Configuration AppConfiguration { get; private set; }

        /// <summary>
        /// Replaces any earlier configuration on each call; an empty company list still builds one.
        /// </summary>
        public void Init(Activity context, bool isProduction, params CompanyEnum[] companys)
        {
            baseActivity = context;
            AppConfiguration = new Configuration(isProduction, companys);
        }

        /// <summary>
        /// Explicit interface implementation: these forward to the base class, so callers holding
        /// IMothership reach the RegionShowingImplementation behaviour.
        /// </summary>
        void IMothership.OnlyShowRegions(CompanyModel company, string[] regionNames)
        {
            base.OnlyShowRegions(company, regionNames);
        }

        void IMothership.IgnoreRegions(CompanyModel company, string[] regionNames)
        {
            base.IgnoreRegions(company, regionNames);
        }
    }
}
