using System.Collections.Generic;
using System.Linq;
using Dralenix.Companies.Models;

namespace Dralenix.Companies
{
    /// <summary>
    /// The companies the app offers, each built from its seed, in the order given.
    /// </summary>
    public class Configuration
    {
        public Configuration(bool isProduction, params CompanyEnum[] companys)
        {
            Companys = companys.Select(id => new CompanyModel(id, isProduction)).ToList();
        }

        public List<CompanyModel> Companys { get; }
    }
}
