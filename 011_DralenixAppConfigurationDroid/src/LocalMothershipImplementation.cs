/*
 * Serves as the Android IMothership for Xamarin.Forms DependencyService, keeping the activity and
 * company configuration set by Init and passing region filtering to the inherited implementation.
 */
using Android.App;
using Dralenix.Companies;
using Dralenix.Companies.Models;

[assembly: Xamarin.Forms.Dependency(typeof(Dralenix.AppConfiguration.Droid.LocalMothershipImplementation))]
namespace Dralenix.AppConfiguration.Droid
{
    public class LocalMothershipImplementation : RegionShowingImplementation, IMothership
    {
        Activity baseActivity;

        public Dralenix.Companies.Configuration AppConfiguration { get; private set; }

        /// <summary>
        /// AppConfiguration stays null until this runs, and a later call replaces both fields.
        /// </summary>
        public void Init(Activity context, bool isProduction, params CompanyEnum[] companys)
        {
            baseActivity = context;
            AppConfiguration = new Dralenix.Companies.Configuration(isProduction, companys);
        }

        /// <summary>
        /// Reachable only through an IMothership reference; arguments pass unchanged to the base
        /// method.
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
