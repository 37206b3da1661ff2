/*
 * Fills one CompanyModel instance with the fixed configuration of a single transport company: its
 * enum Id, company details and contacts, a set of service base URLs, and per-app settings. Each
 * base seed method assigns new objects to Id, Company, Urls and AppConfiguration, so the last seed
 * run on an instance replaces those four members wholesale. The isProduction flag only picks one
 * side of each Urls ternary, and nothing else depends on it. SeedOBROVIOParent and SeedLorravikNSA
 * build a variant by running another seed first and then overwriting a few members, so their order
 * of steps matters.
 */
using System;
using System.Collections.Generic;
using Dralenix.Companies.Models;
using MSAL;

namespace Dralenix.Companies
{
  public partial class CompanyModel
  {

    /// <summary>
    /// Seeds CompanyEnum.Welsalor using the Dralenix-style passenger settings. It is the only seed
    /// in this file that turns on the region logo, region background and featured-region flags.
    /// </summary>
    private void SeedWelsalor(bool isProduction)
    {
      // Company, Urls and AppConfiguration are each replaced below with new objects. Nothing an
      // earlier seed left in these four members survives this method.
      this.Id = CompanyEnum.Welsalor;
      // This CompanyInfo carries nine JourneyPlannerOperators entries, the longest list in this
      // file, and it never assigns NOC. The other seeds that set operators pass a single entry.
      this.Company = new CompanyInfo
      {
        Identifier = "51497035-13ee-4345-81e6-923dc0c49e4e",
        Guid = "3549f2dc-aade-474f-8407-d32598fad5e3",
        JourneyPlannerOperators = new List<string>
        {
          "The Harrogate Bus Company",
          "The Keighley Bus Company",
          "The Blackburn Bus Company",
          "The Burnley Bus Company",
          "Rosso",
          "Coastliner",
          "Team Pennine",
          "FLYER",
          "York & Country"
        },
        GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
        Name = "Northline Travel",
        Description = "Live bus tracking, service information and mobile ticketing.",
        DefaultLocation = new Location
        {
          Latitude = 53.99685263,
          Longitude = -1.500075808
        },
        Contacts = new List<Contact>
        {
          new Contact()
          {
            // Unlike every other contact in this file, Name and the three Address lines hold
            // customer-facing sentences rather than a name and a postal address, and County and
            // PostCode are not set. Anything that renders this contact shows that text as written.
            SupportEmail = "customer.services@northline.example",
            Telephone = "01632 960 001",
            Name = "We're a friendly passionate bunch who love to talk all things buses, but we want to listen what you have to say about us too!",
            Address = new Address
            {
              Line1 = "Whether you want to tell us we’ve done something well or even if we’ve let you down, we want to know about it. We’ve got lots of ways for you to get in touch with us.",
              Line2 = "If you need to get in touch with us in writing, just pop an email over to us and we'll get back to you as soon as we can.",
              Town = "We’re standing by the phone too. Give our Customer Services team a call!"
            }
          }
        }
      };
      // Each Urls member is chosen by a ternary on isProduction. Website has the same value on
      // both sides, so only NextStopBase, DralenixBase and Websockets change between environments.
      // This seed and SeedGallaLor share a NextStopBase pair that differs from the one every other
      // seed uses.
      this.Urls = new Urls
      {
        NextStopBase = isProduction ? "https://api-v3.transitapp.example" : "https://booking-nsa.transithub.example",
        DralenixBase = isProduction ? "https://portal.northline.example" : "https://devportal.northline.example",
        Website = isProduction ? "https://www.northline.example" : "https://www.northline.example",
        Websockets = isProduction ? "https://dashboard.transithub.example" : "https://devdashboard.transithub.example",
      };
      // Only DralenixPassenger is set on Apps, so NextStopPassenger and DriverApp are not assigned
      // by this initializer. HasBusTimingStatus is written as false explicitly, while the three
      // region flags are switched on.
      this.AppConfiguration = new Apps
      {
        DralenixPassenger = new DralenixAppSettings
        {
          AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;",
          ShowRegionLogo = true,
          ShowRegionBackground = true,
          HasBusTimingStatus = false,
          UsesFeaturedRegions = true,
          Menu = new AppMenu
          {
            Pages = new List<AppPage>
            {
              AppPage.BusTracker,
              AppPage.BusServices,
              AppPage.Social,
              AppPage.JourneyPlanner,
              AppPage.BuyTickets,
              AppPage.MyTickets,
              AppPage.GroupTickets,
              AppPage.FriendsFamily,
              AppPage.ServiceUpdates
            }
          }
        }
      };

    }

