/*
 * Builds the tickets tabbed page from its compiled XAML and gives each new page its own view model
 * to bind to.
 */
using Dralenix.App.Controls;

using Dralenix.PassengerApp.ViewModels.Tickets;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Tickets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyTicketsTabbedPage : CustomTabbedPage
    {
        public MyTicketsTabbedPage()
        {
            InitializeComponent();

            // Set after InitializeComponent, so the bindings declared in the XAML resolve against
            // this view model.
            BindingContext = new MyTicketsViewModel();
        }
    }
}
