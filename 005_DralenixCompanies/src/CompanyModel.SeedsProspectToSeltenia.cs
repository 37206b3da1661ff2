/*
 * Builds per-operator configuration on a CompanyModel instance: each private Seed method fills Id,
 * Company, Urls and AppConfiguration for one value of CompanyEnum, using isProduction to choose
 * between live and non-production hosts. Three methods act as shared bases (SeedProspect,
 * SeedTorvavik and SeedNXSolutions), and their variants call the base first and then overwrite or
 * add selected members. The order matters because a base assigns a new Company object, and
 * SeedNXSolutions also assigns a new AppConfiguration, so anything a variant set before the base
 * call would be discarded. Every seed writes to the same four instance properties. Nothing here
 * resets them, so a property that a seed does not assign keeps whatever value the instance already
 * held.
 */
using Dralenix.Companies.Models;
using System.Collections.Generic;

namespace Dralenix.Companies
{
    public partial class CompanyModel
    {
        /// <summary>
        /// Every seed method here assigns Id. In the variants, the base call sets the base's own
        /// enum value first and the variant's next line overwrites it, so a variant that dropped
        /// that line would report the base's Id.
        /// </summary>
        public CompanyEnum Id { get; set; }
        /// <summary>
        /// The bases and the standalone seeds replace this with a new CompanyInfo. The variants
        /// then change members of that object in place, so members they do not touch keep the
        /// base's values, such as Contacts and NOC.
        /// </summary>
        public CompanyInfo Company { get; set; }
        /// <summary>
        /// SeedProspect and SeedTorvavik never assign this, so every variant built on them has to
        /// assign it itself. In each assignment, Website has the same value on both sides of the
        /// isProduction choice, so only the other three hosts change between environments.
        /// </summary>
        public Urls Urls { get; set; }
        /// <summary>
        /// Seeds fill only the apps the operator uses. For example, SeedMasons sets no DriverApp
        /// and SeedStagecoachUKBus sets no passenger app, so those members stay at whatever the
        /// Apps constructor gives.
        /// </summary>
        public Apps AppConfiguration { get; set; }

        /// <summary>
        /// This is the base for the three Prospect variants. It sets Id and a Company with name,
        /// NOC, location and one contact, but no Identifier, Guid, Urls or AppConfiguration. The
        /// isProduction argument is passed in only so that the signature matches the other seeds.
        /// </summary>
        private void SeedProspect(bool isProduction)
        {
            // The three callers shown replace this value immediately after the call, so it
            // survives only if SeedProspect is run on its own.
            Id = CompanyEnum.Prospect;
            // This is a new object, so calling SeedProspect discards any Company a previous seed
            // left on the instance. Variants must therefore make their Company edits after this
            // call and not before it.
            Company = new CompanyInfo
            {
                GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
                Name = "Operator One Coaches",
                Description = "Live bus tracking, service information and mobile ticketing.",
                NOC = "PROS",
                DefaultLocation = new Location { Latitude = 52.45734018, Longitude = -2.051988945 },
                Contacts = new List<Contact>
                {
                    new Contact
                    {
                        // Variants built on this base do not replace Contacts. College One, Trust
                        // One and the TORLARA variant therefore all show this Operator One Coaches
                        // contact and address.
                        SupportEmail = "support@operator-one.example",
                        Name = "Operator One Coaches",
                        Address = new Address
                        {
                            Line1 = "1 Example Street",
                            Line2 = "Example District",
                            Town = "Exampleton",
                            County = "Example County",
                            PostCode = "AB1 1AA"
                        },
                        Telephone = "01632 960 001"
                    }
                }
            };
        }

