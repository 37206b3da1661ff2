/*
 * Holds a company's settings for three apps: the Dralenix passenger app, the NextStop passenger
 * app and a driver app. Both passenger settings choose their menu pages as lists of AppPage
 * values. NextStop also carries login, registration, MSAL and account switches, and the driver app
 * nests a block of on/off features. A seed builds these objects, and any member it leaves out
 * keeps its type default.
 */
using System.Collections.Generic;
using MSAL;

namespace Dralenix.Companies
{
    /// <summary>
    /// Settings per app; an app the company does not use stays null.
    /// </summary>
    public class Apps
    {
        public DralenixAppSettings DralenixPassenger { get; set; }
        public NexStopAppSettings NextStopPassenger { get; set; }
        public NSEmployeeAppSettings DriverApp { get; set; }
    }

    public class DralenixAppSettings
    {
        public string AppCenterIDString { get; set; }
        public bool HasBusTimingStatus { get; set; }
        public bool HasFares { get; set; }
        /// <summary>
        /// In the NorvaNex seed this holds eleven pages, kept in the order they were written.
        /// </summary>
        public AppMenu Menu { get; set; }
        public bool MapTrafficLayer { get; set; }
        public bool ShowRegionImages { get; set; }
        public bool ShowRegionBackground { get; set; }
        public bool ShowRegionLogo { get; set; }
        public bool UsesFeaturedRegions { get; set; }
    }

    public class AppMenu
    {
        public List<AppPage> Pages { get; set; }
    }

    public class NextStopAppMenu
    {
        public List<AppPage> Pages { get; set; }
    }

    public class NexStopAppSettings
    {
        public string AppCenterIDString { get; set; }
        public bool AppHasProfileImage { get; set; }
        /// <summary>
        /// Holds the NextStop page list in a NextStopAppMenu, as Menu does for DralenixAppSettings.
        /// </summary>
        public NextStopAppMenu Features { get; set; }
        public bool HasOnlyFreeTicketsDefault { get; set; }
        public LoginSettings Login { get; set; }
        public MSAL_Config MSAL { get; set; }
        public bool MapTrafficLayer { get; set; }
        public bool ReadonlyAccount { get; set; }
        public RegistrationConfiguration Registration { get; set; }
        public bool ShowBusesNotInService { get; set; }
        /// <summary>
        /// An enum, so when a seed leaves it unset it defaults to BusTracker, the first AppPage
        /// member.
        /// </summary>
        public AppPage WelcomeMessageAction { get; set; }
    }

    public class LoginSettings
    {
        public bool Required { get; set; }
        /// <summary>
        /// When unset, Type defaults to None, the first LoginType member.
        /// </summary>
        public LoginType Type { get; set; }
    }

    public enum LoginType
    {
        None,
        Email,
        Phone,
        MSAL
    }

    public class RegistrationConfiguration
    {
        /// <summary>
        /// Holds RegistrationPage values, in the order they were added to the list.
        /// </summary>
        public List<RegistrationPage> Pages { get; set; }
    }

    public enum RegistrationPage
    {
        Terms,
        Student,
        AccessibilityNeeds,
        AcademicAccommodation,
        Flight
    }

    public class NSEmployeeAppSettings
    {
        public DriverAppConfig Settings { get; set; }
    }

    public class DriverAppConfig
    {
        public bool AcceptCards { get; set; }
        public bool AcceptFreeTicket { get; set; }
        public bool AcceptMifareCards { get; set; }
        public bool AnnounceNextStop { get; set; }
        public bool DisplayNextStop { get; set; }
        public bool EstArrivalTracking { get; set; }
        public bool ExternalAccessISScanner { get; set; }
        public bool ExternalMifareScanner { get; set; }
        public bool NotifyScans { get; set; }
        public bool ShowAllJourneys { get; set; }
        public bool ShowLineName { get; set; }
        public bool UsesScanner { get; set; }
        public bool VehicleTracking { get; set; }
    }
}
