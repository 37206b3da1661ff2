/*
 * Version 2 response shapes. Departures, services, journey sequences and media are list wrappers
 * built on BasicObjectList. A journey sequence orders stops, and each stop has events that pair an
 * action with a geofence type and value and a priority. Media is an Action that adds a URL.
 */
using Dralenix.App.Services.Models.ApiV2.Request;
using System;
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.Api.Response.NextStop.V2
{
    #region Departures

    public class DeparturesModel : BasicObjectList<DepartureModel> {
           }

    #endregion

    #region Services

    public class ServicesModel : BasicObjectList<ServiceItem>
    {

    }

    #endregion

    #region Sequences

    /// <summary>
    /// Adds route references and origin and destination names to the list of sequence items.
    /// </summary>
    public class JourneySequenceModel : BasicObjectList<SequenceItem>
    {
        public List<int> DralenixRouteRefs { get; set; }

        public string Origin { get; set; }

        public string Destination { get; set; }
    }

    public class SequenceItem
    {
        public int Id { get; set; }

        public Stop Stop { get; set; }

        public List<Event> Events { get; set; }
    }

    public class Event
    {
        public int Id { get; set; }

        public Action Action { get; set; }

        public Geofence When { get; set; }

        public Priority Priority { get; set; }
    }

    /// <summary>
    /// Inside this namespace this class takes precedence over System.Action from the using
    /// directive, so Event.Action and Media refer to it.
    /// </summary>
    public class Action
    {
        public int Id { get; set; }

        public ActionEnum Type { get; set; }
    }

    public class Geofence
    {
        public GeofenceEnum Type { get; set; }

        public int Value { get; set; }
    }

    public class Stop
    {
        public string AtcoCode { get; set; }

        public string Name { get; set; }

        public Location Location { get; set; }
    }

    /// <summary>
    /// A plain pair of double coordinates, separate from the LatitudeLongitude type that the other
    /// models use.
    /// </summary>
    public class Location
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    #endregion

    #region Media

    public class MediaListModel : BasicObjectList<Media>
    {
    }

    public class Media : Action
    {
        public string Url { get; set; }
    }

    #endregion
}