    /// <summary>
    /// Seeds CompanyEnum.Lynx with Dralenix-style passenger settings. It turns on HasFares and adds
    /// a BuyBusPass page that no other seed in this file lists.
    /// </summary>
    private void SeedLynx(bool isProduction)
    {
      this.Id = CompanyEnum.Lynx;
      // JourneyPlannerOperators holds a single lower-case entry. Strings in these lists are stored
      // exactly as written, with no case normalisation here.
      this.Company = new CompanyInfo
      {
        Identifier = "391rl4g9-424r-4cg7-a13c-baf2657d3717",
        Guid = "2578f556-x944-3k9e-yp9b-1355n67t154l",
        Name = "Fenland Buses",
        NOC = "LYNX",
        JourneyPlannerOperators = new List<string> { "lynx" },
        GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
        DefaultLocation = new Location
        {
          Latitude = 52.7316002,
          Longitude = 0.3857822
        },
        Contacts = new List<Contact>
        {
          new Contact()
          {
            // This is one of the contacts with all five Address fields populated: Line1, Line2,
            // Town, County and PostCode.
            Name = "Fenland Buses Ltd",
            Address = new Address
            {
              Line1 = "1 Example Road",
              Line2 = "Example Industrial Estate",
              Town = "Exampletown",
              County = "Norfolk",
              PostCode = "AB1 2CD"
            },
            Telephone = "01632 960 002",
            SupportEmail = "talk2us@fenlandbuses.example"
          }
        }
      };
      // NextStopBase uses the pair shared by most seeds, while DralenixBase and Website are
      // specific to this company. isProduction switches every member except Website, whose two
      // branches are identical.
      this.Urls = new Urls
      {
        NextStopBase = isProduction ? "https://app.transithub.example" : "https://nsa.transithub.example",
        DralenixBase = isProduction ? "https://portal.fenlandbuses.example" : "https://lbportal.transithub.example",
        Website = isProduction ? "https://www.fenlandbuses.example" : "https://www.fenlandbuses.example",
        Websockets = isProduction ? "https://dashboard.transithub.example" : "https://devdashboard.transithub.example"
      };
      // Apart from the menu, HasFares is the only setting given, so the other DralenixAppSettings
      // members keep their initial values. The page order starts with BusServices before
      // BusTracker, the reverse of SeedWelsalor.
      this.AppConfiguration = new Apps
      {
        DralenixPassenger = new DralenixAppSettings
        {
          AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;",
          HasFares = true,
          Menu = new AppMenu
          {
            Pages = new List<AppPage>
            {
              AppPage.BusServices,
              AppPage.BusTracker,
              AppPage.JourneyPlanner,
              AppPage.ServiceUpdates,
              AppPage.Social,
              AppPage.BuyTickets,
              AppPage.MyTickets,
              AppPage.FriendsFamily,
              AppPage.BuyBusPass
            }
          }
        }
      };
    }

