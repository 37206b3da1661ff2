/*
 * Region and RegionForms carry the same region data: name, position, description, logos, tags,
 * places and operator code. Region stores the six logo values as int, while RegionForms stores
 * them as string and adds HasPin and CanBookService. Tag is a plain id and name pair.
 */
using System.Collections.Generic;
using System.Drawing;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.ApiV2.Response;

namespace Dralenix.App.Services.Models
{
    public class Region
    {
        /// <summary>
        /// Starts Tags and Places as empty lists, so code that adds to them on a new instance needs
        /// no null check; a setter can still replace either list with null.
        /// </summary>
        public Region()
        {
            Tags = new List<Tag>();
            Places = new List<PlacesResult>();
        }
        public string Id
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }

        public double Latitude
        {
            get; set;
        }

        public double Longitude
        {
            get; set;
        }

        public string Description { get; set; }

        /// <summary>
        /// The six logo fields are int here but string in RegionForms, so moving data between the
        /// two types needs a conversion.
        /// </summary>
        public int LogoWhiteS { get; set; }
        public int LogoWhiteM { get; set; }
        public int LogoWhiteL { get; set; }

        public int LogoS { get; set; }
        public int LogoM { get; set; }
        public int LogoL { get; set; }

        public List<Tag> Tags { get; set; }

        public List<PlacesResult> Places { get; set; }

        public string OperatorCode { get; set; }
    }

    public class RegionForms
    {
        /// <summary>
        /// Starts the same two lists empty, for the same reason as in Region.
        /// </summary>
        public RegionForms()
        {
            Tags = new List<Tag>();
            Places = new List<PlacesResult>();
        }

        public string Id
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }

        public double Latitude
        {
            get; set;
        }

        public double Longitude
        {
            get; set;
        }

        public string Description { get; set; }

        public string LogoWhiteS { get; set; }
        public string LogoWhiteM { get; set; }
        public string LogoWhiteL { get; set; }

        public string LogoS { get; set; }
        public string LogoM { get; set; }
        public string LogoL { get; set; }

        public List<Tag> Tags { get; set; }

        public List<PlacesResult> Places { get; set; }

        public string OperatorCode { get; set; }

        public bool HasPin { get; set; }

        public bool CanBookService { get; set; }


    }

    public class Tag
    {
        public string Id
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }
    }
}
