/*
 * Sets which regions or region types a company model shows or ignores, each call replacing the
 * stored list with a new list of the given names.
 */
using System.Linq;


using Dralenix.Companies;



namespace Dralenix.Companies

{
        #region Methods 

        public class RegionShowingImplementation

        {
            public void OnlyShowRegions(CompanyModel company, params string[] regionNames)
            {
                // A null company is skipped silently; calling with no names stores an empty list
                // rather than keeping the previous one.
                if (company != null)
                    company.RegionsToShow = regionNames.ToList();
            }
            public void OnlyShowRegionTypes(CompanyModel company, params string[] regionTypes)
            {
                if (company != null)
                    company.RegionTypesToShow = regionTypes.ToList();
            }
            public void IgnoreRegions(CompanyModel company, params string[] regionNames)
            {
                if (company != null)
                    company.RegionsToIgnore = regionNames.ToList();
            }
        }
        #endregion

}
