/*
 * A company's identity and contact data. It holds the ids, name and description, the NOC strings
 * and keys, the operators the journey planner uses, a default Location given by latitude and
 * longitude, and a list of contacts, each of which can have a postal address.
 */
using System.Collections.Generic;

namespace Dralenix.Companies
{
    public class CompanyInfo
    {
        public string Identifier { get; set; }
        public string Guid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string NOC { get; set; }
        public string NOC_Other { get; set; }
        public string GoogleAPIKey { get; set; }
        public string SumUpAffiliateKey { get; set; }
        public List<string> JourneyPlannerOperators { get; set; }
        public Location DefaultLocation { get; set; }
        public List<Contact> Contacts { get; set; }
    }

    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Contact
    {
        public string Name { get; set; }
        public string SupportEmail { get; set; }
        public string Telephone { get; set; }
        /// <summary>
        /// This Address resolves to the Dralenix.Companies.Address declared below, not to
        /// NorvaLix.Models.Address.
        /// </summary>
        public Address Address { get; set; }
    }

    public class Address
    {
        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public string Town { get; set; }
        public string County { get; set; }
        public string PostCode { get; set; }
    }
}