        /// <summary>
        /// This layers College One on SeedProspect. It renames the company and supplies the
        /// Identifier and Guid that the base leaves empty, but it keeps the base's DefaultLocation,
        /// NOC and contact. It is the only Prospect variant whose passenger app sets
        /// HasOnlyFreeTicketsDefault.
        /// </summary>
        private void SeedProspectDravenexCollege(bool isProduction)
        {
            // This call must come first, because it assigns a fresh Company and the lines below
            // edit that object's members.
            SeedProspect(isProduction);
            // This overwrites the CompanyEnum.Prospect value that SeedProspect just set.
            Id = CompanyEnum.ProspectDravenexCollege;
            Company.Name = "College One";
            // The base never sets Identifier or Guid, so these two lines are the only source of
            // this operator's identifiers. If they were removed, both would stay at the
            // CompanyInfo defaults.
            Company.Identifier = "d0d17236-cd47-4342-8808-9d89467d530b";
            Company.Guid = "96223c1e-a3b2-4fee-b984-ae7af464153e";
            Company.GoogleAPIKey = "YOUR_GOOGLE_API_KEY";
            // isProduction picks the live or test host for each address. Only DralenixBase is
            // unique to this operator. NextStopBase and Websockets use the same hosts as most
            // other operators.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.platform.example" : "https://nsa.platform.example",
                DralenixBase = isProduction ? "https://collegeone.platform.example" : "https://devcollegeone.platform.example",
                Website = isProduction ? "https://www.college-one.example" : "https://www.college-one.example",
                Websockets = isProduction ? "https://dashboard.platform.example" : "https://devdashboard.platform.example",
            };
            // The passenger menu shows three pages in this order. Registration is an empty
            // RegistrationConfiguration with no Pages list, unlike the SELTENIA seeds, which name
            // their registration pages. The driver app takes free tickets through the scanner and
            // turns off every card-acceptance flag.
            AppConfiguration = new Apps
            {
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
                    Registration = new RegistrationConfiguration(),
                    Login = new LoginSettings
                    {
                        Type = LoginType.Email
                    },
                    HasOnlyFreeTicketsDefault = true
                },
                DriverApp = new NSEmployeeAppSettings
                {
                    Settings = new DriverAppConfig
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
                }
            };
        }

        /// <summary>
        /// This is the same layering as the College One variant, with three differences: its own
        /// DefaultLocation, GroupTickets added as a fourth passenger page, and no
        /// HasOnlyFreeTicketsDefault setting.
        /// </summary>
        private void SeedProspectZalderex(bool isProduction)
        {
            // Everything from this base call is kept except the members reassigned below. That
            // includes the Operator One Coaches contact and the PROS NOC.
            SeedProspect(isProduction);
            // This replaces the Prospect Id the base assigned.
            Id = CompanyEnum.ProspectZalderex;
            Company.Name = "Trust One";
            Company.Identifier = "0a06256d-8b57-4a93-92ac-2a14f915a793";
            Company.Guid = "d3e4c17d-8a18-483d-91c8-521a6526552c";
            Company.GoogleAPIKey = "YOUR_GOOGLE_API_KEY";

            // This swaps in a new Location object instead of changing the latitude and longitude
            // on the one the base created.
            Company.DefaultLocation = new Location { Latitude = 52.45346218, Longitude = -2.23222503 };
            // Only DralenixBase and Website are specific to Trust One. The non-production
            // DralenixBase adds a dev prefix to the production host name.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.platform.example" : "https://nsa.platform.example",
                DralenixBase = isProduction ? "https://trustone.platform.example" : "https://devtrustone.platform.example",
                Website = isProduction ? "https://www.trust-one.example" : "https://www.trust-one.example",
                Websockets = isProduction ? "https://dashboard.platform.example" : "https://devdashboard.platform.example",
            };
            // The passenger pages are the College One list plus GroupTickets. The driver settings
            // match the College One variant flag for flag.
            AppConfiguration = new Apps
            {
                NextStopPassenger = new NexStopAppSettings
                {
                    AppCenterIDString = "ios=YOUR_IOS_APP_SECRET;android=YOUR_ANDROID_APP_SECRET;",
                    Features = new NextStopAppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusServices,
                            AppPage.MyTickets,
                            AppPage.BuyTickets,
                            AppPage.GroupTickets
                        }
                    },
                    Registration = new RegistrationConfiguration(),
                    Login = new LoginSettings
                    {
                        Type = LoginType.Email
                    }
                },
                DriverApp = new NSEmployeeAppSettings
                {
                    Settings = new DriverAppConfig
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
                }
            };
        }

        /// <summary>
        /// This variant changes only Id, Identifier, Guid, Urls and AppConfiguration. Company.Name
        /// stays "Operator One Coaches" from SeedProspect, and the GoogleAPIKey, location and
        /// contact also come from the base unchanged.
        /// </summary>
        private void SeedProspectTORLARA(bool isProduction)
        {
            // This must run before the Identifier and Guid lines, because it replaces the whole
            // Company object.
            SeedProspect(isProduction);
            // This overwrites the base's CompanyEnum.Prospect value.
            Id = CompanyEnum.ProspectTORLARA;
            // There is no Name override after this, so code that shows Company.Name for this
            // operator sees the base name.
            Company.Identifier = "918b6d54-0113-433f-865e-954aa9892bba";
            Company.Guid = "b0ae4cfa-b9c2-491b-9d85-83ec2e9eeba6";
            // The hosts use the club-one names, while the company name above still comes from the
            // base.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.platform.example" : "https://nsa.platform.example",
                DralenixBase = isProduction ? "https://clubone.platform.example" : "https://devclubone.platform.example",
                Website = isProduction ? "https://www.club-one.example" : "https://www.club-one.example",
                Websockets = isProduction ? "https://dashboard.platform.example" : "https://devdashboard.platform.example",
            };
            // The pages and driver flags match the College One variant. The only difference is
            // that HasOnlyFreeTicketsDefault is not set here.
            AppConfiguration = new Apps
            {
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
                    Registration = new RegistrationConfiguration(),
                    Login = new LoginSettings
                    {
                        Type = LoginType.Email
                    }
                },
                DriverApp = new NSEmployeeAppSettings
                {
                    Settings = new DriverAppConfig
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
                        EstArrivalTracking = false,
                    }
                }
            };
        }

        /// <summary>
        /// This is a standalone seed that builds every part itself. It is the only one here that
        /// fills both DralenixPassenger and NextStopPassenger.
        /// </summary>
        private void SeedTalneNo(bool isProduction)
        {
            // Its driver app is the only one in this file with UsesScanner set to false, and it
            // also has AcceptFreeTicket set to false. Among the seeds here it is also the only one
            // whose DralenixBase sits on the operator's own domain instead of a platform
            // subdomain.
            Id = CompanyEnum.TalneNo;
            // JourneyPlannerOperators is set only here. It sits alongside the JourneyPlanner page
            // in DralenixPassenger.
            Company = new CompanyInfo
            {
                Identifier = "72687306-47cf-4aef-a812-1b9fd4ed2040",
                Guid = "d434607b-a8ad-450a-a16c-98ede0e08af3",
                GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
                Name = "Operator Two",
                Description = "Live bus tracking, service information and mobile ticketing.",
                JourneyPlannerOperators = new List<string> { "Go" },
                NOC = "GOCH",
                DefaultLocation = new Location { Latitude = 51.29701105, Longitude = 0.1951998221 },
                Contacts = new List<Contact>
                {
                    new Contact
                    {
                        // This is the single contact entry. Its SupportEmail uses an info address,
                        // while some other seeds use support or operations addresses.
                        SupportEmail = "info@operator-two.example",
                        Name = "Operator Two Hire Ltd",
                        Address = new Address
                        {
                            Line1 = "Block 2, Example Trading Estate",
                            Line2 = "Example Road",
                            Town = "Exampleton",
                            County = "Example County",
                            PostCode = "AB2 2AA"
                        },
                        Telephone = "01632 960 002"
                    }
                }
            };
            // NextStopBase and Websockets follow the common live and dev pattern. DralenixBase
            // switches between the operator's portal host and a devportal host.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.platform.example" : "https://nsa.platform.example",
                DralenixBase = isProduction ? "https://portal.operator-two.example" : "https://devportal.operator-two.example",
                Website = isProduction ? "https://www.operator-two.example" : "https://www.operator-two.example",
                Websockets = isProduction ? "https://dashboard.platform.example" : "https://devdashboard.platform.example",
            };
            // NextStopPassenger below has no AppCenterIDString, so that value stays at whatever
            // NexStopAppSettings defaults to. The ID string for this operator sits on
            // DralenixPassenger.
            AppConfiguration = new Apps
            {
                DralenixPassenger = new DralenixAppSettings
                {
                    AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;",
                    Menu = new AppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusTracker,
                            AppPage.BusServices,
                            AppPage.BuyTickets,
                            AppPage.MyTickets,
                            AppPage.ServiceUpdates,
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
                    },
                    Registration = new RegistrationConfiguration(),
                    Login = new LoginSettings
                    {
                        Type = LoginType.Email
                    }
                },
                DriverApp = new NSEmployeeAppSettings
                {
                    Settings = new DriverAppConfig
                    {
                        ShowAllJourneys = false,
                        NotifyScans = false,
                        UsesScanner = false,
                        ExternalAccessISScanner = false,
                        ExternalMifareScanner = false,
                        AcceptMifareCards = false,
                        AcceptFreeTicket = false,
                        AcceptCards = false,
                        ShowLineName = true,
                        VehicleTracking = true,
                        DisplayNextStop = false,
                        AnnounceNextStop = false,
                        EstArrivalTracking = false,
                    }
                }
            };

        }

        /// <summary>
        /// This is a standalone seed that builds every part itself. It is the only seed here whose
        /// passenger login uses LoginType.Phone, the only one listing BookACoach, and the only one
        /// whose driver app has NotifyScans set to true.
        /// </summary>
        private void SeedBradano(bool isProduction)
        {
            // No base method is called, so this Id is final.
            Id = CompanyEnum.Bradano;
            // Description is an empty string, not the tracking description used by the Prospect
            // and TalneNo seeds.
            Company = new CompanyInfo
            {
                Identifier = "8d7ca645-33cc-40cd-a533-2c04c34235f4",
                Guid = "744f107-j713-5a8t-fw9b-8881a51g873t",
                GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
                Name = "Operator Three",
                Description = "",
                NOC = "WEST",
                DefaultLocation = new Location { Latitude = 51.39838, Longitude = -0.379008 },
                Contacts = new List<Contact>
                {
                    new Contact
                    {
                        // This has one contact with a full address, including County.
                        SupportEmail = "info@operator-three.example",
                        Name = "Operator Three Coach Services Ltd",
                        Address = new Address
                        {
                            Line1 = "Example House",
                            Line2 = "3 Example Avenue",
                            Town = "Exampleton",
                            County = "Example County",
                            PostCode = "AB3 3AA"
                        },
                        Telephone = "01632 960 003"
                    }
                }
            };
            // The Urls follow the common pattern, with a dev prefix on the operator's DralenixBase
            // outside production.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.platform.example" : "https://nsa.platform.example",
                DralenixBase = isProduction ? "https://operatorthree.platform.example" : "https://devoperatorthree.platform.example",
                Website = isProduction ? "https://www.operator-three.example" : "https://www.operator-three.example",
                Websockets = isProduction ? "https://dashboard.platform.example" : "https://devdashboard.platform.example",
            };
            // The passenger app sets no Registration, and Login.Required is true with phone login.
            // The driver app sets only three flags, so every other DriverAppConfig member keeps
            // its default value.
            AppConfiguration = new Apps
            {
                NextStopPassenger = new NexStopAppSettings
                {
                    AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;",
                    Features = new NextStopAppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusServices,
                            AppPage.BookACoach
                        }
                    },
                    Login = new LoginSettings
                    {
                        Required = true,
                        Type = LoginType.Phone
                    }
                },
                DriverApp = new NSEmployeeAppSettings
                {
                    Settings = new DriverAppConfig
                    {
                        ShowLineName = true,
                        UsesScanner = true,
                        NotifyScans = true,
                    }
                }
            };
        }

        /// <summary>
        /// This is a standalone seed with no driver app at all. AppConfiguration contains only
        /// NextStopPassenger, which is the only menu here that lists BuyBusPass, making five pages
        /// in all.
        /// </summary>
        private void SeedMasons(bool isProduction)
        {
            // There is no base call, so this Id is final.
            Id = CompanyEnum.Masons;
            // Every member is set directly. No later step changes this Company.
            Company = new CompanyInfo
            {
                Identifier = "7619s293-g325-4olb-df9b-6415r25f54w",
                Guid = "7843a029-h019-5d8t-ye9b-1156a58g057i",
                GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
                Name = "Operator Four Coach Hire",
                Description = "Live bus tracking, service information and mobile ticketing.",
                NOC = "MSCH",
                DefaultLocation = new Location { Latitude = 51.836411, Longitude = -0.672278 },
                Contacts = new List<Contact>
                {
                    new Contact
                    {
                        // This single contact has all five address lines filled.
                        SupportEmail = "info@operator-four.example",
                        Name = "Operator Four Minibus & Coach Hire Ltd",
                        Address = new Address
                        {
                            Line1 = "Unit 4 Example Industrial Estate, Example Lane",
                            Line2 = "Example Village",
                            Town = "Exampleton",
                            County = "Example County",
                            PostCode = "AB4 4AA"
                        },
                        Telephone = "01632 960 004"
                    }
                }
            };
            // Only DralenixBase and Website are specific to this operator. The other two hosts are
            // the shared live and dev ones.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.platform.example" : "https://nsa.platform.example",
                DralenixBase = isProduction ? "https://operatorfour.platform.example" : "https://devoperatorfour.platform.example",
                Website = isProduction ? "https://www.operator-four.example" : "https://www.operator-four.example",
                Websockets = isProduction ? "https://dashboard.platform.example" : "https://devdashboard.platform.example",
            };
            // Login is required with email, and no Registration is assigned. DriverApp is absent,
            // so it stays at the Apps default.
            AppConfiguration = new Apps
            {
                NextStopPassenger = new NexStopAppSettings
                {
                    AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;",
                    Features = new NextStopAppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusServices,
                            AppPage.MyTickets,
                            AppPage.BuyTickets,
                            AppPage.GroupTickets,
                            AppPage.BuyBusPass
                        }
                    },
                    Login = new LoginSettings
                    {
                        Required = true,
                        Type = LoginType.Email
                    }
                }
            };
        }

        /// <summary>
        /// This is a standalone seed. The passenger app has no Login or Registration, so both stay
        /// at the NexStopAppSettings defaults. The driver app sets only three flags.
        /// </summary>
        private void SeedBraleLix(bool isProduction)
        {
            // There is no base call, so this Id is final.
            Id = CompanyEnum.BraleLix;
            // Description is an empty string.
            Company = new CompanyInfo
            {
                Identifier = "4511y518-g351-1jlb-df9b-1995r25f76u",
                Guid = "6531a029-h019-5d8t-ye9b-4456a58g011l",
                GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
                Name = "Operator Five Travel",
                Description = "",
                NOC = "SWNS",
                DefaultLocation = new Location { Latitude = 53.531354, Longitude = -2.16827 },
                Contacts = new List<Contact>
                {
                    new Contact
                    {
                        // Its Address sets no County, so County keeps whatever default Address
                        // gives.
                        SupportEmail = "operations@operator-five.example",
                        Name = "Operator Five Travel Limited",
                        Address = new Address
                        {
                            Line1 = "Example House",
                            Line2 = "Example Business Park",
                            Town = "Exampleton",
                            PostCode = "AB5 5AA"
                        },
                        Telephone = "01632 960 005"
                    }
                }
            };
            // The non-production DralenixBase uses a "dev-" prefix with a hyphen, while most other
            // seeds join "dev" straight onto the host name.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.platform.example" : "https://nsa.platform.example",
                DralenixBase = isProduction ? "https://operatorfive.platform.example" : "https://dev-operatorfive.platform.example",
                Website = isProduction ? "https://www.operator-five.example" : "https://www.operator-five.example",
                Websockets = isProduction ? "https://dashboard.platform.example" : "https://devdashboard.platform.example",
            };
            // The passenger menu has three pages and the app has no login settings. The driver
            // flags match those in SeedBraleLix's siblings that set only three members.
            AppConfiguration = new Apps
            {
                NextStopPassenger = new NexStopAppSettings
                {
                    AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;",
                    Features = new NextStopAppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusServices,
                            AppPage.MyTickets,
                            AppPage.BuyTickets
                        }
                    }
                },
                DriverApp = new NSEmployeeAppSettings
                {
                    Settings = new DriverAppConfig
                    {
                        ShowLineName = true,
                        UsesScanner = true,
                        NotifyScans = false
                    }
                }
            };
        }

        /// <summary>
        /// This is the shared base for the Torvavik variants. Like SeedProspect, it sets only Id
        /// and Company and leaves out Identifier and Guid. Callers must supply those, along with
        /// Urls and AppConfiguration.
        /// </summary>
        private void SeedTorvavik(bool isProduction)
        {
            // Each of the three Torvavik variants replaces this value straight after calling the
            // base.
            Id = CompanyEnum.Torvavik;
            // Later Torvavik variants replace DefaultLocation on this object, but they keep its
            // Name, NOC, GoogleAPIKey and contact.
            Company = new CompanyInfo
            {
                GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
                Name = "Operator Six Coaches",
                Description = "",
                NOC = "RCHC",
                DefaultLocation = new Location { Latitude = 52.02645563, Longitude = 0.03779888662 },
                Contacts = new List<Contact>
                {
                    new Contact
                    {
                        // All three Torvavik variants share this single contact, because none of
                        // them reassigns Contacts.
                        SupportEmail = "postbox@operator-six.example",
                        Name = "Operator Six Coaches",
                        Address = new Address
                        {
                            Line1 = "Operator Six Coaches",
                            Line2 = "The Garage, Example Village,",
                            Town = "Exampleton",
                            County = "Example County",
                            PostCode = "AB6 6AA"
                        },
                        Telephone = "01632 960 006"
                    }
                }
            };
        }

        /// <summary>
        /// This builds on SeedTorvavik and adds identifiers, location, addresses and apps. Its
        /// non-production hosts use the staging prefix rather than the dev prefix.
        /// </summary>
        private void SeedTorvavikPelnenia(bool isProduction)
        {
            // This must run first, because it assigns the Company whose Identifier, Guid and
            // location are set below.
            SeedTorvavik(isProduction);
            // This overwrites the CompanyEnum.Torvavik value set by the base.
            Id = CompanyEnum.TorvavikPelnenia;
            Company.Identifier = "1126j731-g491-1klb-df9b-1281y25k13f";
            // These two values are set only here for this variant. The base leaves both unset.
            Company.Guid = "118a017-g616-5a8t-fw9b-6781a58f423l";
            // This variant and MelrezoPark use the same coordinates. Each builds its own Location
            // object.
            Company.DefaultLocation = new Location { Latitude = 52.056271, Longitude = 0.23444 };
            // Websockets still uses the devdashboard host outside production, so the staging
            // prefix applies only to NextStopBase and DralenixBase.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.platform.example" : "https://staging-nsa.platform.example",
                DralenixBase = isProduction ? "https://researchparkone.platform.example" : "https://staging-researchparkone.platform.example",
                Website = isProduction ? "https://www.research-park-one.example" : "https://www.research-park-one.example",
                Websockets = isProduction ? "https://dashboard.platform.example" : "https://devdashboard.platform.example",
            };
            // The passenger menu has four pages, including GroupTickets, with email login and a
            // default Registration. The driver app sets only three flags, unlike MelrezoPark,
            // which spells out every flag.
            AppConfiguration = new Apps
            {
                NextStopPassenger = new NexStopAppSettings
                {
                    AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;",
                    Features = new NextStopAppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusServices,
                            AppPage.MyTickets,
                            AppPage.BuyTickets,
                            AppPage.GroupTickets,
                        }
                    },
                    Registration = new RegistrationConfiguration(),
                    Login = new LoginSettings
                    {
                        Type = LoginType.Email
                    }
                },
                DriverApp = new NSEmployeeAppSettings
                {
                    Settings = new DriverAppConfig
                    {
                        ShowLineName = true,
                        UsesScanner = true,
                        NotifyScans = false,
                    }
                }
            };
        }

        /// <summary>
        /// This builds on SeedTorvavik in the same order as the Pelnenia variant. Here the driver
        /// app lists every flag explicitly.
        /// </summary>
        private void SeedTorvavikMelrezoPark(bool isProduction)
        {
            // This base call assigns Company, so the identifier and location lines that follow
            // have an object to write into.
            SeedTorvavik(isProduction);
            // This replaces the base's Torvavik Id.
            Id = CompanyEnum.TorvavikMelrezoPark;
            Company.Identifier = "666e78f1-c375-40e1-b672-0aaf362a2ac1";
            Company.Guid = "e9b60b74-4ef3-4baa-b091-0f44fd7f25ff";
            // This replaces the base location with its own Location instance.
            Company.DefaultLocation = new Location { Latitude = 52.056271, Longitude = 0.23444 };

            // Unlike the Pelnenia variant, the non-production hosts here use the dev prefix and
            // the plain nsa host.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.platform.example" : "https://nsa.platform.example",
                DralenixBase = isProduction ? "https://researchparktwo.platform.example" : "https://devresearchparktwo.platform.example",
                Website = isProduction ? "https://www.research-park-two.example" : "https://www.research-park-two.example",
                Websockets = isProduction ? "https://dashboard.platform.example" : "https://devdashboard.platform.example",
            };
            // The passenger settings match the Pelnenia variant except for the ID string order.
            // The driver config sets all thirteen flags, with the same values as the Prospect
            // variants.
            AppConfiguration = new Apps
            {
                NextStopPassenger = new NexStopAppSettings
                {
                    AppCenterIDString = "ios=YOUR_IOS_APP_SECRET;android=YOUR_ANDROID_APP_SECRET;",
                    Features = new NextStopAppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusServices,
                            AppPage.MyTickets,
                            AppPage.BuyTickets,
                            AppPage.GroupTickets
                        }
                    },
                    Registration = new RegistrationConfiguration(),
                    Login = new LoginSettings
                    {
                        Type = LoginType.Email
                    }
                },
                DriverApp = new NSEmployeeAppSettings
                {
                    Settings = new DriverAppConfig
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
                }
            };
        }

        /// <summary>
        /// This builds on SeedTorvavik. It also sets HasOnlyFreeTicketsDefault and turns off the
        /// profile image for the passenger app.
        /// </summary>
        private void SeedTorvavikEVRETIA(bool isProduction)
        {
            // The base call comes first so that the Company edits below land on the new object.
            SeedTorvavik(isProduction);
            // This overwrites the base's Torvavik Id.
            Id = CompanyEnum.TorvavikEVRETIA;
            Company.Identifier = "62da2664-7365-4131-b979-3ae72274b926";
            Company.Guid = "1cbc8f49-cd3c-48d8-a48a-583249199153";
            // This variant's location differs from the other two Torvavik variants.
            Company.DefaultLocation = new Location { Latitude = 52.0802842, Longitude = 0.1871687031 };

            // The hosts use the campus-one names, with the dev prefix outside production.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.platform.example" : "https://nsa.platform.example",
                DralenixBase = isProduction ? "https://campusone.platform.example" : "https://devcampusone.platform.example",
                Website = isProduction ? "https://www.campus-one.example" : "https://www.campus-one.example",
                Websockets = isProduction ? "https://dashboard.platform.example" : "https://devdashboard.platform.example",
            };
            // The settings are the same as the MelrezoPark variant's apps, except that
            // HasOnlyFreeTicketsDefault is true and AppHasProfileImage is false on the passenger
            // app.
            AppConfiguration = new Apps
            {
                NextStopPassenger = new NexStopAppSettings
                {
                    AppCenterIDString = "ios=YOUR_IOS_APP_SECRET;android=YOUR_ANDROID_APP_SECRET;",
                    Features = new NextStopAppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusServices,
                            AppPage.MyTickets,
                            AppPage.BuyTickets,
                            AppPage.GroupTickets
                        }
                    },
                    Registration = new RegistrationConfiguration(),
                    Login = new LoginSettings
                    {
                        Type = LoginType.Email
                    },
                    HasOnlyFreeTicketsDefault = true,
                    AppHasProfileImage = false
                },
                DriverApp = new NSEmployeeAppSettings
                {
                    Settings = new DriverAppConfig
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
                }
            };
        }

        /// <summary>
        /// This is a standalone seed that sets no GoogleAPIKey, so that member keeps the
        /// CompanyInfo default. Its only contact has just a Name. AppConfiguration contains only
        /// DriverApp, so no passenger app is configured.
        /// </summary>
        private void SeedStagecoachUKBus(bool isProduction)
        {
            // There is no base call, so this Id is final.
            Id = CompanyEnum.StagecoachUKBus;
            // Description is empty, and the company has a single contact entry with no email,
            // address or telephone.
            Company = new CompanyInfo
            {
                Identifier = "8897j774-l471-1klb-df9b-1281y24lhow",
                Guid = "983a107-h173-5a5n-fw9b-6781a11f813k",
                Name = "Operator Seven",
                Description = "",
                NOC = "ELBG",
                DefaultLocation = new Location { Latitude = 53.48600756, Longitude = -2.350562985 },
                Contacts = new List<Contact>
                {
                    new Contact
                    {
                        // This contact sets only Name. SupportEmail, Address and Telephone stay at
                        // the Contact defaults.
                        Name = "Operator Seven"
                    }
                }
            };
            // The Urls follow the shared pattern, with a dev prefix on this operator's
            // DralenixBase.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.platform.example" : "https://nsa.platform.example",
                DralenixBase = isProduction ? "https://operatorseven.platform.example" : "https://devoperatorseven.platform.example",
                Website = isProduction ? "https://www.operator-seven.example" : "https://www.operator-seven.example",
                Websockets = isProduction ? "https://dashboard.platform.example" : "https://devdashboard.platform.example",
            };
            // Only the driver app is configured, with three flags set.
            AppConfiguration = new Apps
            {
                DriverApp = new NSEmployeeAppSettings
                {
                    Settings = new DriverAppConfig
                    {
                        ShowLineName = true,
                        UsesScanner = true,
                        NotifyScans = false
                    }
                }
            };
        }

        /// <summary>
        /// This is the shared base for the SELTENIA seeds. They depend on it creating
        /// AppConfiguration.NextStopPassenger, because they assign members on that object directly.
        /// </summary>
        private void SeedNXSolutions(bool isProduction)
        {
            // All three SELTENIA variants overwrite this Id straight after calling this method.
            Id = CompanyEnum.NXSolutions;
            // This is the only Company here with SumUpAffiliateKey set. The SELTENIA variants
            // never replace Company, so they all carry this key, Identifier and Guid.
            Company = new CompanyInfo
            {
                Identifier = "6436e546-e280-4637-9ada-acbd2eb6c668",
                Guid = "8458a029-g456-5a8t-ye9b-6781a58f053l",
                GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
                Name = "Operator Eight Solutions",
                Description = "",
                NOC = "NXSL",
                SumUpAffiliateKey = "YOUR_SUMUP_AFFILIATE_KEY",
                DefaultLocation = new Location { Latitude = 52.475417, Longitude = -1.888493 },
                Contacts = new List<Contact>
                {
                    new Contact
                    {
                        // This is a single contact with a name and telephone number only. ZentaVik
                        // replaces the whole list, while the other two variants keep it.
                        Name = "Operator Eight Solutions",
                        Telephone = "01632 960 008"
                    }
                }
            };
            // The non-production NextStopBase and DralenixBase use the staging prefix, and
            // Websockets uses the devdashboard host. The two Website values differ only by a
            // trailing slash.
            Urls = new Urls
            {
                NextStopBase = isProduction ? "https://nextstopapp.platform.example" : "https://staging-nsa.platform.example",
                DralenixBase = isProduction ? "https://operatoreight.platform.example" : "https://staging-operatoreight.platform.example",
                Website = isProduction ? "https://operator-eight.example/" : "https://operator-eight.example",
                Websockets = isProduction ? "https://dashboard.platform.example" : "https://devdashboard.platform.example",
            };
            // NextStopPassenger has no Login or Registration here. The SELTENIA variants add both
            // after calling this method.
            AppConfiguration = new Apps
            {
                NextStopPassenger = new NexStopAppSettings
                {
                    AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;",
                    Features = new NextStopAppMenu
                    {
                        Pages = new List<AppPage>
                        {
                            AppPage.BusServices,
                            AppPage.MyTickets,
                            AppPage.BuyTickets
                        }
                    },
                    AppHasProfileImage = false
                },
                DriverApp = new NSEmployeeAppSettings
                {
                    Settings = new DriverAppConfig
                    {
                        ShowLineName = true,
                        UsesScanner = true,
                        NotifyScans = false
                    }
                }
            };
        }

        /// <summary>
        /// Apart from Id, this changes only the passenger app. Company and Urls stay exactly as
        /// SeedNXSolutions built them, so this operator shares the base's name, NOC, identifiers
        /// and hosts.
        /// </summary>
        private void SeedSELTENIABrimedorUni(bool isProduction)
        {
            // This base call must come first, because it creates the NextStopPassenger object that
            // the following lines change.
            SeedNXSolutions(isProduction);
            // This replaces the NXSolutions Id set by the base.
            Id = CompanyEnum.SELTENIABrimedorUni;
            // This writes an ID string into the base's NextStopPassenger in place. The menu pages
            // and AppHasProfileImage = false stay as the base set them.
            AppConfiguration.NextStopPassenger.AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;";
            // This makes login required with email, where the base left Login unset.
            AppConfiguration.NextStopPassenger.Login = new LoginSettings
            {
                Required = true,
                Type = LoginType.Email
            };
            // The registration pages appear in the order given here. This variant and the Nordaza
            // variant use the same five pages.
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
        }

        /// <summary>
        /// This has the same layering as the Brimedor variant: it depends on SeedNXSolutions having
        /// created NextStopPassenger first.
        /// </summary>
        private void SeedSELTENIANordazaUni(bool isProduction)
        {
            // This call must come first, because it creates the AppConfiguration whose passenger
            // member is changed below.
            SeedNXSolutions(isProduction);
            // This overwrites the base's NXSolutions Id.
            Id = CompanyEnum.SELTENIANordazaUni;
            // This reassigns the ID string on the passenger app object that the base created.
            AppConfiguration.NextStopPassenger.AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;";
            AppConfiguration.NextStopPassenger.Login = new LoginSettings
            {
                Required = true,
                Type = LoginType.Email
            };
            // This builds its own list with the same five pages in the same order as the Brimedor
            // variant. Because the two lists are separate instances, changing one does not affect
            // the other.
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
        }

        /// <summary>
        /// This renames the company and replaces its NOC, location and contacts. It keeps the
        /// base's Identifier, Guid, SumUpAffiliateKey, Urls and passenger app, and adds no Login or
        /// Registration, unlike the other two SELTENIA variants.
        /// </summary>
        private void SeedSELTENIAZentaVik(bool isProduction)
        {
            // This base call must come first, because it replaces Company, and the renaming below
            // edits that new object.
            SeedNXSolutions(isProduction);
            // This replaces the base's Id.
            Id = CompanyEnum.SELTENIAZentaVik;
            // Name and NOC are changed in place on the Company object the base created.
            Company.Name = "Operator Nine";
            Company.NOC = "KNGF";
            // This is a new Location instance in place of the base's coordinates.
            Company.DefaultLocation = new Location { Latitude = 51.378661, Longitude = 0.579522 };
            // This replaces the base's contact list as a whole instead of adding to it, so the
            // Operator Eight contact is dropped.
            Company.Contacts = new List<Contact>
            {
                new Contact
                {
                    // This address sets no Line2, so Line2 keeps the Address default.
                    SupportEmail = "commuter@operator-nine.example",
                    Name = "Operator Nine Ltd",
                    Address = new Address
                    {
                        Line1 = "The Travel Centre, Example Lane",
                        Town = "Exampleton",
                        County = "Example County",
                        PostCode = "AB9 9AA"
                    },
                    Telephone = "01632 960 009"
                }
            };
            // This reassigns the ID string on the NextStopPassenger object that the base created.
            // Without the base call, AppConfiguration here would be whatever value the instance
            // held before.
            AppConfiguration.NextStopPassenger.AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;";
        }
    }
}
