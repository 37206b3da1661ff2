/*
 * Populates one CompanyModel with the fixed settings of a single operator: each private Seed
 * method sets the shared Id, Company, Urls and AppConfiguration properties, and reads isProduction
 * only to choose between two URL sets. Most methods build these properties from scratch with
 * object initializers, so any member they do not name keeps the value its constructor gives it.
 * Three methods call another seed first and then overwrite selected values, which makes call order
 * matter: SeedZentaVikAlteTro and SeedZentaVikMyWorkBus build on SeedZentaVik, and
 * SeedBrireNexCyreVex builds on SeedBrireNex. Each call allocates new objects, so later in-place
 * edits touch only the instances the base call just made.
 */
using Dralenix.Companies.Models;
using System;
using System.Collections.Generic;

namespace Dralenix.Companies
{
    public partial class CompanyModel
    {

        /// <summary>
        /// Fills the model for the ValteRel entry and replaces all four shared properties. It
        /// configures a NextStop passenger app and a DriverApp, but no DralenixPassenger.
        /// </summary>
        private void SeedValteRel(bool isProduction)
        {
            // Nothing in this method reads Id back, so the order of the four assignments here does
            // not affect the result.
            Id = CompanyEnum.ValteRel;
            // A new CompanyInfo replaces any earlier one entirely. Fields left out of this
            // initializer, such as JourneyPlannerOperators, take CompanyInfo's constructed
            // defaults rather than values from an earlier seed.
            Company = new CompanyInfo
            {
                Identifier = "5389s211-d321-9hte-df9b-7015k75d98p",
                Guid = "8848l029-h956-5a8t-ye9b-1154f58f073h",
                GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
                Name = "CityLeap",
                Description = "",
                NOC = "NXHP",
                DefaultLocation = new Location()
                {
                    Latitude = 52.475417,
                    Longitude = -1.888493
                },
                Contacts = new List<Contact> { new Contact
                {
                    // This contact sets Name, Telephone and SupportEmail only. Address is never
                    // assigned, so code that reads Contacts[0].Address gets the Contact
                    // constructor's default.
                    Name = "Northgate Mobility Group",

                    Telephone = "01632 960101",
                    SupportEmail = "support@cityleap.example"

                } }
            };
            // Each URL picks its left branch when isProduction is true and its right branch when
            // it is false. For Website the two strings differ only by the trailing slash.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.transitportal.example" : "https://staging-nsa.transitportal.example",
                DralenixBase = isProduction ? "https://cityleap.transitportal.example" : "https://staging-cityleap.transitportal.example",
                Website = isProduction ? "https://northgate-mobility.example/" : "https://northgate-mobility.example",
                Websockets = isProduction ? "https://dashboard.transitportal.example" : "https://devdashboard.transitportal.example"
            };
            // Only NextStopPassenger and DriverApp are assigned, so DralenixPassenger keeps its
            // constructed default. The passenger page list holds three entries in insertion order
            // (BusServices, MyTickets, BuyTickets), and WelcomeMessageAction names BuyTickets,
            // which is one of them. Login requires an account of the Email type. The empty
            // RegistrationConfiguration initializer leaves every registration setting at its
            // default. DriverApp sets only ShowLineName, UsesScanner and NotifyScans, and every
            // other DriverAppConfig flag keeps its default.
            AppConfiguration = new Apps
            {

                NextStopPassenger = new NexStopAppSettings
                {
                    Features = new NextStopAppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusServices,
                            AppPage.MyTickets,
                            AppPage.BuyTickets,
                               }

                    },
                    WelcomeMessageAction = AppPage.BuyTickets,
                    AppHasProfileImage = false,
                    AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;",
                    Login = new LoginSettings
                    {
                        Required = true,
                        Type = LoginType.Email
                    },
                    Registration = new RegistrationConfiguration
                    {

                    }

                },

