/*
 * Describes a timetable for display: a description, a PDF reference string and a bindable list of
 * stops, each with first and last service times for parts of the day. Only BusStops raises a
 * change notice; Description and TimetablePdf are plain properties. Dummy returns a fixed sample
 * timetable built in code, with no data loaded from anywhere else.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Dralenix.App.ViewModels.Travel
{
    public class TimetableViewModel
        : BaseViewModelExtendable
    {
        private ObservableCollection<TimetableBusStopViewModel> _busStops;
        public string Description { get; set; }
        public string TimetablePdf{ get; set; }
        public ObservableCollection<TimetableBusStopViewModel> BusStops
        {
            get => _busStops;
            set
            {
                _busStops = value;
                RaisePropertyChanged(() => BusStops);
            }
        }

        /// <summary>
        /// The sample has two stops with the same name, told apart by Identifier. The first sets no
        /// Afternoon, so that property stays null and views must handle a missing period. Title is
        /// set on the base view model.
        /// </summary>
        public static TimetableViewModel Dummy()
        {
            return new TimetableViewModel
            {
                Title = "AM Shuttle" ,
                Description = "Mon - Fri 6:30am - 9:30am",
                BusStops = new ObservableCollection<TimetableBusStopViewModel>(new List<TimetableBusStopViewModel>
                {
                    new TimetableBusStopViewModel
                    {
                        // Times are plain HH:mm strings, not parsed values, so they are shown as
                        // written and never checked or compared.
                        Name  = "Blyth road" ,
                        Identifier = "N",
                        Morning = new TimetableFirstLastServiceViewModel
                        {
                            FirstService = "07:00" ,
                            LastService = "11:20"
                        } ,
                        Evening = new TimetableFirstLastServiceViewModel
                        {
                            FirstService = "16:30" ,
                            LastService = "19:40"
                        }
                    } ,
                    new TimetableBusStopViewModel
                    {
                        Name  = "Blyth road" ,
                        Identifier = "S",
                        Morning = new TimetableFirstLastServiceViewModel
                        {
                            FirstService = "07:00" ,
                            LastService = "11:20"
                        } ,
                        Afternoon = new TimetableFirstLastServiceViewModel
                        {
                            FirstService = "11:30" ,
                            LastService = "16:20"
                        } ,
                        Evening = new TimetableFirstLastServiceViewModel
                        {
                            FirstService = "16:30" ,
                            LastService = "19:40"
                        }
                    }
                })
            };
        }
    }
}
