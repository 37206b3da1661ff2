/*
 * Holds one purchased ticket for display, with its lifecycle status, activation dates and a
 * trimmed list of the trips made under it, and raises PropertyChanged from each settable property
 * so bindings refresh. The static Convert overloads build instances: one from an API detail record
 * and its unexpired trips, the other from a single trip turned back into a ticket-shaped item. The
 * static filters split a list by Status, and GetDateGroup and IsRecent bucket tickets by purchase
 * time using the shared PurchsedJustNow minute offset. DateCanActivateState, the Is* flags and the
 * trip-truncation values are worked out on every read rather than stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using Dralenix.App.Services.Helpers;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Resources;

namespace Dralenix.App.ViewModels.Tickets
{
    /// <summary>
    /// Id, Name, Colour, Colour2, Image, Price and TripId are assigned by the converters but not
    /// declared here, so they come from TicketViewModel.
    /// </summary>
    public class TicketPurchasedViewModel : TicketViewModel, INotifyPropertyChanged
    {
        private bool _CanGift;
        /// <summary>
        /// Convert sets this from the app-level gifting switch and the record's gifted flag; the
        /// trip-based Convert leaves it false.
        /// </summary>
        public bool CanGift
        {
            get => _CanGift;
            set
            {
                _CanGift = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CanGift)));
            }
        }

        private TicketStatus status;
        /// <summary>
        /// Raises only Status; IsActive and the other Is* flags read it afresh each time they are
        /// queried.
        /// </summary>
        public TicketStatus Status
        {
            get => status;
            set
            {
                status = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Status)));
            }
        }

        private DateTime? _ActivationAfterDate;
        public DateTime? ActivationAfterDate
        {
            get => _ActivationAfterDate;
            set
            {
                _ActivationAfterDate = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ActivationAfterDate)));
            }
        }

        private bool? _Paid;
        /// <summary>
        /// Nullable, and only true counts as paid in DateCanActivateState, so null is treated like
        /// false.
        /// </summary>
        public bool? Paid
        {
            get => _Paid;
            set
            {
                _Paid = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Paid)));
            }
        }

        /// <summary>
        /// Compares today's midnight with ActivationAfterDate. A null date is OK at once. A
        /// TermPass not marked paid gives NotPaidNotInDate before the date and PaymentError from
        /// then on; every other ticket gives PaidNotInDate before the date and OK after. Only today
        /// is truncated, so a date at 08:00 on day D still counts as not in date for all of day D,
        /// while midnight on day D becomes in date as D starts.
        /// </summary>
        public DateCanActivateState DateCanActivateState
        {
            get
            {
                if (_ActivationAfterDate == null) return DateCanActivateState.OK;

                if (this.FareType == TicketFareType.TermPass)
                {
                    if (_Paid != true)
                    {
                        if (DateTime.Now.Date < _ActivationAfterDate)
                            return DateCanActivateState.NotPaidNotInDate;
                        else 
                            return DateCanActivateState.PaymentError;
                    }
                }

                if (DateTime.Now.Date < _ActivationAfterDate)
                    return DateCanActivateState.PaidNotInDate;
                else
                    return DateCanActivateState.OK;
            }
        }

        /// <summary>
        /// PurchsedJustNow is -3, so a ticket bought two minutes ago has a PurchasedDate later than
        /// Now minus three minutes and counts as recent; one bought five minutes ago does not.
        /// </summary>
        public bool IsRecent => this.purchasedDate > DateTime.Now.AddMinutes(TicketPurchasedViewModel.PurchsedJustNow);

        private DateTime purchasedDate;
        public DateTime PurchasedDate
        {
            get => purchasedDate;
            set
            {
                purchasedDate = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PurchasedDate)));
            }
        }

        private bool activated;
        public bool Activated
        {
            get => activated;
            set
            {
                activated = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Activated)));
            }
        }

        private DateTime? activatedDate;
        public DateTime? ActivatedDate
        {
            get => activatedDate;
            set
            {
                activatedDate = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ActivatedDate)));
            }
        }

        public TicketFareType FareType { get; set; }
        public string TicketCode { get; set; }

        private DateTime? expiryDate;
        public DateTime? ExpiryDate
        {
            get => expiryDate;
            set
            {
                expiryDate = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ExpiryDate)));
            }
        }

        private int activationsRemaining;
        public int ActivationsRemaining
        {
            get => activationsRemaining;
            set
            {
                activationsRemaining = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ActivationsRemaining)));
            }
        }
        private int totalActivations;
        public int TotalActivations
        {
            get => totalActivations;
            set
            {
                totalActivations = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TotalActivations)));
            }
        }

        /// <summary>
        /// Strictly greater than one, so exactly one activation left reports false; IsMultiTrip
        /// likewise needs at least two in total.
        /// </summary>
        public bool HasActivationsRemaining => this.ActivationsRemaining > 1;
        public bool IsMultiTrip => this.TotalActivations > 1;

        



        public bool IsActive => Status == TicketStatus.Active;
        public bool IsPending => Status == TicketStatus.Pending;
        public bool IsPaused => Status == TicketStatus.Paused;
        public bool IsPurchased => Status == TicketStatus.Purchased;
        public bool IsExpired => Status == TicketStatus.Expired;

        private int _FareId;
        public int FareId
        {
            get => _FareId;
            set
            {
                _FareId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FareId)));
            }
        }

        private List<PaymentOrderDetailTripViewModel> _Trips;
        public List<PaymentOrderDetailTripViewModel> Trips
        {
            // A null field yields a fresh empty list on each read that is not stored, so adding to
            // it keeps nothing; Convert assigns a real list before it inserts into Trips.
            get
            {
                if (_Trips == null) return new List<PaymentOrderDetailTripViewModel>();
                return _Trips;
            }
            // Replacing the list also announces the values derived from it; changing the list in
            // place raises nothing.
            set
            {
                _Trips = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Trips)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TripsTruncated)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TripsTruncatedLimit)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TruncateTripsHeight)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ShowTruncateTripsToggle)));
            }
        }

        
        /// <summary>
        /// tripLimit is how many trips show while truncated and tripHeight the size given to each,
        /// multiplied together by TruncateTripsHeight.
        /// </summary>
        private int tripLimit = 4;
        private int tripHeight = 156;
        /// <summary>
        /// Active trips come first, since descending order of a bool puts true before false, then
        /// by ascending ActivationDate, cut to TripsTruncatedLimit; the sort and copy are redone on
        /// each read.
        /// </summary>
        public List<PaymentOrderDetailTripViewModel> TripsTruncated => Trips.OrderByDescending(x => x.IsActive).ThenBy(x => x.ActivationDate).Take(TripsTruncatedLimit).ToList();
        /// <summary>
        /// Does not look at TruncateTrips: two trips give 2 × 156 = 312, six give 4 × 156 = 624
        /// either way.
        /// </summary>
        public double TruncateTripsHeight => Trips.Count < this.tripLimit ? Trips.Count * this.tripHeight : this.tripLimit * this.tripHeight;
        /// <summary>
        /// Exactly four trips show in full with no toggle; a fifth makes it appear.
        /// </summary>
        public bool ShowTruncateTripsToggle => Trips.Count > this.tripLimit;
        /// <summary>
        /// Six trips give 4 while TruncateTrips is true and 6 once it is false; three trips give 3
        /// either way.
        /// </summary>
        public int TripsTruncatedLimit => Trips.Count < this.tripLimit || !TruncateTrips ? Trips.Count : this.tripLimit;
        
        private bool _TruncateTrips = true;
        public bool TruncateTrips
        {
            get => _TruncateTrips;
            set
            {
                _TruncateTrips = value;
                // The list and its limit are re-announced so a bound list grows or shrinks with
                // the toggle.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TruncateTrips)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TripsTruncated)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TripsTruncatedLimit)));
            }
        }
        
        /// <summary>
        /// Each filter builds a new list and leaves the input untouched; a ticket whose Status
        /// matches none of the flags appears in none of them.
        /// </summary>
        public static List<TicketPurchasedViewModel> Purchased(List<TicketPurchasedViewModel> list) => new List<TicketPurchasedViewModel>(list.Where(x => x.IsPurchased).ToList());
        public static List<TicketPurchasedViewModel> Active(List<TicketPurchasedViewModel> list) => new List<TicketPurchasedViewModel>(list.Where(x => x.IsActive).ToList());
        /// <summary>
        /// Takes Active, Purchased, Pending and Paused tickets, which leaves out Expired ones and
        /// any other status.
        /// </summary>
        public static List<TicketPurchasedViewModel> ActiveAndPurchased(List<TicketPurchasedViewModel> list) => new List<TicketPurchasedViewModel>(list.Where(x => x.IsActive || x.IsPurchased || x.IsPending || x.IsPaused).ToList());
        public static List<TicketPurchasedViewModel> Expired(List<TicketPurchasedViewModel> list) => new List<TicketPurchasedViewModel>(list.Where(x => x.IsExpired).ToList());
        /// <summary>
        /// Yields trips, not tickets: for each Active or Purchased ticket every trip flagged active
        /// becomes its own item through the trip Convert, so a ticket with two active trips adds
        /// two entries and one with none adds nothing.
        /// </summary>
        public static List<TicketPurchasedViewModel> ActiveTicketsAndTripsRightNow(List<TicketPurchasedViewModel> list) => list.Where(x => x.IsActive || x.IsPurchased).SelectMany(x => x.Trips.Where(t => t.IsActive).Select(t => TicketPurchasedViewModel.Convert(t))).ToList();
        
        
        
        
        /// <summary>
        /// Uses the same three-minute window as IsRecent: a fresh purchase gets the
        /// PurchasedJustNow resource label, older ones a full month name and four-digit year
        /// formatted in the current culture. Year and month come from PurchasedDate in both cases.
        /// </summary>
        public DateGroup GetDateGroup()
        {
            if (this.PurchasedDate > DateTime.Now.AddMinutes(PurchsedJustNow))
            {
                return new DateGroup()
                {
                    year = this.PurchasedDate.Year,
                    month = this.PurchasedDate.Month,
                    label = AppResources.PurchasedJustNow
                };
            }
            return new DateGroup()
            {
                year = this.PurchasedDate.Year,
                month = this.PurchasedDate.Month,
                label = this.PurchasedDate.ToString("MMMM yyyy")
            };
        }

        public TicketPurchasedViewModel()
        {

        }

        /// <summary>
        /// Negative so AddMinutes reaches back in time; IsRecent, GetDateGroup and IsCache in
        /// TicketsPurchasedViewModel all measure against it.
        /// </summary>
        public static readonly int PurchsedJustNow = -3;

        public event PropertyChangedEventHandler PropertyChanged;

        public static TicketPurchasedViewModel Convert(DetailModel x, bool appHasGifting) {

            var model = new TicketPurchasedViewModel()
            {
                Id = x.Id,
                FareId = x.TicketId,
                Name = $"{x.TicketTypeName} - {x.TicketName}",
                Colour = x.TicketColour,
                Colour2 = x.TicketColour2,
                Activated = x.Activated,
                ActivatedDate = x.ActivatedDate,
                Image = ImagePathHelper.WebImage(x.TicketImage),
                ExpiryDate = x.ExpiryDate,
                PurchasedDate = x.PurchasedDate,
                Price = x.Price,
                ActivationsRemaining = x.ActivationsRemaining,
                Status = x.Status, 
                TicketCode = x.TicketCode,
                TotalActivations = x.TotalActivations,
                ActivationAfterDate = x.ActivationAfterDate,
                Paid = x.Paid,
                FareType = x.FareType
            };
            
            // Gifting is offered only when the app allows it and the record has not already been
            // gifted.
            model.CanGift = appHasGifting && !x.HasGifted;
                        
            // Trips whose expiry has passed are dropped. Null Trips give an empty list, so the
            // activation window below has a list to go into.
            model.Trips = x.Trips?.Where(e => e.ExpiryDate >= DateTime.Now).Select(t => PaymentOrderDetailTripViewModel.Convert(t, x)).ToList() ?? new List<PaymentOrderDetailTripViewModel>();
            
            // An Active ticket also gets a trip built from its own activation window, put first in
            // the list, but only when both ActivatedDate and ExpiryDate have values; PurchasedDate
            // becomes its DateActivated. Insert raises no change, and the model has no subscribers
            // yet. TripsTruncated re-sorts, so index 0 does not fix display order.
            if (x.Status == TicketStatus.Active)
            {
                if (x.ActivatedDate is DateTime a && x.ExpiryDate is DateTime f)
                {
                    model.Trips.Insert(0, PaymentOrderDetailTripViewModel.Convert(new PaymentOrderDetailTripModel() {ActivationDate = a, ExpiryDate = f, DateActivated = x.PurchasedDate}, x));
                }
            }

            return model;
        }
        
        /// <summary>
        /// Builds a ticket-shaped item from one trip, taking the window dates from the trip and the
        /// rest from its Ticket. ActivationAfterDate, activation counts, Trips, CanGift and Id are
        /// not assigned, so DateCanActivateState reads OK, HasActivationsRemaining is false, Trips
        /// is empty and gifting is off.
        /// </summary>
        public static TicketPurchasedViewModel Convert(PaymentOrderDetailTripViewModel x)
        {
            var model = new TicketPurchasedViewModel()
            {
                TripId = x.TripId,
                ActivatedDate = x.ActivationDate,
                ExpiryDate = x.ExpiryDate,
                FareId = x.Ticket.TicketId,
                Name = $"{x.Ticket.TicketTypeName} - {x.Ticket.TicketName}",
                Colour = x.Ticket.TicketColour,
                Colour2 = x.Ticket.TicketColour2,
                Activated = x.Ticket.Activated,
                Image = ImagePathHelper.WebImage(x.Ticket.TicketImage),
                PurchasedDate = x.Ticket.PurchasedDate,
                Price = x.Ticket.Price,
                Status = x.Ticket.Status,
                TicketCode = x.Ticket.TicketCode,
                Paid = x.Ticket.Paid,
                FareType = x.Ticket.FareType
            };
            return model;
        }
    }
}