    /// <summary>
    /// Seeds CompanyEnum.LanriMex with the smallest app configuration in this file. It has a
    /// NextStop-style passenger entry holding only an App Center string and ShowBusesNotInService,
    /// and no Features, Login or DriverApp.
    /// </summary>
    private void SeedLanriMex(bool isProduction)
    {
      this.Id = CompanyEnum.LanriMex;
      // JourneyPlannerOperators and Description are not assigned for this company, so those
      // CompanyInfo members stay at their initial values.
      this.Company = new CompanyInfo
      {
        Identifier = "041aw4e6-689c-5cc8-a13c-bad2657d3694",
        Guid = "2892a029-e089-4e9b-ac9b-5010a68c460j",
        GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
        Name = "Riderway",
        NOC = "PPCO",
        DefaultLocation = new Location
        {
          Latitude = 51.377736,
          Longitude = -0.475099
        },
        Contacts = new List<Contact>
        {
          new Contact()
          {
            // The Address sets no Line2, and that member is left unset.
            SupportEmail = "info@riderway.example",
            Telephone = "01632 960 003",
            Name = "Riderway",
            Address = new Address
            {
              Line1 = "3 Example Road",
              Town = "Exampleford",
              County = "Kent",
              PostCode = "AB3 4CD"
            }
          }
        }
      };
      // DralenixBase is the only company-specific value that changes with the environment here.
      // NextStopBase and Websockets use the pairs shared with most seeds.
      this.Urls = new Urls
      {
        NextStopBase = isProduction ? "https://app.transithub.example" : "https://nsa.transithub.example",
        DralenixBase = isProduction ? "https://riderway.transithub.example" : "https://devppportal.transithub.example",
        Website = isProduction ? "http://www.riderway.example" : "http://www.riderway.example",
        Websockets = isProduction ? "https://dashboard.transithub.example" : "https://devdashboard.transithub.example"
      };
      // Features is not assigned. A derived seed written like SeedOBROVIOParent, which writes
      // through NextStopPassenger.Features, would need to create that object first before it could
      // work on this configuration.
      this.AppConfiguration = new Apps
      {
        NextStopPassenger = new NexStopAppSettings
        {
          AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;",
          ShowBusesNotInService = true
        }
      };
    }

