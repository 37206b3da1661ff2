/*
 * Code-behind for a XAML-compiled content view whose constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceTemplate : ContentView
    {
        public ServiceTemplate()
        {
            // Builds the child controls declared in the paired XAML; without it the view stays
            // empty.
            InitializeComponent();
        }
    }
}
