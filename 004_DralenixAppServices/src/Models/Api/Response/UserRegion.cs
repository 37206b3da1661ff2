/*
 * Response body listing a user's regions, each as an id with a PIN.
 */
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class UserRegion
    {
        /// <summary>
        /// Starts Regions as an empty list so callers can add to it without a null check.
        /// </summary>
        public UserRegion() {
            this.Regions = new List<RegionValue>();
                    }

        public string UserId { get; set; }

        public List<RegionValue> Regions { get; set; }
    }

    public class RegionValue
    {
        public int Id { get; set; }
        
        public string Pin { get; set; }
    }
}