    /// <summary>
    /// Seeds CompanyEnum.Arm, the only seed here whose login type is LoginType.MSAL. Its
    /// MSAL_Config gives per-platform app ids, an iOS keychain sharing group, a client id, a
    /// tenant-specific authority and an Android signature hash. For MSAL sign-in these values must
    /// match the app's registration with the identity platform.
    /// </summary>
    private void SeedArm(bool isProduction)
    {
      this.Id = CompanyEnum.Arm;
      // The single contact's telephone is written in the international +44 form. Every other seed
      // uses the national format.
      this.Company = new CompanyInfo
      {
        Identifier = "781rl4e6-424r-4cg7-a13c-baf2657d3778",
        GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
        Guid = "9715w074-i309-9p9e-yp9b-1734f67t154l",
        Name = "Travel to Work",
        NOC = "ARMH",
        DefaultLocation = new Location
        {
          Latitude = 52.386770,
          Longitude = 0.204326
        },
        Contacts = new List<Contact>
        {
          new Contact()
          {
            // This Address sets no Line2 or County.
            SupportEmail = "commute@techcorp.example",
            Name = "Techcorp Holdings",
            Address = new Address
            {
              Line1 = "4 Example Road",
              Town = "Exampleton",
              PostCode = "AB4 5CD"

            },
            Telephone = "+44 1632 960 004"

          }
        }
      };
      // This block follows the common Urls pattern. Only DralenixBase and Website are specific to
      // this company.
      this.Urls = new Urls
      {
        NextStopBase = isProduction ? "https://app.transithub.example" : "https://nsa.transithub.example",
        DralenixBase = isProduction ? "https://techcorp.transithub.example" : "https://devtechcorp.transithub.example",
        Website = isProduction ? "https://www.techcorp.example" : "https://www.techcorp.example",
        Websockets = isProduction ? "https://dashboard.transithub.example" : "https://devdashboard.transithub.example"
      };
      // WelcomeMessageAction names BuyTickets, which is also one of the four Features pages, so
      // keep the two consistent if the list changes. Sign-in is required and the account is
      // read-only. DriverApp sets only three flags, so the rest of DriverAppConfig keeps its
      // initial values, unlike the later seeds that spell out all thirteen.
      this.AppConfiguration = new Apps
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
              AppPage.JourneyPlanner,
            }
          },
          WelcomeMessageAction = AppPage.BuyTickets,
          Login = new LoginSettings
          {
            Required = true,
            Type = LoginType.MSAL,
          },
          AppHasProfileImage = false,
          ReadonlyAccount = true,
          MapTrafficLayer = true,
          MSAL = new MSAL_Config
          {
            AppId_Android = "com.transitapp.Techcorp",
            AppId_iOS = "com.transithub.Techcorp",
            SecurityGroup = "com.microsoft.adalcache",
            ClientID = "YOUR_CLIENT_ID",
            Authority = "https://login.microsoftonline.com/YOUR_TENANT_ID",
            SignatureHash = "YOUR_SIGNATURE_HASH"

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
    /// Seeds CompanyEnum.OBROVIO, which is also the base that SeedOBROVIOParent builds on. Its
    /// NextStop-style passenger configuration exposes only a MyTickets page and uses phone login.
    /// </summary>
    private void SeedOBROVIO(bool isProduction)
    {
      this.Id = CompanyEnum.OBROVIO;
      this.Company = new CompanyInfo
      {
        Identifier = "4573f044-k596-4olb-df9b-5015r80d460a",
        Guid = "7855a121-f048-5a7u-yR9b-8517a83h180k",
        GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
        Name = "Greenfield Rural Academy",
        Description = "Live bus tracking, service information and mobile ticketing for GRA.",
        NOC = "BCAC",
        DefaultLocation = new Location
        {
          Latitude = 51.530025,
          Longitude = -0.799738
        },
        Contacts = new List<Contact>
        {
          new Contact()
          {
            SupportEmail = "enquiries@greenfield.example",
            Name = "GRA (Greenfield Rural Academy)",
            Address = new Address
            {
              Line1 = "Example Hall",
              Line2 = "Example Green",
              Town = "Exampleham",
              County = "Berkshire",
              PostCode = "AB6 7CD"
            },
            Telephone = "01632 960 005"
          }
        }
      };
      // Unlike the other seeds, DralenixBase and Website here end in a slash on both branches.
      // Code that joins paths onto these values must expect that trailing slash.
      this.Urls = new Urls
      {
        NextStopBase = isProduction ? "https://app.transithub.example" : "https://nsa.transithub.example",
        DralenixBase = isProduction ? "https://portal.coachgroup.example/" : "http://devgraportal.transithub.example/",
        Website = isProduction ? "https://www.greenfield.example/" : "https://www.greenfield.example/",
        Websockets = isProduction ? "https://dashboard.transithub.example" : "https://devdashboard.transithub.example"
      };
      // Login sets only Type, so Required keeps its initial value rather than the true used by
      // SeedArm and SeedLorravik. Features.Pages is built as a new list, which SeedOBROVIOParent
      // later replaces outright.
      this.AppConfiguration = new Apps
      {
        NextStopPassenger = new NexStopAppSettings
        {
          ReadonlyAccount = true,
          AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;",
          Login = new LoginSettings
          {
            Type = LoginType.Phone
          },
          Features = new NextStopAppMenu
          {
            Pages = new List<AppPage>()
            {
              AppPage.MyTickets
            }
          }
        }
      };
    }

    /// <summary>
    /// Builds the parent variant by running SeedOBROVIO and then overriding two members. Company
    /// details, URLs and every other app setting come unchanged from that call.
    /// </summary>
    private void SeedOBROVIOParent(bool isProduction)
    {
      // This call must come first. SeedOBROVIO assigns Id and builds a new AppConfiguration, so
      // setting either earlier would be overwritten, and the Features object used below would not
      // yet exist.
      this.SeedOBROVIO(isProduction);
      // For example, after this line Id is OBROVIOParent, while Company.Name and Urls still hold
      // the values SeedOBROVIO set.
      this.Id = CompanyEnum.OBROVIOParent;
      // This assignment replaces the Pages list rather than appending to it. The result holds only
      // Subscriptions, and the MyTickets page from the base seed is dropped.
      this.AppConfiguration.NextStopPassenger.Features.Pages = new List<AppPage>() { AppPage.Subscriptions };
    }

    /// <summary>
    /// Seeds CompanyEnum.Lorravik, the only seed here that configures both a Dralenix-style and a
    /// NextStop-style passenger app. It is also the base that SeedLorravikNSA builds on.
    /// </summary>
    private void SeedLorravik(bool isProduction)
    {
      this.Id = CompanyEnum.Lorravik;
      // Contacts holds three depot entries. All three share one support email and one telephone
      // number and differ only in name and address.
      this.Company = new CompanyInfo
      {
        Identifier = "0a561cda-8822-4ecc-b089-ea847a4505e4",
        Guid = "4112a029-h074-5d8t-jy4b-1686a57g051i",
        JourneyPlannerOperators = new List<string> { "Lorravik" },
        GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
        Name = "Hillside Travel",
        Description = "Live bus tracking, service information and mobile ticketing.",
        NOC = "RSTY",
        DefaultLocation = new Location
        {
          Latitude = 53.617618,
          Longitude = -2.598357
        },
        Contacts = new List<Contact>
        {
          new Contact()
          {
            // This is the first of the three depot contacts. The third one sets no Line2.
            SupportEmail = "sales@hillsidetravel.example",
            Name = "North Depot - Hillside Travel",
            Address = new Address
            {
              Line1 = "6 Example Road",
              Line2 = "Examplebury",
              Town = "Exampleton",
              County = "Lancashire",
              PostCode = "AB7 8CD"
            },
            Telephone = "01632 960 006"
          },
          new Contact()
          {
            SupportEmail = "sales@hillsidetravel.example",
            Name = "East Depot - Hillside Travel",
            Address = new Address
            {
              Line1 = "Example House",
              Line2 = "Example Lane",
              Town = "Examplewick",
              County = "Lancashire",
              PostCode = "AB8 9CD"
            },
            Telephone = "01632 960 006",
          },
          new Contact()
          {
            SupportEmail = "sales@hillsidetravel.example",
            Name = "South Depot - Hillside Travel",
            Address = new Address
            {
              Line1 = "Example Industrial Estate",
              Town = "Exampleton",
              County = "Lancashire",
              PostCode = "AB9 1CD"
            },
            Telephone = "01632 960 006"
          }
        }
      };
      // Only DralenixBase and Website are specific to this company. The other two pairs are the
      // ones shared with most seeds.
      this.Urls = new Urls
      {
        NextStopBase = isProduction ? "https://app.transithub.example" : "https://nsa.transithub.example",
        DralenixBase = isProduction ? "https://hillsidetravel.transithub.example" : "https://devhillsidetravel.transithub.example",
        Website = isProduction ? "https://www.hillsidetravel.example" : "https://www.hillsidetravel.example",
        Websockets = isProduction ? "https://dashboard.transithub.example" : "https://devdashboard.transithub.example",
      };
      // Each passenger setting gets its own App Center string and menu. The NextStop one pairs
      // BusServices and Subscriptions with required phone login. The Dralenix one lists eight
      // pages and sets no login.
      this.AppConfiguration = new Apps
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
              AppPage.Social,
              AppPage.JourneyPlanner,
              AppPage.FriendsFamily
            }
          }
        },
        NextStopPassenger = new NexStopAppSettings
        {
          AppCenterIDString = "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;",
          Features = new NextStopAppMenu
          {
            Pages = new List<AppPage>
            {
              AppPage.BusServices,
              AppPage.Subscriptions
            }
          },
          Login = new LoginSettings
          {
            Required = true,
            Type = LoginType.Phone
          }
        }
      };
    }

    /// <summary>
    /// Builds the NSA variant from SeedLorravik. It keeps every Urls value and app setting and
    /// changes only Id and the Google API key.
    /// </summary>
    private void SeedLorravikNSA(bool isProduction)
    {
      // This call must run first, because it assigns Id and creates a new Company object. The two
      // writes below would be lost if they came before it.
      this.SeedLorravik(isProduction);
      this.Id = CompanyEnum.LorravikNSA;
      // This writes into the CompanyInfo object SeedLorravik just created. Each seed call builds
      // its own object, so the base seed's own result keeps its original key.
      this.Company.GoogleAPIKey = "YOUR_NSA_GOOGLE_API_KEY";
    }

    /// <summary>
    /// Seeds CompanyEnum.MelraRo, which sets both NOC and NOC_Other. NOC_Other holds the same code
    /// that SeedWelritix uses as its NOC.
    /// </summary>
    private void SeedMelraRo(bool isProduction)
    {
      this.Id = CompanyEnum.MelraRo;
      // Latitude and Longitude are double literals with long trailing digits, such as
      // 53.486007560000003. C# rounds each one to the nearest double, so the extra digits add no
      // precision beyond what a double holds.
      this.Company = new CompanyInfo
      {
        Identifier = "1451j731-g421-1klb-df9b-1281y21lhpf",
        Guid = "988a107-h713-5a8t-fw9b-6781a58f873a",
        JourneyPlannerOperators = new List<string> { "Go Goodwins" },
        GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
        Name = "Bright Stone Buses",
        Description = "Live bus tracking, service information and mobile ticketing.",
        NOC = "LGBC",
        NOC_Other = "GOGO",
        DefaultLocation = new Location
        {
          Latitude = 53.486007560000003,
          Longitude = -2.3505629849999998
        },
        Contacts = new List<Contact>
        {
          new Contact()
          {
            SupportEmail = "info@brightstone.example",
            Name = "Bright Stone Depot",
            Address = new Address
            {
              Line1 = "Example trading estate",
              Line2 = "Example Rd",
              Town = "Exampleford",
              County = "Manchester",
              PostCode = "AB2 3CD"
            },
            Telephone = "01632 960 007"
          }
        }
      };
      // NextStopBase and Websockets are the shared pairs. Of the company-specific values, only
      // DralenixBase changes with the environment.
      this.Urls = new Urls
      {
        NextStopBase = isProduction ? "https://app.transithub.example" : "https://nsa.transithub.example",
        DralenixBase = isProduction ? "https://portal.brightstone.example" : "https://bsportal.transithub.example",
        Website = isProduction ? "http://www.brightstone.example" : "http://www.brightstone.example",
        Websockets = isProduction ? "https://dashboard.transithub.example" : "https://devdashboard.transithub.example",
      };
      // This Dralenix-style menu has the same eight pages, in the same order, as SeedLorravik's
      // Dralenix menu.
      this.AppConfiguration = new Apps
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
              AppPage.Social,
              AppPage.JourneyPlanner,
              AppPage.FriendsFamily
            }
          }
        }
      };
    }

    /// <summary>
    /// Seeds CompanyEnum.Welritix, the first of five seeds with the same NextStop-style passenger
    /// shape. Each has three pages, an empty Registration object and email login, and spells out
    /// all thirteen DriverAppConfig flags.
    /// </summary>
    private void SeedWelritix(bool isProduction)
    {
      this.Id = CompanyEnum.Welritix;
      this.Company = new CompanyInfo
      {
        Identifier = "a7041930-961a-4ba9-b377-858eb090c38d",
        Guid = "5b28cdd5-acd0-4acc-b96c-3d293306d605",
        GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
        Name = "Westbrook Travel",
        Description = "Live bus tracking, service information and mobile ticketing.",
        NOC = "GOGO",
        DefaultLocation = new Location
        {
          Latitude = 53.486311969999998,
          Longitude = -2.347960922
        },
        Contacts = new List<Contact>
        {
          new Contact()
          {
            // The first contact carries the full address and the support email. The two depot
            // contacts below set only Name and Telephone, so their Address and SupportEmail are
            // left unset.
            Name = "Westbrook Travel Limited",
            Address = new Address
            {
              Line1 = "Unit 1, Example trading estate",
              Line2 = "Example Rd",
              Town = "Exampleford",
              County = "Manchester",
              PostCode = "AB2 3CD"
            },
            Telephone = "01632 960 008",
            SupportEmail = "schools@westbrook.example",
          },
          new Contact()
          {
            Name = "Warrington Depot",
            Telephone = "01632 960 009"
          },
          new Contact()
          {
            Name = "Wales Depot",
            Telephone = "01632 960 010"
          }
        }
      };
      this.Urls = new Urls
      {
        NextStopBase = isProduction ? "https://app.transithub.example" : "https://nsa.transithub.example",
        DralenixBase = isProduction ? "https://westbrook.transithub.example" : "https://devwestbrook.transithub.example",
        Website = isProduction ? "https://westbrook.example" : "https://westbrook.example",
        Websockets = isProduction ? "https://dashboard.transithub.example" : "https://devdashboard.transithub.example",
      };
      // Registration gets an instance with no members set, so it is non-null and every
      // RegistrationConfiguration member keeps its initial value. Of the five seeds of this shape,
      // this is the only one with UsesScanner false, and AcceptFreeTicket is false as well.
      this.AppConfiguration = new Apps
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
          Registration = new RegistrationConfiguration
          {
          },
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
            EstArrivalTracking = false
          }
        }
      };
    }

    /// <summary>
    /// Seeds CompanyEnum.GallaLor using the shared five-seed shape. Its driver app has scanner use
    /// and free tickets turned on.
    /// </summary>
    private void SeedGallaLor(bool isProduction)
    {
      this.Id = CompanyEnum.GallaLor;
      // Coordinates are decimal degrees, with negative longitudes west of Greenwich. At
      // -9.047198263 this is the westernmost default in the file; every other seed lies between
      // about -2.6 and +0.39.
      this.Company = new CompanyInfo
      {
        Identifier = "6615b820-98db-473b-938b-3e2f64b13075",
        Guid = "ac25b91d-21c8-4839-aa29-36dcfd215611",
        GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
        Name = "Western Coachline",
        Description = "Live bus tracking, service information and mobile ticketing.",
        NOC = "IRCL",
        DefaultLocation = new Location
        {
          Latitude = 53.27483314,
          Longitude = -9.047198263
        },
        Contacts = new List<Contact>
        {
          new Contact()
          {
            // This Address has Line1, County and PostCode but no Town or Line2.
            SupportEmail = "info@westerncoachline.example",
            Name = "Western Coachline",
            Address = new Address
            {
              Line1 = "17 Example Street",
              County = "Galway",
              PostCode = "A12 B345"
            },
            Telephone = "01632 960 011"
          }
        }
      };
      // This seed uses the same NextStopBase pair as SeedWelsalor instead of the pair the other
      // seeds use. If those hosts change, both seeds need the same edit.
      this.Urls = new Urls
      {
        NextStopBase = isProduction ? "https://api-v3.transitapp.example" : "https://booking-nsa.transithub.example",
        DralenixBase = isProduction ? "https://portal.westerncoachline.example" : "https://dev-westerncoachline.transithub.example",
        Website = isProduction ? "https://www.westerncoachline.example" : "https://www.westerncoachline.example",
        Websockets = isProduction ? "https://dashboard.transithub.example" : "https://devdashboard.transithub.example",
      };
      // From here on, the App Center string lists ios before android, while earlier seeds list
      // android first. Each secret is tagged with its platform, so the pair order is not what
      // identifies it.
      this.AppConfiguration = new Apps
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
          Registration = new RegistrationConfiguration
          {
          },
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
    /// Seeds CompanyEnum.Cylaren with the same passenger pages and driver flags as SeedGallaLor.
    /// Only the company details and the Urls values differ.
    /// </summary>
    private void SeedCylaren(bool isProduction)
    {
      this.Id = CompanyEnum.Cylaren;
      // Name is lower-case, matching the contact below. It is stored exactly as written.
      this.Company = new CompanyInfo
      {
        Identifier = "5a585830-7f9a-463b-bdad-ce0631697d26",
        Guid = "e4459c48-58f0-4af3-807c-1bef7a9eeb62",
        GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
        Name = "budgetcoach",
        Description = "Live bus tracking, service information and mobile ticketing.",
        NOC = "MEGA",
        DefaultLocation = new Location
        {
          Latitude = 51.4952054,
          Longitude = -0.1484971852
        },
        Contacts = new List<Contact>
        {
          new Contact()
          {
            SupportEmail = "enquiries@budgetcoach.example",
            Name = "budgetcoach",
            Address = new Address
            {
              Line1 = "Example Bus Station",
              Town = "Examplehill",
              County = "Glasgow",
              PostCode = "AB5 6CD"
            },
            Telephone = "01632 960 012"
          }
        }
      };
      // This block uses the common NextStopBase and Websockets pairs, unlike SeedGallaLor, whose
      // settings otherwise match this one.
      this.Urls = new Urls
      {
        NextStopBase = isProduction ? "https://app.transithub.example" : "https://nsa.transithub.example",
        DralenixBase = isProduction ? "https://budgetcoach.transithub.example" : "https://devbudgetcoach.transithub.example",
        Website = isProduction ? "https://uk.budgetcoach.example" : "https://uk.budgetcoach.example",
        Websockets = isProduction ? "https://dashboard.transithub.example" : "https://devdashboard.transithub.example",
      };
      // Scanner use is on and free tickets are accepted, while every card and external scanner
      // option is off. Each seed builds its own objects, so editing one of these five similar
      // blocks leaves the others unchanged.
      this.AppConfiguration = new Apps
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
          Registration = new RegistrationConfiguration
          {
          },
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
    /// Seeds CompanyEnum.CynoBex with the same passenger shape as the other four. It is the only
    /// one of the five whose driver app uses the scanner while AcceptFreeTicket stays false.
    /// </summary>
    private void SeedCynoBex(bool isProduction)
    {
      this.Id = CompanyEnum.CynoBex;
      this.Company = new CompanyInfo
      {
        Identifier = "a414eda2-ee87-45a0-897d-4b17b300ab6d",
        Guid = "8cf29a1e-4b97-4af8-89ad-e88d85e1feb3",
        GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
        Name = "Unity Rider Coaches",
        Description = "Live bus tracking, service information and mobile ticketing.",
        NOC = "OCUT",
        DefaultLocation = new Location
        {
          Latitude = 53.534627930000003,
          Longitude = -2.2708993659999999
        },
        Contacts = new List<Contact>
        {
          new Contact()
          {
            // This contact sets only SupportEmail and Name, so Telephone and Address stay unset
            // for this company.
            SupportEmail = "unityrider@mail.example",
            Name = "Unity Rider Coaches",

          }
        }
      };
      this.Urls = new Urls
      {
        NextStopBase = isProduction ? "https://app.transithub.example" : "https://nsa.transithub.example",
        DralenixBase = isProduction ? "https://portal.unityrider.example" : "https://devportal.unityrider.example",
        Website = isProduction ? "https://www.unityrider.example" : "https://www.unityrider.example",
        Websockets = isProduction ? "https://dashboard.transithub.example" : "https://devdashboard.transithub.example",
      };
      // The Features order of BusServices, MyTickets, BuyTickets matches the other four seeds of
      // this shape.
      this.AppConfiguration = new Apps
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
          Registration = new RegistrationConfiguration
          {
          },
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
            AcceptFreeTicket = false,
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
    /// Seeds CompanyEnum.AlroRex, the last seed in the file. Its passenger pages and driver flags
    /// are the same as those in SeedCylaren and SeedGallaLor.
    /// </summary>
    private void SeedAlroRex(bool isProduction)
    {
      this.Id = CompanyEnum.AlroRex;
      this.Company = new CompanyInfo
      {
        Identifier = "839ccafd-db9a-4b1f-af89-e1ab1fe1e595",
        Guid = "0c440806-5c98-48c3-adc3-c74172172a0b",
        GoogleAPIKey = "YOUR_GOOGLE_API_KEY",
        Name = "Snug Journeys",
        Description = "Live bus tracking, service information and mobile ticketing.",
        NOC = "COZY",
        DefaultLocation = new Location
        {
          Latitude = 52.138781500000002,
          Longitude = -0.28671353170000002
        },
        Contacts = new List<Contact>
        {
          new Contact()
          {
            // This Address sets no Line2.
            SupportEmail = "info@snugjourneys.example",
            Name = "Snug Journeys Ltd",
            Address = new Address
            {
              Line1 = "6 Example Close",
              Town = "Examplefield",
              County = "Bedfordshire",
              PostCode = "AB1 9CD"
            },
            Telephone = "01632 960 013"
          }
        }
      };
      this.Urls = new Urls
      {
        NextStopBase = isProduction ? "https://app.transithub.example" : "https://nsa.transithub.example",
        DralenixBase = isProduction ? "https://snugjourneys.transithub.example" : "https://devsnugjourneys.transithub.example",
        Website = isProduction ? "https://www.snugjourneys.example" : "https://www.snugjourneys.example",
        Websockets = isProduction ? "https://dashboard.transithub.example" : "https://devdashboard.transithub.example",
      };
      // The driver flags match SeedCylaren's: scanner on, free tickets accepted, and tracking and
      // line name shown, with the other nine options set to false.
      this.AppConfiguration = new Apps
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
          Registration = new RegistrationConfiguration
          {
          },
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
  }
}
