/*
 * Code-behind for a reusable view whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceCellTemplate : ContentView
    {
        public ServiceCellTemplate()
        {
            // Builds the elements declared in XAML; named children are null before this call.
            InitializeComponent();
        }
    }
}
