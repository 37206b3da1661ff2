/*
 * Place search results: PlacesResults keeps the query text with a list of PlacesResult entries,
 * each a stop or place with coordinates and a display name built from its stop indicator or
 * bearing.
 */
using Dralenix.App.Services.Helpers;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class PlacesResults
    {
        public PlacesResults()
        {
            // Starts with an empty list so results can be added without a null check.
            Results = new List<PlacesResult>();
        }
        public string Query { get; set; }
        public List<PlacesResult> Results { get; set; }
    } 
    public class PlacesResult
    {
        public string Name { get; set; }
        public string StopIndicator { get; set; }
        public string StopBearing { get; set; }
        public string StopIndicatorOrBearing
        {
            get
            {
                // Computed on each read by StringHelper.GetStopFirstOrSecond from StopIndicator
                // and StopBearing.
                return StringHelper.GetStopFirstOrSecond(StopIndicator, StopBearing);
            }
        }
        public string DisplayName
        {
            get
            {
                // Adds the indicator or bearing in brackets only when it is non-empty: Name "High
                // Street" with "Stop B" gives "High Street (Stop B)", and otherwise Name alone is
                // returned.
                if (!string.IsNullOrEmpty(StopIndicatorOrBearing))
                {
                    return $"{Name} ({StopIndicatorOrBearing})";
                }
                return Name;
            }
        }
        public string AtcoCode { get; set; }
        public int Order { get; set; }
        public string Source { get; set; }
        public string CategoryIconUrl { get; set; }
        public LatitudeLongitude Coords { get; set; }
        public string Address { get; set; }
        public string Locality { get; set; }
        public string Type { get; set; }
        public DateTime DateAdded { get; set; }
    }
 }
