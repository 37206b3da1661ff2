/*
 * Holds the state of a booking step: the chosen pickup and drop-off stops and an instruction text
 * for the user. The constructor sets the pickup prompt, so a new instance starts by asking for a
 * pickup location, and SetDropOffText replaces it with the drop-off prompt.
 */
using System;
using Xamarin.Forms;

namespace Dralenix.App.ViewModels.Travel
{
    public class BookingModel
        : BaseViewModelExtendable
    {
        private string _Text;
        private BusStopViewModel _Pickup;
        private BusStopViewModel _Dropoff;

        public BookingModel()
        {
            SetPickUpText();
        }

        /// <summary>
        /// Plain auto-property with no change notice, so views bound to it do not update when it is
        /// reassigned.
        /// </summary>
        public bool CanBook { get; set; }

        public string Text
        {
            get { return this._Text; }
            set
            {
                this._Text = value;
                RaisePropertyChanged(() => Text);
            }
        }

        public BusStopViewModel Pickup
        {
            get { return this._Pickup; }
            set
            {
                this._Pickup = value;
                RaisePropertyChanged(() => Pickup);
            }
        }

        public BusStopViewModel Dropoff
        {
            get { return this._Dropoff; }
            set
            {
                this._Dropoff = value;
                RaisePropertyChanged(() => Dropoff);
            }
        }

        [Obsolete("This is the old way of booking")]
        public void SetDropOffText()
        {
            Text = "Now select a drop off location";
        }

        [Obsolete("This is the old way of booking")]
        public void SetPickUpText()
        {
            Text = "Please select a pickup location";
        }
    }
}
