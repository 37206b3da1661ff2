/*
 * Wraps one word-of-the-day item for a list view and tracks whether its details are hidden. The
 * item starts collapsed, and a command flips that flag, raising a change notice for bound views.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Dralenix.App.Services.Models.ApiV2;
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.Utils;
using Dralenix.App.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Dralenix.PassengerApp.Views.Components
{
    public class WordOfTheDayViewItem : BaseViewModelExtendable
    {
        bool _Collapsed;

        public WordOfTheDayViewItem(WordOfTheDayItem x)
        {
            Details = x;
            Collapsed = true;
        }
        public WordOfTheDayItem Details { get; set; }

        public bool Collapsed
        {
            get { return _Collapsed; }
            set
            {
                _Collapsed = value;
                OnPropertyChanged("Collapsed");
            }
        }

        /// <summary>
        /// Each read of this property builds a new Command that calls the toggle below.
        /// </summary>
        public ICommand ToggleCollapsedCommand => new Command(async () => await ToggleCollapsedCommandAsync());
        public async Task ToggleCollapsedCommandAsync()
        {
            // Nothing is awaited, so the flip and its notice finish before the returned task
            // completes.
            Collapsed = !Collapsed;
        }
    }
}
