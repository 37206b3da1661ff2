/*
 * Code-behind for a reusable Xamarin.Forms view whose layout is declared in XAML and compiled at
 * build time.
 */
using RiseToolkit.GoogleServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivatedBookedTickets : ContentView
    {
        public ActivatedBookedTickets()
        {
            // Builds the XAML-declared child elements; without this call the view shows nothing.
            InitializeComponent();
        }
    }
}
