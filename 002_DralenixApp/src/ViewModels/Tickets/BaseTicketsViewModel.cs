/*
 * Holds the ticket lists a tickets screen binds to, in two forms: one entry per ticket built with
 * ConvertToFares, and a flat list built by expanding each ticket through Convert. FilteredItems
 * picks one of the two lists and, when a search is set, keeps only entries whose name contains the
 * search text. Setting Items also recomputes CanSplitFares, and every setter that changes what
 * FilteredItems returns raises a change for it, so bound views read it again. Subclasses load data
 * in GetTickets_CommandAsync, and SetTicketsValues fills both lists.
 */
using Dralenix.App.Extensions;
using Dralenix.App.Services.Models.ApiV2.Response;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dralenix.App.ViewModels.Tickets
{
	public abstract class BaseTicketsViewModel : BaseViewModelExtendable
	{
		private ObservableCollection<TicketViewModel> _Items;
		public ObservableCollection<TicketViewModel> Items
		{
			get => _Items;
			set
			{
				_Items = value;
				// The value is true only if at least one ticket has more than one fare; a null
				// list gives false.
				CanSplitFares = _Items?.Any(x => x.Fares?.Count > 1) ?? false;
				RaisePropertyChanged(() => Items);
				RaisePropertyChanged(() => FilteredItems);
			}
		}


		private bool isAddingToCart = false;
		private string _SearchString { get; set; }
		public string SearchString
		{
			get => _SearchString;
			set
			{
				// The text is stored in lowercase, and null becomes "", so FilteredItems can
				// compare it with lowercased names.
				_SearchString =
					string.IsNullOrEmpty(value) ? "" : value.ToLower();
				RaisePropertyChanged(() => SearchString);
				RaisePropertyChanged(() => FilteredItems);
			}
		}

		private ObservableCollection<TicketViewModel> _SplitFareItems;

		public ObservableCollection<TicketViewModel> SplitFareItems
		{
			get => _SplitFareItems;
			set
			{
				_SplitFareItems = value;
				RaisePropertyChanged(() => SplitFareItems);
				RaisePropertyChanged(() => FilteredItems);
			}
		}

		public ObservableCollection<TicketViewModel> FilteredItems
		{
			get
			{
				// When tickets cannot be split, HasSplitFares reads true, so the flat list is
				// shown.
				var items = HasSplitFares ? SplitFareItems : _Items;
				if (string.IsNullOrEmpty(SearchString) || items == null)
					return items;
				// Each read builds a new collection. For example, "day" matches "Day Pass".
				return items.Where(x => x.Name.ToLower().Contains(SearchString)).ToObservableCollection();
			}
		}

		public string FilterText => string.IsNullOrEmpty(Tag) ? "All" : Tag;


		public bool IsAddingToCart
		{
			get => isAddingToCart;
			set
			{
				isAddingToCart = value;
				RaisePropertyChanged(() => IsAddingToCart);
			}
		}

		private bool _HasBuspass;
		public bool HasBuspass
		{
			get => _HasBuspass;
			set
			{
				_HasBuspass = value;
				RaisePropertyChanged(() => HasBuspass);
			}
		}

		private string _Terms;
		public string Terms
		{
			get => _Terms;
			set
			{
				_Terms = value;
				RaisePropertyChanged(() => Terms);
			}
		}

		private bool _ShowTerms;
		public bool ShowTerms
		{
			get => _ShowTerms;
			set
			{
				_ShowTerms = value;
				RaisePropertyChanged(() => ShowTerms);
			}
		}

		private bool _HasSplitFares;

		public bool HasSplitFares
		{
			// If no ticket has more than one fare, this reads true whatever value was stored. The
			// stored flag only applies when CanSplitFares is true.
			get => CanSplitFares ? _HasSplitFares : true;

			set
			{
				_HasSplitFares = value;
				RaisePropertyChanged(() => HasSplitFares);
				RaisePropertyChanged(() => FilteredItems);
			}
		}


		private bool _CanSplitFares = true;

		public bool CanSplitFares
		{
			get => _CanSplitFares;
			set
			{
				_CanSplitFares = value;
				RaisePropertyChanged(() => CanSplitFares);
			}
		}

		public string Region { get; set; }

		private string _Tag;

		public string Tag
		{
			get => _Tag;
			set
			{
				_Tag = value;
				RaisePropertyChanged(() => Tag);
				RaisePropertyChanged(() => FilterText);
			}
		}

		public int GroupId { get; set; }

		public ICommand ShowTermsCommand
		{
			get
			{
				// Each read of the property creates a new Command instance.
				return new Command<string>(async r => await ShowTermsCommandAsync(r));
			}
		}

		public ICommand HideTermsCommand
		{
			get
			{
				return new Command(async () => await HideTermsCommandAsync());
			}
		}

		public ICommand SearchCommand
		{
			get
			{
				return new Command<string>(
					async (query) => await SearchCommandAsync(query));
			}
		}

		public ICommand GetTickets_Command
		{
			get
			{
				return new Command(async () =>
				{
					await GetTickets_CommandAsync(true);
				});
			}
		}

		public abstract Task GetTickets_CommandAsync(bool forceRefresh = false);

		public async Task ShowTermsCommandAsync(string t)
		{
			Terms = t;
			ShowTerms = true;
		}

		public async Task HideTermsCommandAsync()
		{
			Terms = null;
			ShowTerms = false;
		}

		private async Task SearchCommandAsync(string query)
		{
			SearchString = query;
		}

		public void SetTicketsValues(TicketsConfigurationModel ticketsConfiguration)
		{
			// The work is queued on the main thread, so the properties change after this method
			// returns.
			Device.BeginInvokeOnMainThread(() =>
			{
				var tsModels = ticketsConfiguration.Objects;

				var tsvms = new List<TicketViewModel>();
				foreach (var x in tsModels.Select(t => TicketViewModel.Convert(t)).ToList())
					tsvms.AddRange(x);

				// Both setters raise FilteredItems. Items is set last, so CanSplitFares is already
				// recomputed by the time the final refresh happens.
				SplitFareItems = tsvms.ToObservableCollection();
				Items = tsModels.Select(t => TicketViewModel.ConvertToFares(t)).ToList().ToObservableCollection();

			});

		}
	}
}
