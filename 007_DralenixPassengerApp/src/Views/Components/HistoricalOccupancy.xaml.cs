/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoricalOccupancy : ContentPage
    {
        public HistoricalOccupancy()
        {
            // Loads the XAML-declared controls into this page.
            InitializeComponent();
        }
    }
}
