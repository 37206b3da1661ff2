/*
 * Code-behind of a reusable ContentView whose constructor builds its content from XAML compiled at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingTemplate : ContentView
    {
        public LoadingTemplate()
        {
            InitializeComponent();
        }
    }
}
