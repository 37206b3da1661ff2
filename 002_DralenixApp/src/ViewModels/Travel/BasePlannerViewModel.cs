/*
 * Base state for journey planner screens: origin and destination text, autocomplete predictions,
 * and a chosen date and time. The constructor fills the date and time from the current clock and
 * starts with an empty prediction list. Setting Date both notifies bound views and broadcasts the
 * new value through MessagingCenter under "dateChanged", so subscribers elsewhere can react
 * without holding a reference to this view model.
 */
using System;
using System.Collections.ObjectModel;
using RiseToolkit.GoogleServices.Entities;
using Xamarin.Forms;

namespace Dralenix.App.ViewModels.Travel
{
    public class BasePlannerViewModel
        : BaseViewModelExtendable
    {
        private ObservableCollection<Prediction> _FilteredItems;
        private DateTime _Date;
        private TimeSpan _Time;

        /// <summary>
        /// Captured once when the instance is created and not updated in this class, so a planner
        /// kept open keeps that earlier moment as its minimum.
        /// </summary>
        public DateTime MinDate { get; set; } = DateTime.Now;

        public BasePlannerViewModel()
        {
            // All three go through the property setters, so each raises a change notice during
            // construction, and setting Date here already sends one "dateChanged" message.
            FilteredItems = new ObservableCollection<Prediction>();
            Date = DateTime.Now;
            Time = DateTime.Now.TimeOfDay;
        }

        /// <summary>
        /// Unlike the text properties below, these two raise no change notice, so views bound to
        /// them do not refresh when only they change.
        /// </summary>
        public string Origin { get; set; }
        public string Destination { get; set; }
        string _OriginText { get; set; }
        public string OriginText
        {
            get => this._OriginText;
            set
            {
                this._OriginText = value;
                RaisePropertyChanged(() => OriginText);
            }
        }
        string _DestinationText { get; set; }
        public string DestinationText
        {
            get => this._DestinationText;
            set
            {
                this._DestinationText = value;
                RaisePropertyChanged(() => DestinationText);
            }
        }

        public ObservableCollection<Prediction> FilteredItems
        {
            get
            {
                // When the field is unset, each read returns a new empty collection that is not
                // stored, so items added to it are not kept.
                if (_FilteredItems == null)
                    return new ObservableCollection<Prediction>();

                return this._FilteredItems;
            }
            set

            {
                this._FilteredItems = value;
                RaisePropertyChanged(() => FilteredItems);
            }
        }

        public DateTime Date
        {
            get { return this._Date; }
            set
            {
                this._Date = value;
                RaisePropertyChanged(() => Date);
                // Sent after the change notice, so subscribers that read Date back get the same
                // value passed in the message.
                MessagingCenter.Send<BasePlannerViewModel, DateTime>(this, "dateChanged", value);
            }
        }

        public TimeSpan Time
        {
            get { return this._Time; }
            set
            {
                this._Time = value;
                RaisePropertyChanged(() => Time);
            }
        }

        bool _IsAutocompleting { get; set; }
        public bool IsAutocompleting
        {
            get => this._IsAutocompleting;
            set
            {
                this._IsAutocompleting = value;
                RaisePropertyChanged(() => IsAutocompleting);
            }
        }
    }
}
