using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using Dralenix.App.Extensions;
using Dralenix.App.Resources;
using Dralenix.App.Services.Extensions;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.ViewModels.Tickets
{
    public class TicketsPurchasedViewModel : BaseViewModelExtendable
    {
        public int MyProperty { get; set; }
        public TicketsPurchasedViewModel(bool canGift)
        {
            CanGift = canGift;
        }
        public TicketsPurchasedViewModel(MyTicketModel result, bool canGift)
        {
            Cached = result.Cached.HasValue ? result.Cached :  DateTime.Now;

            CanGift = canGift;

            var list = result.Tickets.OrderByDescending(x=>x.PurchasedDate).Select(t => TicketPurchasedViewModel.Convert(t, canGift)).ToList();

            Items = new ObservableCollection<TicketPurchasedViewModel>(list);
            
            ItemsActive = TicketPurchasedGroupedViewModel.GroupByDate(TicketPurchasedViewModel.Active(list));
            ItemsExpired = TicketPurchasedGroupedViewModel.GroupByDate(TicketPurchasedViewModel.Expired(list));
            ItemsPurchased = TicketPurchasedGroupedViewModel.GroupByDate(TicketPurchasedViewModel.Purchased(list));
            ItemsActiveAndPurchased = TicketPurchasedGroupedViewModel.GroupByDate(TicketPurchasedViewModel.ActiveAndPurchased(list));

            ItemsActiveTicketsAndTripsRightNow = TicketPurchasedViewModel.ActiveTicketsAndTripsRightNow(list).ToObservableCollection();
            
            
            try
            {
                ItemsActiveEmpty               = !ItemsActive.HasItems();
                ItemsActiveHasItems            = ItemsActive.HasItems();

                ItemsExpiredEmpty              = !ItemsExpired.HasItems();
                ItemsExpiredHasItems           = ItemsExpired.HasItems();

                ItemsPurchasedEmpty            = !ItemsPurchased.HasItems();
                ItemsPurchasedHasItems         = ItemsPurchased.HasItems();

                ItemsActiveAndPurchasedEmpty   = !ItemsActiveAndPurchased.HasItems();
                ItemsActiveAndPurchasedHasItems = ItemsActiveAndPurchased.HasItems();
            }
            catch (Exception e)
            {
#if DEBUG
                Console.Write(e.Message);
#endif
                Items                           = Items;
                ItemsActive                     = ItemsActive;
                ItemsExpired                    = ItemsExpired;
                ItemsPurchased                  = ItemsPurchased;

                ItemsActiveEmpty                = !ItemsActive.HasItems();
                ItemsActiveHasItems             = ItemsActive.HasItems();
                
                ItemsExpiredEmpty               = !ItemsExpired.HasItems();
                ItemsExpiredHasItems            = ItemsExpired.HasItems();
                
                ItemsPurchasedEmpty             = !ItemsPurchased.HasItems();
                ItemsPurchasedHasItems          = ItemsPurchased.HasItems();
                
                ItemsActiveAndPurchasedEmpty    = !ItemsActiveAndPurchased.HasItems();
                ItemsActiveAndPurchasedHasItems = ItemsActiveAndPurchased.HasItems();
            }

            //for displaying headings correctly
            var x = new TicketPurchasedGroupedViewModel() {Heading = ""};
            ItemsActive.Add(x);
            ItemsExpired.Add(x);
            ItemsPurchased.Add(x);
            ItemsActiveAndPurchased.Add(x);
        }

        public TicketsPurchasedViewModel(List<DetailModel> tickets)
        {
            
        }
        public ObservableCollection<TicketPurchasedViewModel> Items { get; set; }
        public ObservableCollection<TicketPurchasedViewModel> ItemsActiveTicketsAndTripsRightNow { get; set; }

        public ObservableCollection<TicketPurchasedGroupedViewModel> ItemsActiveAndPurchased { get; set; }
        public ObservableCollection<TicketPurchasedGroupedViewModel> ItemsPurchased { get; set; }
        public ObservableCollection<TicketPurchasedGroupedViewModel> ItemsExpired { get; set; }
        public ObservableCollection<TicketPurchasedGroupedViewModel> ItemsActive { get; set; }

        private bool itemsExpiredHasItems;
        public bool ItemsExpiredHasItems
        {
            get => itemsExpiredHasItems;
            set
            {
                itemsExpiredHasItems = value;
                RaisePropertyChanged(() => ItemsExpiredHasItems);
            }
        }
        private bool itemsPurchasedHasItems;
        public bool ItemsPurchasedHasItems
        {
            get => itemsPurchasedHasItems;
            set
            {
                itemsPurchasedHasItems = value;
                RaisePropertyChanged(() => ItemsPurchasedHasItems);
            }
        }
        private bool itemsActiveHasItems;
        public bool ItemsActiveHasItems
        {
            get => itemsActiveHasItems;
            set
            {
                itemsActiveHasItems = value;
                RaisePropertyChanged(() => ItemsActiveHasItems);
            }
        }
        private bool itemsExpiredEmpty;
        public bool ItemsExpiredEmpty
        {
            get => itemsExpiredEmpty;
            set
            {
                itemsExpiredEmpty = value;
                RaisePropertyChanged(() => ItemsExpiredEmpty);
            }
        }
        private bool itemsPurchasedEmpty;
        public bool ItemsPurchasedEmpty
        {
            get => itemsPurchasedEmpty;
            set
            {
                itemsPurchasedEmpty = value;
                RaisePropertyChanged(() => ItemsPurchasedEmpty);
            }
        }
        private bool itemsActiveEmpty;
        public bool ItemsActiveEmpty
        {
            get => itemsActiveEmpty;
            set
            {
                itemsActiveEmpty = value;
                RaisePropertyChanged(() => ItemsActiveEmpty);
            }
        }
        
        private bool _ItemsActiveAndPurchasedEmpty;
        public bool ItemsActiveAndPurchasedEmpty
        {
            get => _ItemsActiveAndPurchasedEmpty;
            set
            {
                _ItemsActiveAndPurchasedEmpty = value;
                RaisePropertyChanged(() => ItemsActiveAndPurchasedEmpty);
            }
        }
        private bool _ItemsActiveAndPurchasedHasItems;
        public bool ItemsActiveAndPurchasedHasItems
        {
            get => _ItemsActiveAndPurchasedHasItems;
            set
            {
                _ItemsActiveAndPurchasedHasItems = value;
                RaisePropertyChanged(() => ItemsActiveAndPurchasedHasItems);
            }
        }

        
        public bool IsCache => Cached != null && Cached < DateTime.Now.AddMinutes(TicketPurchasedViewModel.PurchsedJustNow);

        private DateTime? _Cached;
        public DateTime? Cached
        {
            get => _Cached.HasValue ? _Cached.Value.ToLocalTime() : default(DateTime?);
            set
            {
                _Cached = value;
                RaisePropertyChanged(() => Cached);
                RaisePropertyChanged(() => IsCache);
            }
        }

        private bool _CanGift;
        public bool CanGift
        {
            get => _CanGift;
            set
            {
                _CanGift = value;
                RaisePropertyChanged(() => CanGift);
            }
        }
    }
}
