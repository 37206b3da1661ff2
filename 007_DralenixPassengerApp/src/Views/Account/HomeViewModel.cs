/*
 * Holds the home screen's bindable state (region, user image, purchased tickets and whether the
 * active-ticket list is shown), with most setters raising change notifications so bound views
 * refresh; a command flips that list's visibility.
 */
using Dralenix.App.Services.Extensions;
using Dralenix.App.Services.Models.Api.Response.NextStop;
using Dralenix.App.ViewModels;
using Dralenix.App.ViewModels.Tickets;
using System.Collections.ObjectModel;


namespace Dralenix.PassengerApp.Views.Account
{
	public class HomeViewModel : BaseViewModelExtendable
	{
		private RegionModel _Region;
		private string _UserImage;

		private ObservableCollection<TicketPurchasedViewModel> _Tickets;

		public CompanyViewModel Company { get; set; }
		public RegionModel Region { get { return _Region; } set { _Region = value; RaisePropertyChanged(() => Region); } }
		public bool ShowRegionImages { get; internal set; }
		public bool ShowRegionName { get; internal set; }
		public string UserImage { get { return _UserImage; } set { _UserImage = value; RaisePropertyChanged(() => UserImage); } }
		/// <summary>
		/// HasActiveTickets has no setter, so replacing the collection must notify it too; adding
		/// items to the same collection raises nothing here.
		/// </summary>
		public ObservableCollection<TicketPurchasedViewModel> Tickets { get { return _Tickets; } set { _Tickets = value; RaisePropertyChanged(() => Tickets); RaisePropertyChanged(() => HasActiveTickets); } }
		public bool HasActiveTickets
		{
			get
			{
				// False for both a null and an empty collection.
				return _Tickets != null && _Tickets.HasItems();
			}
		}
		/// <summary>
		/// Writing this directly skips the notification that ShowActiveTickets raises.
		/// </summary>
		public bool _ShowActiveTickets { get; set; }
		public bool ShowActiveTickets { get { return _ShowActiveTickets; } set { _ShowActiveTickets = value; RaisePropertyChanged(() => ShowActiveTickets); } }


		public System.Windows.Input.ICommand ToggleActiveTicketsCommand
		{
			get
			{
				// Each read builds a new Command; running it inverts ShowActiveTickets, so false
				// becomes true and bound views are notified.
				return new Xamarin.Forms.Command( async()=>
			   	{
					ShowActiveTickets = !ShowActiveTickets;
				});
			}
		}


	}
}