                DriverApp = new NSEmployeeAppSettings
                {
                    Settings = new DriverAppConfig
                    {
                        ShowLineName = true,
                        UsesScanner=true,
                        NotifyScans=false
                    }
                }
            };
        }

        /// <summary>
        /// Fills the model for CompanyEnum.BrineVo. Its DefaultLocation, NOC, contact address and
        /// telephone repeat the literals in SeedQuaroRel, and its support email repeats
        /// SeedBrireNex's. Editing one copy therefore leaves the others unchanged.
        /// </summary>
        private void SeedQuaroRelCitylink(bool isProduction)
        {
            // Id becomes BrineVo rather than a value named after this method, so anything that
            // identifies the entry by Id sees it as BrineVo.
            Id = CompanyEnum.BrineVo;
            // A fresh CompanyInfo with GoogleAPIKey and Description set. JourneyPlannerOperators
            // is not named, so it keeps its constructed default.
            Company = new CompanyInfo
            {
                Identifier = "5841f013-g116-4olb-df9b-5015r25d15h",
                Guid = "4459a024-h019-5a8t-ye9b-2685a58f023d",
                GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
                Name = "Riverlink X7",
                Description = "",
                NOC = "NADT",
                DefaultLocation = new Location()
                {
                    Latitude = 51.474508,
                    Longitude = -3.141764
                },
                Contacts = new List<Contact> { new Contact
                {
                    // This is the only contact for the entry. Its Address fills Line1, Town,
                    // County and PostCode but not Line2. The Address block and Telephone are the
                    // same literals used in SeedQuaroRel.
                    SupportEmail = "info@harbourgroup.example",
                    Name = "Harbour Group Ltd",
                    Address = new Address
                    {
                        Line1 = "1 Quay Street",
                        Town = "",
                        County = "Portmere",
                        PostCode = "PM1 1AA"
                    },
                    Telephone = "01632 960202"
                } }
            };
            // In production, NextStopBase and Websockets point at hosts shared with other entries,
            // while DralenixBase and Website are specific to this one. All four values change when
            // isProduction is false.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.transitportal.example" : "https://nsa.transitportal.example",
                DralenixBase = isProduction ? "https://portal.harbourcoaches-uk.example" : "https://devportal.harbourcoaches-uk.example",
                Website = isProduction ? "https://www.harbourgroup.example" : "https://hgcms.transitportal.example",
                Websockets = isProduction ? "https://dashboard.transitportal.example" : "https://devdashboard.transitportal.example"
            };
            // Configures two passenger apps and no DriverApp. DralenixPassenger.Menu lists seven
            // pages and NextStopPassenger.Features lists three. Neither app sets
            // AppCenterIDString, Login or Registration, so those keep their defaults.
            AppConfiguration = new Apps
            {

                DralenixPassenger = new DralenixAppSettings
                {
                    Menu = new AppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusTracker,
                            AppPage.BusServices,
                            AppPage.BuyTickets,
                            AppPage.MyTickets,
                            AppPage.ServiceUpdates,
                            AppPage.Social,
                            AppPage.JourneyPlanner
                        }
                    }
                },
                NextStopPassenger = new NexStopAppSettings
                {
                    Features = new NextStopAppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusServices,
                            AppPage.MyTickets,
                            AppPage.BuyTickets
                    }

                    }
                }

            };

        }

        /// <summary>
        /// Fills the model for PelraFen with a DralenixPassenger-only configuration. Its
        /// JourneyPlannerOperators list holds one name, equal to the company Name.
        /// </summary>
        private void SeedPelraFen(bool isProduction)
        {
            // The Id here matches the method name.
            Id = CompanyEnum.PelraFen;
            // JourneyPlannerOperators is a one-item list. Description is not set here, unlike in
            // SeedValteRel, so it keeps CompanyInfo's default.
            Company = new CompanyInfo
            {
                Identifier = "711rl4f9-424r-4cg7-a13c-baf2657d3771",
                Guid = "1887t120-i339-9p9e-yp9b-9894r67t124l",
                GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
                JourneyPlannerOperators = new List<string>() { "Meadowline" },
                Name = "Meadowline",
                NOC = "GPLM",
                DefaultLocation = new Location()
                {
                    Latitude = 51.9980906,
                    Longitude = -0.7032441
                },
                Contacts = new List<Contact> { new Contact
                {
                    // This is the only contact for the operator. It sets Name, SupportEmail, an
                    // Address without Line2, and Telephone.
                    Name="Meadowline Ltd",
                    SupportEmail = "info@meadowline.example",
                    Address = new Address
                    {
                        Line1 = "4 Market Row",
                    Town = "Elmbrook",
                    County = "Northshire",
                    PostCode = "NS1 2AB"
                    },
                    Telephone = "01632 960303"
                } }
            };
            // Website resolves to the same http URL whether isProduction is true or false. Only
            // NextStopBase, DralenixBase and Websockets switch with the flag.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.transitportal.example" : "https://nsa.transitportal.example",
                DralenixBase = isProduction ? "https://portal.meadowline.example" : "https://devmeadowline.transitportal.example",
                Website = isProduction ? "http://www.meadowline.example/" : "http://www.meadowline.example/",
                Websockets = isProduction ? "https://dashboard.transitportal.example" : "https://devdashboard.transitportal.example"
            };
            // DralenixPassenger carries an AppCenterIDString of semicolon-separated platform=value
            // pairs with android listed first, plus a seven-page menu. NextStopPassenger and
            // DriverApp are not assigned and keep their defaults.
            AppConfiguration = new Apps
            {
                DralenixPassenger = new DralenixAppSettings
                {
                    AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;",
                    Menu = new AppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusServices,
                             AppPage.BusTracker,
                              AppPage.JourneyPlanner,
                            AppPage.BuyTickets,
                            AppPage.MyTickets,
                            AppPage.ServiceUpdates,
                            AppPage.Social
                        }
                    }
                }

            };

        }

        /// <summary>
        /// Fills the model for Dorlerio. It has the same shape as SeedPelraFen, with the same page
        /// order plus FriendsFamily appended as an eighth page.
        /// </summary>
        private void SeedDorlerio(bool isProduction)
        {
            // The Id here matches the method name, and each of the following blocks replaces its
            // property outright.
            Id = CompanyEnum.Dorlerio;
            // Company sets GoogleAPIKey and a one-entry JourneyPlannerOperators list equal to
            // Name. Description is left at its default.
            Company = new CompanyInfo
            {
                Identifier = "7893f016-g154-4olb-df9b-5015r80d30h",
                Guid = "1002a029-e089-4e9b-ac9b-5010a60d460d",
                GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
                JourneyPlannerOperators = new List<string>() { "Kestrel Coaches" },
                Name = "Kestrel Coaches",
                NOC = "SESX",
                DefaultLocation = new Location()
                {
                    Latitude = 51.579976,
                    Longitude = 0.708858
                },
                Contacts = new List<Contact> { new Contact
                {
                    // This is the only contact in the file without SupportEmail, so that field
                    // keeps Contact's default. The address is split across Line1 and Line2.
                    Name="Kestrel Coaches",
                    Address = new
                    Address
                    {
                        Line1 = "Millfield Trading Park",
                        Line2 = "Bridge Road",
                        Town = "Oakhaven",
                        County = "Eastshire",
                        PostCode = "ES2 3CD"
                    },
                    Telephone = "01632 960404"
                } }
            };
            // Website is identical in both branches. DralenixBase switches between two hosts that
            // differ only by a dev prefix.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.transitportal.example" : "https://nsa.transitportal.example",
                DralenixBase = isProduction ? "https://kestrelcoaches-portal.transitportal.example" : "https://devkestrelcoaches-portal.transitportal.example",
                Website = isProduction ? "http://www.kestrelcoaches.example/" : "http://www.kestrelcoaches.example/",
                Websockets = isProduction ? "https://dashboard.transitportal.example" : "https://devdashboard.transitportal.example"
            };
            // Uses the same AppCenterIDString format as SeedPelraFen. The eight menu pages begin
            // with BusServices, BusTracker and JourneyPlanner and end with FriendsFamily. No
            // NextStopPassenger or DriverApp is configured.
            AppConfiguration = new Apps
            {
                DralenixPassenger = new DralenixAppSettings
                {
                    AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;",
                    Menu = new AppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusServices,
                             AppPage.BusTracker,
                              AppPage.JourneyPlanner,
                            AppPage.BuyTickets,
                            AppPage.MyTickets,
                            AppPage.ServiceUpdates,
                            AppPage.Social,
                            AppPage.FriendsFamily
                        }
                    }
                }

            };

        }

        /// <summary>
        /// Fills the model for DorsaTor with a NextStop passenger app only.
        /// </summary>
        private void SeedDorsaTor(bool isProduction)
        {
            // The Id here matches the method name.
            Id = CompanyEnum.DorsaTor;
            // Company omits GoogleAPIKey, Description and JourneyPlannerOperators, so all three
            // keep CompanyInfo's defaults.
            Company = new CompanyInfo
            {
                Identifier = "641dl4e6-494r-4cg7-a13c-baf2657d3717",
                Guid = "5295a017-i319-5a9e-yp9b-1734a58t714l",
                Name = "Fenway Lines",
                NOC = "GROE",
                DefaultLocation = new Location()
                {
                    Latitude = 52.38677,
                    Longitude = 0.204326
                },
                Contacts = new List<Contact> { new Contact
                {
                    // This single contact sets SupportEmail, Name, an Address without Line2, and
                    // Telephone.
                    SupportEmail = "sales@fenwaylines.example",
                    Name = "Fenway Lines",
                    Address = new Address
                {
                    Line1 = "12 Orchard Lane",
                        Town = "Willowby",
                        County = "Fenshire",
                        PostCode = "FS3 4EF"},
                    Telephone = "01632 960505"
                } }
            };
            // Only Website stays fixed across environments; the other three URLs switch on
            // isProduction.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.transitportal.example" : "https://nsa.transitportal.example",
                DralenixBase = isProduction ? "https://fenwaylines.transitportal.example" : "https://devfenwaylines.transitportal.example",
                Website = isProduction ? "https://fenwaylines.example" : "https://fenwaylines.example",
                Websockets = isProduction ? "https://dashboard.transitportal.example" : "https://devdashboard.transitportal.example"
            };
            // NextStopPassenger lists four pages, with Subscriptions last. Login, Registration,
            // WelcomeMessageAction and AppCenterIDString are not set. DralenixPassenger and
            // DriverApp keep their defaults.
            AppConfiguration = new Apps
            {
                NextStopPassenger = new NexStopAppSettings
                {
                    Features = new NextStopAppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusServices,
                            AppPage.MyTickets,
                            AppPage.BuyTickets,
                            AppPage.Subscriptions
                        }

                    }
                }
            };

        }

        /// <summary>
        /// Sets Id, Company and Urls for ZentaVik but never assigns AppConfiguration, so that
        /// property keeps whatever value the model already held. SeedZentaVikAlteTro and
        /// SeedZentaVikMyWorkBus call this method first and build on its result.
        /// </summary>
        private void SeedZentaVik(bool isProduction)
        {
            // Both callers that build on this method overwrite this Id straight away, so it
            // remains only when SeedZentaVik runs on its own.
            Id = CompanyEnum.ZentaVik;
            // No GoogleAPIKey or Description is set here. SeedZentaVikSELVEVO repeats this
            // DefaultLocation and SeedZentaVikAlteTro repeats this NOC, each as separate literals.
            Company = new CompanyInfo
            {
                Identifier = "411dl4e6-494r-4cg7-a13c-baf2657d3717",
                Guid = "5125a074-i859-6o9e-yp9b-1734a58t714l",
                Name = "Crown Crossing",

                NOC = "KNGF",
                DefaultLocation = new Location()
                {
                    Latitude = 51.378661,
                    Longitude = 0.579522
                },
                Contacts = new List<Contact> { new Contact
                {
                    // This single contact sets SupportEmail, Name, an Address without Line2, and
                    // Telephone.
                    SupportEmail = "commuter@crowncrossing.example",
                    Name = "Crown Crossing Ltd",
                    Address = new Address
                {
                    Line1 = "The Depot, Linden Lane",
                        Town = "Stonebridge",
                        County = "Southshire",
                        PostCode = "SH5 6GH"},
                    Telephone = "01632 960606"
                } }
            };
            // SeedZentaVikAlteTro later edits this Urls object in place, so its NextStopBase and
            // Websockets values carry over to that entry unchanged.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.transitportal.example" : "https://nsa.transitportal.example",
                DralenixBase = isProduction ? "https://crowncrossing.transitportal.example" : "https://devcrowncrossing.transitportal.example",
                Website = isProduction ? "https://www.crowncrossing.example" : "https://www.crowncrossing.example",
                Websockets = isProduction ? "https://dashboard.transitportal.example" : "https://devdashboard.transitportal.example"
            };

        }

        /// <summary>
        /// Fills the model for ZentaVikSELVEVO without calling SeedZentaVik, although it shares
        /// that method's DefaultLocation. It sets thirteen DriverAppConfig flags explicitly, as
        /// SeedZentaVikAlteTro also does. It is the only method that sets
        /// HasOnlyFreeTicketsDefault.
        /// </summary>
        private void SeedZentaVikSELVEVO(bool isProduction)
        {
            // The Id here matches the method name.
            Id = CompanyEnum.ZentaVikSELVEVO;
            // Company sets GoogleAPIKey but not Description or JourneyPlannerOperators.
            Company = new CompanyInfo
            {
                Identifier = "ee72406e-254f-46e4-b19b-5da753d115e3",
                Guid = "ecfd3903-02c1-4a69-b1c0-a47ab7da723d",
                Name = "Crown Crossing WCU",
                NOC = "CLKL",
                GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
                DefaultLocation = new Location()
                {
                    Latitude = 51.378661,
                    Longitude = 0.579522
                },
                Contacts = new List<Contact> { new Contact
                {
                    // This contact carries only SupportEmail and Telephone, so Name and Address
                    // keep Contact's defaults.
                    SupportEmail = "facilities@westcity-university.example",
                    Telephone = "01632 960707"
                } }
            };
            // Website is the same in both branches; the other three URLs switch on isProduction.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.transitportal.example" : "https://nsa.transitportal.example",
                DralenixBase = isProduction ? "https://wcu.transitportal.example" : "https://pentest-nx.transitportal.example",
                Website = isProduction ? "https://www.westcity-university.example" : "https://www.westcity-university.example",
                Websockets = isProduction ? "https://dashboard.transitportal.example" : "https://devdashboard.transitportal.example"
            };
            // DriverApp sets thirteen flags to the same values SeedZentaVikAlteTro uses. Of the
            // three accept flags, only AcceptFreeTicket is true, which matches
            // HasOnlyFreeTicketsDefault being true on the passenger side. Login sets Type to Email
            // but not Required, so Required keeps its default, and Registration is built empty.
            // The AppCenterIDString lists ios before android, the reverse of most other entries in
            // the file.
            AppConfiguration = new Apps
            {
                DriverApp = new NSEmployeeAppSettings()
                {
                    Settings = new DriverAppConfig()
                    {
                        ShowAllJourneys = false,
                        NotifyScans = false,
                        UsesScanner = true,
                        ExternalAccessISScanner = false,
                        ExternalMifareScanner = false,
                        AcceptMifareCards = false,
                        AcceptFreeTicket = true,
                        AcceptCards = false,
                        ShowLineName = true,
                        VehicleTracking = true,
                        DisplayNextStop = false,
                        AnnounceNextStop = false,
                        EstArrivalTracking = false
                    }
                },
                NextStopPassenger = new NexStopAppSettings
                {
                    AppCenterIDString = "ios=YOUR_IOS_APP_SECRET;android=YOUR_ANDROID_APP_SECRET;",
                    Features = new NextStopAppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusServices,
                            AppPage.MyTickets,
                            AppPage.BuyTickets
                        }

                    },
                    Registration = new RegistrationConfiguration
                    {

                    },
                    Login = new LoginSettings
                    {
                        Type = LoginType.Email
                    },
                    HasOnlyFreeTicketsDefault = true
                }
            };

        }

        /// <summary>
        /// Builds the ZentaVikAlteTro entry by running SeedZentaVik first. It then replaces Id,
        /// Company and AppConfiguration wholesale and patches two of the four URLs in place. The
        /// call must come first, because the in-place URL edits act on the Urls object that
        /// SeedZentaVik has just created.
        /// </summary>
        private void SeedZentaVikAlteTro(bool isProduction)
        {

            // This call supplies Urls and, briefly, Id and Company. NextStopBase and Websockets
            // survive from it, because only DralenixBase and Website are changed below.
            SeedZentaVik(isProduction);
            // Overwrites the ZentaVik Id that the previous call set.
            Id = CompanyEnum.ZentaVikAlteTro;
            // Replaces the CompanyInfo from SeedZentaVik entirely, so none of its fields carry
            // over, even though NOC is the same literal. GoogleAPIKey is set here, whereas the
            // base method leaves it unset.
            Company = new CompanyInfo
            {
                Identifier = "83736ff5-f324-4fc7-a080-3272f92e437e",
                Guid = "ea5e63ceb-76c0-4076-94f0-9defde3b8cf3",
                Name = "Crown Crossing HCU",
                NOC = "KNGF",
                GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
                DefaultLocation = new Location()
                {
                    Latitude = 51.29678808,
                    Longitude = 1.063948181
                },
                Contacts = new List<Contact> { new Contact
                {
                    // The address sets Line1, Line2, Town and PostCode but not County.
                    Name = "Hillcrest Campus Mobility Office",
                    Address = new Address
                    {
                        Line1 = "Campus Services Building",
                        Line2 = "Hillcrest Campus",
                        Town = "Hillcrest",
                        PostCode = "HC1 8JK"
                    },
                    SupportEmail = "mobility@hillcrest-campus.example",
                    Telephone = "01632 960808"
                } }
            };
            // Changes the Urls instance that SeedZentaVik created instead of building a new one.
            // NextStopBase and Websockets therefore keep their ZentaVik values for the same
            // isProduction flag.
            Urls.DralenixBase = isProduction ? "https://hillcrest-campus.transitportal.example" : "https://devhillcrest-campus.transitportal.example";
            // Both branches give the same URL, so the flag has no effect on Website.
            Urls.Website = isProduction ? "https://www.hillcrest-campus.example" : "https://www.hillcrest-campus.example";
            // A new Apps replaces whatever AppConfiguration held, which SeedZentaVik never sets.
            // The DriverApp flags match SeedZentaVikSELVEVO exactly. The NextStop passenger app
            // shows a single page, BusServices, and its Login Type is None with Required unset.
            // Unlike SeedZentaVikSELVEVO, HasOnlyFreeTicketsDefault is not assigned and keeps its
            // default.
            AppConfiguration = new Apps
            {
                DriverApp = new NSEmployeeAppSettings()
                {
                    Settings = new DriverAppConfig()
                    {
                        ShowAllJourneys = false,
                        NotifyScans = false,
                        UsesScanner = true,
                        ExternalAccessISScanner = false,
                        ExternalMifareScanner = false,
                        AcceptMifareCards = false,
                        AcceptFreeTicket = true,
                        AcceptCards = false,
                        ShowLineName = true,
                        VehicleTracking = true,
                        DisplayNextStop = false,
                        AnnounceNextStop = false,
                        EstArrivalTracking = false
                    },
                  
                },
                NextStopPassenger = new NexStopAppSettings
                {
                    AppCenterIDString = "ios=YOUR_IOS_APP_SECRET;android=YOUR_ANDROID_APP_SECRET;",
                    Features = new NextStopAppMenu
                    {
                        Pages = new List<AppPage>
                        {

                            AppPage.BusServices
                        }

                    },
                    Registration = new RegistrationConfiguration
                    {

                    },
                    Login = new LoginSettings
                    {
                        Type = LoginType.None
                    }
                }
            };
        }

        /// <summary>
        /// Produces an entry identical to SeedZentaVik apart from Id. Company and Urls come from
        /// that call, and since neither method assigns AppConfiguration, it keeps whatever the
        /// model held before.
        /// </summary>
        private void SeedZentaVikMyWorkBus(bool isProduction)
        {
            // Supplies Company and Urls for this entry unchanged.
            SeedZentaVik(isProduction);
            // The only value this method changes after the base call.
            Id = CompanyEnum.ZentaVikMyWorkBus;
        }

        /// <summary>
        /// Fills the model for QuaroRel. Its DefaultLocation, NOC and contact address match the
        /// literals in SeedQuaroRelCitylink. It is the only entry with two JourneyPlannerOperators.
        /// </summary>
        private void SeedQuaroRel(bool isProduction)
        {
            // The Id here matches the method name.
            Id = CompanyEnum.QuaroRel;
            // Company sets a non-empty Description, and JourneyPlannerOperators holds two names
            // that the List keeps in this order.
            Company = new CompanyInfo
            {
                Identifier = "658a52c3-5c18-4b15-8539-c936e6dde218",
                Guid = "1225a029-t019-5a9e-ye9b-1114a58f058p",
                GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
                Name = "Bayside Lines",
                Description = "Operating quality services across Portmere, Eastbay, Westbay & Hillford.",
                NOC = "NADT",
                JourneyPlannerOperators = new List<string>() { "N.A.T. Group", "Adventure Travel" },
                DefaultLocation = new Location()
                {
                    Latitude = 51.474508,
                    Longitude = -3.141764
                },
                Contacts = new List<Contact> { new Contact
                {
                    // Uses the same Address and Telephone literals as SeedQuaroRelCitylink, with a
                    // different Name and SupportEmail.
                    SupportEmail = "info@baysidelines.example",
                    Name = "Bayside Lines",
                    Address = new Address
                    {
                        Line1 = "1 Quay Street",
                        Town = "",
                        County = "Portmere",
                        PostCode = "PM1 1AA"
                    },
                    Telephone = "01632 960202"
                } }
            };
            // Website is identical in both branches; the other three URLs switch on isProduction.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.transitportal.example" : "https://nsa.transitportal.example",
                DralenixBase = isProduction ? "https://portal.baysidelines.example" : "https://devportal.baysidelines.example",
                Website = isProduction ? "https://www.baysidelines.example" : "https://www.baysidelines.example",
                Websockets = isProduction ? "https://dashboard.transitportal.example" : "https://devdashboard.transitportal.example"
            };
            // DralenixPassenger sets only AppCenterIDString. Its Menu is not assigned, so the page
            // list is whatever DralenixAppSettings builds by default. Every other
            // DralenixPassenger in this file lists its pages explicitly.
            AppConfiguration = new Apps
            {

                DralenixPassenger = new DralenixAppSettings
                {
                    AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;"
                }

            };

        }

        /// <summary>
        /// Fills the model for BrireNex with a NextStop passenger app and a DriverApp.
        /// SeedBrireNexCyreVex calls this method first and then edits the NextStopPassenger object
        /// it creates, so that object has to be assigned here for the derived entry to work.
        /// </summary>
        private void SeedBrireNex(bool isProduction)
        {
            // The Id here matches the method name. SeedBrireNexCyreVex replaces it after calling
            // this method.
            Id = CompanyEnum.BrireNex;
            // Company sets GoogleAPIKey but not Description or JourneyPlannerOperators. NOC
            // repeats the value used by both QuaroRel entries, so NOC alone does not tell these
            // entries apart.
            Company = new CompanyInfo
            {
                Identifier = "8751h121-h114-1wlb-df5g-6617r81leda",
                Guid = "446k204-e117-7i5y-rf9b-7011a40g3124n",
                Name = "Harbour Coaches",
                NOC = "NADT",
                GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
                DefaultLocation = new Location()
                {
                    Latitude = 51.471056,
                    Longitude = -3.141966
                },
                Contacts = new List<Contact> { new Contact
                {
                    // The address sets Line1, Line2, Town and PostCode but not County. Telephone
                    // matches both QuaroRel entries, and SupportEmail matches
                    // SeedQuaroRelCitylink.
                    Name = "Harbour Coaches",
                    Address = new Address
                    {
                        Line1 = "Bayside Lines",
                        Line2 = "Quay St",
                        Town = "Portmere",
                    PostCode = "PM1 1AA"},
                    Telephone = "01632 960202",
                    SupportEmail = "info@harbourgroup.example"
                } }
            };
            // DralenixBase switches hosts with isProduction, but Website does not.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.transitportal.example" : "https://nsa.transitportal.example",
                DralenixBase = isProduction ? "https://portal.harbourcoaches.example" : "https://staging-portal.harbourcoaches.example",
                Website = isProduction ? "https://www.harbourcoaches.example" : "https://www.harbourcoaches.example",
                Websockets = isProduction ? "https://dashboard.transitportal.example" : "https://devdashboard.transitportal.example"
            };
            // NextStopPassenger has four pages with Basket last, and Login requires an Email
            // account. Registration is a default-constructed RegistrationConfiguration, which
            // SeedBrireNexCyreVex later replaces. DriverApp sets five flags, including
            // VehicleTracking, and leaves the rest at their defaults.
            AppConfiguration = new Apps
            {
                NextStopPassenger = new NexStopAppSettings
                {
                    Features = new NextStopAppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusServices,
                            AppPage.BuyTickets,
                            AppPage.MyTickets,
                            AppPage.Basket
                        }

                    },
                    Login = new LoginSettings
                    {
                        Required = true,
                        Type = LoginType.Email
                    },
                    Registration = new RegistrationConfiguration()
                },
                DriverApp = new NSEmployeeAppSettings()
                {
                    Settings = new DriverAppConfig()
                    {
                        VehicleTracking = true,
                        ShowLineName = true,
                        UsesScanner = true,
                        NotifyScans = false,
                        AcceptMifareCards = false
                    }
                }
            };
        }

        /// <summary>
        /// Builds BrireNexCyreVex on top of SeedBrireNex. Company, Urls and DriverApp carry over
        /// unchanged, and only the NextStopPassenger settings are edited. SeedBrireNex must run
        /// first, because every later line dereferences AppConfiguration.NextStopPassenger, which
        /// that call creates.
        /// </summary>
        private void SeedBrireNexCyreVex(bool isProduction)
        {
            // Creates the base entry; the assignments that follow edit its objects in place.
            SeedBrireNex(isProduction);
            // Replaces the BrireNex Id that the base call set.
            Id = CompanyEnum.BrireNexCyreVex;
            // Replaces Login with a new object that holds the same Required and Type values
            // SeedBrireNex already set, so the login settings match the base entry.
            AppConfiguration.NextStopPassenger.Login = new LoginSettings
            {
                Required = true,
                Type = LoginType.Email
            };
            // Adds an AppCenterIDString, which the base entry's NextStopPassenger does not set.
            AppConfiguration.NextStopPassenger.AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;";
            // Replaces the empty base Registration with one that lists five RegistrationPage
            // values. The List keeps this order, with Terms first and Flight last.
            AppConfiguration.NextStopPassenger.Registration = new RegistrationConfiguration
            {
                Pages = new List<RegistrationPage>
                {
                    RegistrationPage.Terms,
                    RegistrationPage.Student,
                    RegistrationPage.AccessibilityNeeds,
                    RegistrationPage.AcademicAccommodation,
                    RegistrationPage.Flight
                }
            };
            // Sets the welcome action to BuyTickets, a page that is present in the inherited
            // four-page list.
            AppConfiguration.NextStopPassenger.WelcomeMessageAction = AppPage.BuyTickets;
        }

        /// <summary>
        /// Fills the model for EllaTor. Its DefaultLocation, NOC, JourneyPlannerOperators, contact
        /// Name and Address, and ten-page menu are the same literals as in SeedPrisaZo. The two
        /// entries differ in identifiers, names, descriptions, contact email and telephone, and
        /// DralenixBase hosts.
        /// </summary>
        private void SeedEllaTor(bool isProduction)
        {
            // The Id here matches the method name.
            Id = CompanyEnum.EllaTor;
            // Company sets Description, GoogleAPIKey and a one-entry JourneyPlannerOperators list.
            // That entry contains a non-ASCII letter, so comparisons against it need the same
            // Unicode form.
            Company = new CompanyInfo
            {
                Identifier = "49f14ff9-8c0b-4a9f-b00b-b7fa9bf6a83b",
                Guid = "4775a011-i019-5a9e-yp9b-1734a58t710p",
                GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
                Name = "Eastvale",
                Description = "Live bus tracking, service information and mobile ticketing for the Eastvale area.",
                NOC = "UNOE",
                JourneyPlannerOperators = new List<string>() { "unō" },
                DefaultLocation = new Location()
                {
                    Latitude = 51.787817,
                    Longitude = -0.232416
                },
                Contacts = new List<Contact> {
                    new Contact
                    {
                        // This contact sets SupportEmail, Name, Address (Line1, Town, County,
                        // PostCode) and Telephone. Its Name and Address match SeedPrisaZo's.
                        SupportEmail = "bus@eastvale-university.example",
                Name = "CampusLink",
                        Address = new Address{
                            Line1 = "Kite Avenue",
                            Town = "Westmoor",
                            County = "Westshire",
                            PostCode = "WM10 1XY"
                        },
                        Telephone = "01632 960909"
                    }
                }
            };
            // Outside production, NextStopBase uses the staging host, as in SeedValteRel,
            // SeedPrisaZo and SeedWhippet. Website does not change with the flag.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.transitportal.example" : "https://staging-nsa.transitportal.example",
                DralenixBase = isProduction ? "https://eastvale-portal.campuslink.example" : "https://staging-eastvale-campuslink.transitportal.example",
                Website = isProduction ? "https://www.campuslink.example" : "https://www.campuslink.example",
                Websockets = isProduction ? "https://dashboard.transitportal.example" : "https://devdashboard.transitportal.example"
            };
            // DralenixPassenger lists ten pages, the longest menu in the file, identical in
            // content and order to SeedPrisaZo's. No NextStopPassenger or DriverApp is set.
            AppConfiguration = new Apps
            {

                DralenixPassenger = new DralenixAppSettings
                {
                    Menu = new AppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusServices,
                            AppPage.BusTracker,
                            AppPage.JourneyPlanner,
                            AppPage.BuyTickets,
                            AppPage.MyTickets,
                            AppPage.ServiceUpdates,
                            AppPage.Social,
                            AppPage.Rewards,
                            AppPage.Refer,
                            AppPage.FriendsFamily
                        }
                    },
                    AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;"
                }

            };

        }

        /// <summary>
        /// Fills the model for PrisaZo with the same location, operator list and menu as
        /// SeedEllaTor, but with its own identifiers, name, description, contact email, telephone
        /// and portal hosts.
        /// </summary>
        private void SeedPrisaZo(bool isProduction)
        {
            // The Id here matches the method name.
            Id = CompanyEnum.PrisaZo;
            // NOC and JourneyPlannerOperators repeat SeedEllaTor's values, so NOC alone does not
            // distinguish this entry from EllaTor.
            Company = new CompanyInfo
            {
                Identifier = "a212643c-b856-42ed-b323-4590ab01ed10",
                Guid = "7853g061-i019-5a9e-yp9b-1734a58t717d",
                GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
                Name = "Westshire and Northfield",
                Description = "Live bus tracking, service information and mobile ticketing across Westshire and Northfield.",
                NOC = "UNOE",
                JourneyPlannerOperators = new List<string>() { "unō" },
                DefaultLocation = new Location()
                {
                    Latitude = 51.787817,
                    Longitude = -0.232416
                },
                Contacts = new List<Contact> { new Contact
                {
                    // The contact Name and Address match SeedEllaTor's; Telephone and SupportEmail
                    // differ.
                    SupportEmail = "bus@westshire-university.example",
                    Name = "CampusLink",
                    Address = new Address
                    {
                        Line1 = "Kite Avenue",
                        Town = "Westmoor",
                        County = "Westshire",
                        PostCode = "WM10 1XY"
                    },
                    Telephone = "01632 960919"
                } }
            };
            // DralenixBase switches between a production host and a staging host. NextStopBase
            // uses the staging host when isProduction is false.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.transitportal.example" : "https://staging-nsa.transitportal.example",
                DralenixBase = isProduction ? "https://portal.campuslink.example" : "https://staging-campuslink.transitportal.example",
                Website = isProduction ? "https://www.campuslink.example" : "https://www.campuslink.example",
                Websockets = isProduction ? "https://dashboard.transitportal.example" : "https://devdashboard.transitportal.example"
            };
            // Uses the same ten-page list and AppCenterIDString as SeedEllaTor. Each list is its
            // own literal, so editing one does not change the other.
            AppConfiguration = new Apps
            {

                DralenixPassenger = new DralenixAppSettings
                {
                    Menu = new AppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusServices,
                            AppPage.BusTracker,
                            AppPage.JourneyPlanner,
                            AppPage.BuyTickets,
                            AppPage.MyTickets,
                            AppPage.ServiceUpdates,
                            AppPage.Social,
                            AppPage.Rewards,
                            AppPage.Refer,
                            AppPage.FriendsFamily
                        }
                    },
                    AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;"
                }

            };

        }

        /// <summary>
        /// Fills the model for Bravonex with a DralenixPassenger-only configuration of eight pages.
        /// </summary>
        private void SeedBravonex(bool isProduction)
        {
            // The Id here matches the method name.
            Id = CompanyEnum.Bravonex;
            // Company sets Description, GoogleAPIKey and a one-entry JourneyPlannerOperators list
            // equal to Name.
            Company = new CompanyInfo
            {
                Identifier = "4df213b4-c15f-4a4e-b8de-1c90b5606b39",
                Guid = "539cfb05-1d2c-41c8-a1dc-40c6ddd76059",
                GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
                Name = "Marchway",
                Description = "Live bus tracking, service information and mobile ticketing.",
                NOC = "SARG",
                JourneyPlannerOperators = new List<string>() { "Marchway" },
                DefaultLocation = new Location()
                {
                    Latitude = 52.20260509,
                    Longitude = -3.034847561
                },
                Contacts = new List<Contact> { new Contact
                {
                    // This single contact has an Address without Line2.
                    SupportEmail = "office@marchway.example",
                    Name = "Marchway Ltd",
                    Address = new Address
                    {
                        Line1 = "Tanner Row",
                        Town = "Dunmere",
                        County = "Marchshire",
                        PostCode = "MS5 2QR"
                    },
                    Telephone = "01632 960111"
                } }
            };
            // Website is the same in both branches; the other three URLs switch on isProduction.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.transitportal.example" : "https://nsa.transitportal.example",
                DralenixBase = isProduction ? "https://portal.marchway.example" : "https://devportal.marchway.example",
                Website = isProduction ? "https://www.marchway.example" : "https://www.marchway.example",
                Websockets = isProduction ? "https://dashboard.transitportal.example" : "https://devdashboard.transitportal.example"
            };
            // The eight pages include BusTracker but not JourneyPlanner or Social, unlike
            // SeedEllaTor's list. Rewards, Refer and FriendsFamily close the list.
            AppConfiguration = new Apps
            {

                DralenixPassenger = new DralenixAppSettings
                {
                    Menu = new AppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusServices,
                             AppPage.BusTracker,
                            AppPage.BuyTickets,
                            AppPage.MyTickets,
                            AppPage.ServiceUpdates,
                            AppPage.Rewards,
                            AppPage.Refer,
                            AppPage.FriendsFamily
                        }
                    },
                    AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;"
                }

            };

        }

        /// <summary>
        /// Fills the model for Whippet. Its menu takes SeedBravonex's eight pages and adds
        /// GroupTickets, which no other entry in the file lists.
        /// </summary>
        private void SeedWhippet(bool isProduction)
        {
            // The Id here matches the method name.
            Id = CompanyEnum.Whippet;
            // The JourneyPlannerOperators entry differs from Company.Name, whereas in
            // SeedPelraFen, SeedDorlerio and SeedBravonex the two match.
            Company = new CompanyInfo
            {
                Identifier = "cfe99c53-d280-4c4e-bc42-acb1e51ab28d",
                Guid = "9e850a5d-f9eb-4e7e-b6a2-9ad66e5a5199",
                GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
                Name = "Swiftway",
                Description = "Live bus tracking, service information and mobile ticketing.",
                NOC = "WHIP",
                JourneyPlannerOperators = new List<string>() { "Whippet Coaches" },
                DefaultLocation = new Location()
                {
                    Latitude = 52.275356,
                    Longitude = -0.010936
                },
                Contacts = new List<Contact> { new Contact
                {
                    // The address fills all five fields, including Line2 and County.
                    SupportEmail = "info@swiftway.example",
                    Name = "Swiftway",
                    Address = new Address
                    {
                        Line1 = "7 Harrow Close",
                        Line2 = "Fieldgate Park",
                        Town = "Lowbridge",
                        County = "Fenshire",
                        PostCode = "FS6 7TU"
                    },
                    Telephone = "01632 960222"
                } }
            };
            // Outside production, NextStopBase uses the staging host. Website stays the same in
            // both branches.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.transitportal.example" : "https://staging-nsa.transitportal.example",
                DralenixBase = isProduction ? "https://portal.swiftway.example" : "https://devportal.swiftway.example",
                Website = isProduction ? "https://www.swiftway.example" : "https://www.swiftway.example",
                Websockets = isProduction ? "https://dashboard.transitportal.example" : "https://devdashboard.transitportal.example"
            };
            // Lists nine pages in the same order as SeedBravonex, with GroupTickets appended. The
            // AppCenterIDString lists android first.
            AppConfiguration = new Apps
            {

                DralenixPassenger = new DralenixAppSettings
                {
                    Menu = new AppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusServices,
                             AppPage.BusTracker,
                            AppPage.BuyTickets,
                            AppPage.MyTickets,
                            AppPage.ServiceUpdates,
                            AppPage.Rewards,
                            AppPage.Refer,
                            AppPage.FriendsFamily,
                            AppPage.GroupTickets
                        }
                    },
                    AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;"
                }

            };

        }
    }

}
