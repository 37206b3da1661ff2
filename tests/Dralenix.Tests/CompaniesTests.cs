/*
 * Checks that a configuration of every CompanyEnum member lists one company per member in enum
 * order. It also checks that region show and ignore lists set through RegionShowingImplementation
 * filter regions the way Visible applies them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dralenix.Companies;
using Dralenix.Companies.Models;
using Xunit;

namespace Dralenix.Tests
{
    public class CompaniesTests
    {
        [Fact]
        public void EveryCompanyIsFoundByItsOwnIdInAConfigurationOfAll()
        {
            // GetValues sorts the members by underlying value, which fixes the order compared
            // below.
            var ids = Enum.GetValues<CompanyEnum>();

            var companys = new Companies.Configuration(false, ids).Companys;

            // The app looks a chosen company up by Id; each seed must answer to its own member.
            Assert.Equal(ids, companys.Select(c => c.Id));
            Assert.All(companys, c => Assert.NotNull(c.Company));
        }

        // The app's region list rule: a non-empty show list wins, otherwise the ignore list drops names.
        static List<string> Visible(CompanyModel company, List<string> regions) =>
            company.RegionsToShow.Any()
                ? regions.Where(company.RegionsToShow.Contains).ToList()
                : regions.Where(r => !company.RegionsToIgnore.Contains(r)).ToList();

        [Fact]
        public void OnlyShowRegionsAndIgnoreRegionsFilterTheRegionList()
        {
            var regions = new List<string> { "North", "South", "East" };
            var companys = new Companies.Configuration(true, CompanyEnum.NorvaNex, CompanyEnum.Lynx).Companys;
            var showing = companys[0];
            var ignoring = companys[1];
            var mothership = new RegionShowingImplementation();
            // Before any call, the first company filters out none of the regions.
            Assert.Equal(regions, Visible(showing, regions));

            var names = new[] { "South", "East" };
            mothership.OnlyShowRegions(showing, names);
            // Changing the caller's array after the call must not change the stored show list,
            // because the assertion below still expects South and East.
            names[0] = "North";
            // Ignoring South changes nothing for the first company while its show list is
            // non-empty, but on the second company it leaves North and East.
            mothership.IgnoreRegions(showing, "South");
            mothership.IgnoreRegions(ignoring, "South");

            Assert.Equal(new[] { "South", "East" }, Visible(showing, regions));
            Assert.Equal(new[] { "North", "East" }, Visible(ignoring, regions));
        }
    }
}
