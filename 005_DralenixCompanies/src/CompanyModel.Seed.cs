/*
 * Turns a CompanyEnum value into a filled CompanyModel. The constructor switches on the id and
 * passes isProduction to that company's seed method, which assigns Id, Company, Urls and
 * AppConfiguration itself. The three region lists get empty lists from their initializers, which
 * run before the constructor body, so a seed or a later caller can add names without a null check.
 * Configuration builds one model this way for each requested id.
 */
using Dralenix.Companies.Models;
using System.Collections.Generic;

namespace Dralenix.Companies
{
    public partial class CompanyModel
    {
        /// <summary>
        /// Builds the company from the seed of the given id; isProduction picks live or test hosts.
        /// </summary>
        public CompanyModel(CompanyEnum id, bool isProduction)
        {
            // There is no default branch, so for an id that is not listed no seed runs and only
            // the initializer values remain.
            switch (id)
            {
                // Each case ends with break, so exactly one seed runs and no case falls through to
                // the next.
                case CompanyEnum.Welsalor: SeedWelsalor(isProduction); break;
                case CompanyEnum.Lynx: SeedLynx(isProduction); break;
                case CompanyEnum.LanriMex: SeedLanriMex(isProduction); break;
                case CompanyEnum.Arm: SeedArm(isProduction); break;
                case CompanyEnum.OBROVIO: SeedOBROVIO(isProduction); break;
                case CompanyEnum.OBROVIOParent: SeedOBROVIOParent(isProduction); break;
                case CompanyEnum.Lorravik: SeedLorravik(isProduction); break;
                case CompanyEnum.LorravikNSA: SeedLorravikNSA(isProduction); break;
                case CompanyEnum.MelraRo: SeedMelraRo(isProduction); break;
                case CompanyEnum.Welritix: SeedWelritix(isProduction); break;
                case CompanyEnum.GallaLor: SeedGallaLor(isProduction); break;
                case CompanyEnum.Cylaren: SeedCylaren(isProduction); break;
                case CompanyEnum.CynoBex: SeedCynoBex(isProduction); break;
                case CompanyEnum.AlroRex: SeedAlroRex(isProduction); break;
                case CompanyEnum.Prospect: SeedProspect(isProduction); break;
                case CompanyEnum.ProspectDravenexCollege: SeedProspectDravenexCollege(isProduction); break;
                case CompanyEnum.ProspectZalderex: SeedProspectZalderex(isProduction); break;
                case CompanyEnum.ProspectTORLARA: SeedProspectTORLARA(isProduction); break;
                case CompanyEnum.TalneNo: SeedTalneNo(isProduction); break;
                case CompanyEnum.Bradano: SeedBradano(isProduction); break;
                case CompanyEnum.Masons: SeedMasons(isProduction); break;
                case CompanyEnum.BraleLix: SeedBraleLix(isProduction); break;
                case CompanyEnum.Torvavik: SeedTorvavik(isProduction); break;
                case CompanyEnum.TorvavikPelnenia: SeedTorvavikPelnenia(isProduction); break;
                case CompanyEnum.TorvavikMelrezoPark: SeedTorvavikMelrezoPark(isProduction); break;
                case CompanyEnum.TorvavikEVRETIA: SeedTorvavikEVRETIA(isProduction); break;
                case CompanyEnum.StagecoachUKBus: SeedStagecoachUKBus(isProduction); break;
                case CompanyEnum.NXSolutions: SeedNXSolutions(isProduction); break;
                case CompanyEnum.SELTENIABrimedorUni: SeedSELTENIABrimedorUni(isProduction); break;
                case CompanyEnum.SELTENIANordazaUni: SeedSELTENIANordazaUni(isProduction); break;
                case CompanyEnum.SELTENIAZentaVik: SeedSELTENIAZentaVik(isProduction); break;
                case CompanyEnum.ValteRel: SeedValteRel(isProduction); break;
                // This case calls SeedQuaroRelCitylink rather than a method named after BrineVo.
                // It is the one case whose seed name differs from its enum name; QuaroRel below
                // keeps SeedQuaroRel.
                case CompanyEnum.BrineVo: SeedQuaroRelCitylink(isProduction); break;
                case CompanyEnum.PelraFen: SeedPelraFen(isProduction); break;
                case CompanyEnum.Dorlerio: SeedDorlerio(isProduction); break;
                case CompanyEnum.DorsaTor: SeedDorsaTor(isProduction); break;
                case CompanyEnum.ZentaVik: SeedZentaVik(isProduction); break;
                case CompanyEnum.ZentaVikSELVEVO: SeedZentaVikSELVEVO(isProduction); break;
                case CompanyEnum.ZentaVikAlteTro: SeedZentaVikAlteTro(isProduction); break;
                case CompanyEnum.ZentaVikMyWorkBus: SeedZentaVikMyWorkBus(isProduction); break;
                case CompanyEnum.QuaroRel: SeedQuaroRel(isProduction); break;
                case CompanyEnum.BrireNex: SeedBrireNex(isProduction); break;
                case CompanyEnum.BrireNexCyreVex: SeedBrireNexCyreVex(isProduction); break;
                case CompanyEnum.EllaTor: SeedEllaTor(isProduction); break;
                case CompanyEnum.PrisaZo: SeedPrisaZo(isProduction); break;
                case CompanyEnum.Bravonex: SeedBravonex(isProduction); break;
                case CompanyEnum.Whippet: SeedWhippet(isProduction); break;
                case CompanyEnum.NorvaNex: SeedNorvaNex(isProduction); break;
            }
        }

