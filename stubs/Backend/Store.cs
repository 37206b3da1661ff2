// Stand-in of the Dralenix portal server: its database, held in memory and loaded at start from the
// JSON seed files of the data folder. Handlers take Store.Lock around every read and change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;

namespace Backend
{
    public class Store
    {
        public Portal Portal;
        public List<Stop> Stops;
        public List<Line> Lines;
        public List<Vehicle> Vehicles;
        public List<TicketType> Tickets;
        public List<Group> Groups;
        public List<User> Users;
        public List<Offer> Offers;
        public List<PromoCode> PromoCodes;
        public List<Reward> Rewards;
        public NextStopData NextStop;
        public List<Order> Orders = new List<Order>();
        public List<Enquiry> Enquiries = new List<Enquiry>();
        public List<PushToken> PushTokens = new List<PushToken>();
        public readonly object Lock = new object();
        int lastId = 100000;

        static readonly JsonSerializerOptions seedOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, Converters = { new JsonStringEnumConverter() } };

        public static Store Load(string folder)
        {
            T Read<T>(string name) => JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(folder, name)), seedOptions);
            return new Store
            {
                Portal = Read<Portal>("portal.json"),
                Stops = Read<List<Stop>>("stops.json"),
                Lines = Read<List<Line>>("services.json"),
                Vehicles = Read<List<Vehicle>>("vehicles.json"),
                Tickets = Read<List<TicketType>>("tickets.json"),
                Groups = Read<List<Group>>("groups.json"),
                Users = Read<List<User>>("users.json"),
                Offers = Read<List<Offer>>("offers.json"),
                PromoCodes = Read<List<PromoCode>>("promocodes.json"),
                Rewards = Read<List<Reward>>("rewards.json"),
                NextStop = Read<NextStopData>("nextstop.json")
            };
        }

        /// <summary>Id for a row made at run time, above every seeded id.</summary>
        public int NewId() => Interlocked.Increment(ref lastId);

        public User User(string id) => Users.FirstOrDefault(u => u.Id == id);

        public User UserByName(string userName) => Users.FirstOrDefault(u => string.Equals(u.EmailAddress, userName?.Trim(), StringComparison.OrdinalIgnoreCase));

        public Stop Stop(string atcoCode) => Stops.FirstOrDefault(s => s.AtcoCode == atcoCode);

        public Operator Operator(string noc) => Portal.Operators.FirstOrDefault(o => o.NOC == noc);

        /// <summary>The company whose region this is.</summary>
        public Operator CompanyOf(string region) => Portal.Operators.FirstOrDefault(o => o.Regions.Any(r => r.Name == region));

        public Fare Fare(int fareId) => Tickets.SelectMany(t => t.Fares).FirstOrDefault(f => f.Id == fareId);

        public TicketType TicketOf(Fare fare) => Tickets.First(t => t.Fares.Contains(fare));

        /// <summary>A line by its id, or by its line name (e.g. "1").</summary>
        public Line Line(string service) => Lines.FirstOrDefault(l => l.Id.ToString() == service || string.Equals(l.LineName, service, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>The portal's keys and the bus companies (operators) it serves.</summary>
    public class Portal
    {
        public List<string> ApiKeys { get; set; }
        public List<Operator> Operators { get; set; }
    }

    public class Operator
    {
        public string NOC { get; set; }
        public string Name { get; set; }
        public string NameOnLicence { get; set; }
        public string Website { get; set; }
        public string Logo { get; set; }
        /// <summary>The company's regions; a partner operator running in another's region has none.</summary>
        public List<Region> Regions { get; set; } = new List<Region>();
    }

    public class Region
    {
        public string Name { get; set; }
        public List<ServiceUpdate> ServiceUpdates { get; set; }
    }

    public class ServiceUpdate
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Link { get; set; }
        public DateTime PublishedDate { get; set; }
        public string When { get; set; }
        public List<string> Lines { get; set; }
    }

    public class Stop
    {
        public string AtcoCode { get; set; }
        public string Name { get; set; }
        public string Locality { get; set; }
        public string Indicator { get; set; }
        public string Bearing { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public enum Direction { Inbound = 1, Outbound = 2 }

    /// <summary>A bus service: its two routes with their timetables, and its fare stages.</summary>
    public class Line
    {
        public int Id { get; set; }
        public string LineName { get; set; }
        public string NOC { get; set; }
        public string Region { get; set; }
        public string TicketerCode { get; set; }
        public string Description { get; set; }
        public string Colour { get; set; }
        public List<Route> Routes { get; set; }
        public List<FareStage> FareStages { get; set; }
        public List<StageFare> StageFares { get; set; }
    }

    public class Route
    {
        public Direction Direction { get; set; }
        public string Origin { get; set; }
        public string Destination { get; set; }
        /// <summary>Stops in calling order, each with its minutes after the journey's start.</summary>
        public List<RouteStop> Stops { get; set; }
        /// <summary>Journey start times (HH:mm) by day kind: Weekdays, Saturday, Sunday.</summary>
        public Dictionary<string, List<string>> Timetable { get; set; }
    }

    public class RouteStop
    {
        public string AtcoCode { get; set; }
        public int Minutes { get; set; }
    }

    public class FareStage
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>Price of a journey: Base plus PerStage for each fare stage travelled.</summary>
    public class StageFare
    {
        public string Type { get; set; }
        public decimal Base { get; set; }
        public decimal PerStage { get; set; }
    }

    public class Vehicle
    {
        public string VehicleRef { get; set; }
        public int LineId { get; set; }
        public Direction Direction { get; set; }
        public string JourneyCode { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public int Bearing { get; set; }
        public string NextStop { get; set; }
        public DateTime RecordedAt { get; set; }
    }

    public class TicketType
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Category { get; set; }
        public string Region { get; set; }
        public List<string> Tags { get; set; }
        public int? GroupId { get; set; }
        public string Colour { get; set; }
        public string Colour2 { get; set; }
        public string Image { get; set; }
        public string Content { get; set; }
        public string Terms { get; set; }
        public int Order { get; set; }
        public bool CanPurchase { get; set; }
        public DateTime? EndDate { get; set; }
        /// <summary>Whether it can be bought at the time now.</summary>
        public bool OnSale(DateTime now) => CanPurchase && (EndDate == null || EndDate > now);
        /// <summary>Default, or DirectDebit for tickets paid by direct debit.</summary>
        public string FareType { get; set; } = "Default";
        /// <summary>Times the ticket can be activated, each activation lasting ValidMinutes.</summary>
        public int Activations { get; set; }
        public int ValidMinutes { get; set; }
        /// <summary>Days after purchase until the ticket can no longer be used.</summary>
        public int ValidDays { get; set; }
        public List<Fare> Fares { get; set; }
    }

    public class Fare
    {
        public int Id { get; set; }
        public string Type { get; set; }
        public decimal Price { get; set; }
        public int Order { get; set; }
        public int BusPoints { get; set; }
    }

    public class Group
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public string Region { get; set; }
        /// <summary>Code that lets a user join at once; null when joining by code is not offered.</summary>
        public string Code { get; set; }
        /// <summary>Whether a user may ask to join.</summary>
        public bool Request { get; set; }
    }

    public class User
    {
        public string Id { get; set; }
        public string EmailAddress { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
        public string Town { get; set; }
        public string PostCode { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string Region { get; set; }
        /// <summary>The user's photo (JPEG) as base64, or null.</summary>
        public string Photo { get; set; }
        /// <summary>Set by forgot-password: the one-time code e-mailed to the user.</summary>
        public string ResetCode { get; set; }
        public int Points { get; set; }
        public List<CartLine> Cart { get; set; } = new List<CartLine>();
        public int? PromoCodeId { get; set; }
        public List<MyTicket> Tickets { get; set; } = new List<MyTicket>();
        public List<Notification> Notifications { get; set; } = new List<Notification>();
        public List<Friend> Friends { get; set; } = new List<Friend>();
        public List<Subscription> Subscriptions { get; set; } = new List<Subscription>();
        public List<GroupMembership> Groups { get; set; } = new List<GroupMembership>();
        public List<ClaimedReward> Rewards { get; set; } = new List<ClaimedReward>();
        /// <summary>Cards the payment provider keeps for the user.</summary>
        public List<Card> Cards { get; set; } = new List<Card>();
    }

    public class Card
    {
        public string CardId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string CardEnding { get; set; }
        /// <summary>The card number as the provider shows it: masked but for its last digits.</summary>
        public string CardNumber => "**** **** **** " + CardEnding;
        public string ExpiryMonth { get; set; }
        public string ExpiryYear { get; set; }
    }

    public class CartLine
    {
        public int FareId { get; set; }
        public int Quantity { get; set; }
    }

    /// <summary>A ticket the user holds, with its activations (trips).</summary>
    public class MyTicket
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public int FareId { get; set; }
        public int? OrderId { get; set; }
        public DateTime PurchasedDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public int ActivationsRemaining { get; set; }
        public int TotalActivations { get; set; }
        public bool Paused { get; set; }
        /// <summary>Received from a friend; a gifted ticket cannot be gifted again.</summary>
        public bool Gifted { get; set; }
        public List<Trip> Trips { get; set; } = new List<Trip>();
    }

    public class Trip
    {
        public int Id { get; set; }
        public DateTime ActivationDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public string Location { get; set; }
    }

    public class Notification
    {
        public int Id { get; set; }
        public string Type { get; set; } = "Manual";
        public string Event { get; set; } = "General";
        public string Title { get; set; }
        public string Message { get; set; }
        public DateTime Date { get; set; }
        /// <summary>Fare on sale, for a TicketSale notification.</summary>
        public int? FareId { get; set; }
        /// <summary>The Link of the service update an alert tells of.</summary>
        public string ServiceUpdate { get; set; }
    }

    public class Friend
    {
        public int Id { get; set; }
        public string EmailAddress { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }

    public class Subscription
    {
        public string GroupName { get; set; }
        /// <summary>AppNotificationActionEnum's number, as the app sends it.</summary>
        public int Action { get; set; }
    }

    public class GroupMembership
    {
        public int GroupId { get; set; }
        /// <summary>Joined, or Requested while a request waits for the operator.</summary>
        public string Status { get; set; }
    }

    public class ClaimedReward
    {
        public int RewardId { get; set; }
        public string Code { get; set; }
        public DateTime ClaimedDate { get; set; }
        /// <summary>The code has been used at the partner.</summary>
        public bool Redeemed { get; set; }
    }

    public class Offer
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string MainText { get; set; }
        public string PromoText { get; set; }
        public string PromoCode { get; set; }
        public string Image { get; set; }
        public string AddressLine1 { get; set; }
        public string TownCity { get; set; }
        public string PostCode { get; set; }
        public string ContactNumber { get; set; }
        public string WebsiteAddress { get; set; }
        public string CategoryName { get; set; }
        public string Terms { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }

    public class PromoCode
    {
        public int Id { get; set; }
        public string Code { get; set; }
        /// <summary>Percentage taken off the basket's subtotal.</summary>
        public decimal Percent { get; set; }
        public DateTime? ExpiryDate { get; set; }
    }

    public class Reward
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public string Terms { get; set; }
        public int Points { get; set; }
        public DateTime? ExpiryDate { get; set; }
    }

    public class Enquiry
    {
        public int Id { get; set; }
        public string UserId { get; set; }
        public string Name { get; set; }
        public string EmailAddress { get; set; }
        public string MobileNumber { get; set; }
        public string EnquiryType { get; set; }
        public string Message { get; set; }
        public DateTime Date { get; set; }
    }

    /// <summary>A device's push-notification token, with the user signed in on it (if any).</summary>
    public class PushToken
    {
        public string Token { get; set; }
        public string UserId { get; set; }
        public string AppId { get; set; }
        /// <summary>AppType: 0 Android, 1 iOS.</summary>
        public int Type { get; set; }
        public DateTime ExpiryDate { get; set; }
    }

    /// <summary>A checkout of a basket; its tickets are issued once it is paid (or free).</summary>
    public class Order
    {
        public int Id { get; set; }
        public string Ref { get; set; }
        public string UserId { get; set; }
        public List<CartLine> Lines { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Discount { get; set; }
        public DateTime Date { get; set; }
        public bool Issued { get; set; }
    }
}
