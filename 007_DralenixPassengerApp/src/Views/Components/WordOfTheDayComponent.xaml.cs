/*
 * Loads word-of-the-day items for a travel date from the app's API service and exposes them as a
 * collection that the layout binds to itself. Items are fetched each time a child view is added to
 * the layout and again whenever the bindable TravelDate changes. Both paths replace the whole
 * collection only on a non-null response and swallow any exception, so earlier items stay on
 * failure.
 */
using Dralenix.App.Services.Models.ApiV2.Response;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WordOfTheDayComponent : StackLayout
    {
        #region Private properties

        private ObservableCollection<WordOfTheDayViewItem> _items;

        #endregion

        #region Public properties
        public DateTime TravelDate {
            get { return (DateTime)GetValue(TravelDateProperty); }
            set {
                SetValue(TravelDateProperty, value);
                OnPropertyChanged();
            }
        }

        public ObservableCollection<WordOfTheDayViewItem> Items {
            get { return _items; }
            set {
                _items = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Bindable properties
        /// <summary>
        /// DateTime.Now is read once, when this static field is set up, so every instance defaults
        /// to that same moment until a date is bound.
        /// </summary>
        public static readonly BindableProperty TravelDateProperty =
               BindableProperty.Create("TravelDate", typeof(DateTime), typeof(WordOfTheDayComponent), DateTime.Now, BindingMode.TwoWay, null, OnDatePropertyChanged);

        #endregion

        #region Events

        public WordOfTheDayComponent()
        {
            InitializeComponent();
            Items = new ObservableCollection<WordOfTheDayViewItem>();
            // The component is its own binding context, so bindings in its XAML resolve against
            // Items and TravelDate.
            this.BindingContext = this;
        }

        protected async override void OnAdded(View view)
        {
            base.OnAdded(view);
            try
            {
                var response = await App.Current.NextStopApiService.GetServiceseWordOfTheDay(TravelDate);
                if (response != null)
                {
                    // A new collection instance is assigned instead of editing the old one; the
                    // Items setter raises PropertyChanged so bindings pick it up.
                    Items = new ObservableCollection<WordOfTheDayViewItem>(response.Items.Select(x => new WordOfTheDayViewItem(x)));
                }
            }
            catch { }
        }

        public async static void OnDatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var thisView = (WordOfTheDayComponent)bindable;
            // Assigning an equal value does not re-run this callback, so this reassignment does
            // not loop.
            thisView.TravelDate = (DateTime)newValue;
            await GetServiceseWordOfTheDay(bindable, thisView.TravelDate);
        }

        /// <summary>
        /// Casts the bindable back to the component to store the fetched items.
        /// </summary>
        private static async Task GetServiceseWordOfTheDay(BindableObject bindable, DateTime date)
        {
            try
            {
                var response = await App.Current.NextStopApiService.GetServiceseWordOfTheDay(date);
                if (response != null)
                {
                    ((WordOfTheDayComponent)bindable).Items = new ObservableCollection<WordOfTheDayViewItem>(response.Items.Select(x => new WordOfTheDayViewItem(x)));
                }
            }
            catch { }
        }

        #endregion
    }
}