        /// <summary>
        /// Region filters set through RegionShowingImplementation; empty means no filtering.
        /// </summary>
        public List<string> RegionsToShow { get; set; } = new List<string>();
        /// <summary>
        /// Also starts empty, so an empty list here means no filtering by region type, as with
        /// RegionsToShow.
        /// </summary>
        public List<string> RegionTypesToShow { get; set; } = new List<string>();
        /// <summary>
        /// Also starts empty. The three lists are separate objects, so one can be filled while the
        /// others stay empty.
        /// </summary>
        public List<string> RegionsToIgnore { get; set; } = new List<string>();

        /// <summary>
        /// Seeds NorvaNex. Each URL depends on isProduction, the company lists a single contact,
        /// and only the Dralenix passenger app gets settings, so NextStopPassenger and DriverApp
        /// stay null.
        /// </summary>
        private void SeedNorvaNex(bool isProduction)
        {
            // The seed assigns Id itself rather than copying the constructor argument, so each
            // seed must set its own id.
            Id = CompanyEnum.NorvaNex;
            // NOC_Other and SumUpAffiliateKey are never set here, so they stay null.
            Company = new CompanyInfo
            {
                Identifier = "dbd48a8f-5e2a-4afe-b2ea-b0f129a2d135",
                Guid = "7540ad92-a95a-4384-87d2-4bf2b6f84d73",
                GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
                Name = "NorvaNex",
                Description = "Live bus tracking, service information and mobile ticketing.",
                JourneyPlannerOperators = new List<string> { "NorvaNex" },
                NOC = "NRVX",
                DefaultLocation = new Location
                {
                    Latitude = 52.205337,
                    Longitude = 0.121817
                },
                Contacts = new List<Contact>
                {
                    new Contact
                    {
                        // This contact's address sets no Line2, so that line stays null.
                        SupportEmail = "support@shuttle-tickets.example",
                        Name = "NorvaNex Shuttles Ltd",
                        Address = new Address
                        {
                            Line1 = "1 Example Street",
                            Town = "Exampleton",
                            County = "Example County",
                            PostCode = "NX1 1AA"
                        },
                        Telephone = "01632 960 048"
                    }
                }
            };
            // Each host is picked by isProduction. Website has the same value on both sides, and
            // TicketsUrl and UsingMTicketsUrl are left null.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.transitportal.example" : "https://nsa.transitportal.example",
                DralenixBase = isProduction ? "https://portal.shuttle-tickets.example" : "https://devportal.shuttle-tickets.example",
                Website = isProduction ? "https://www.shuttle-tickets.example" : "https://www.shuttle-tickets.example",
                Websockets = isProduction ? "https://dashboard.transitportal.example" : "https://devdashboard.transitportal.example"
            };
            // Only DralenixPassenger is filled, and HasFares is its only true flag.
            // HasBusTimingStatus, MapTrafficLayer, the three ShowRegion flags and
            // UsesFeaturedRegions stay false. The menu lists eleven pages in the order written and
            // leaves out Basket, BookACoach, BuyBusPass, Subscriptions and ChangeMap.
            AppConfiguration = new Apps
            {
                DralenixPassenger = new DralenixAppSettings
                {
                    AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;",
                    HasFares = true,
                    Menu = new AppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusTracker,
                            AppPage.BusServices,
                            AppPage.JourneyPlanner,
                            AppPage.ServiceUpdates,
                            AppPage.Social,
                            AppPage.BuyTickets,
                            AppPage.MyTickets,
                            AppPage.GroupTickets,
                            AppPage.FriendsFamily,
                            AppPage.Rewards,
                            AppPage.Refer
                        }
                    }
                }
            };
        }
    }
}
