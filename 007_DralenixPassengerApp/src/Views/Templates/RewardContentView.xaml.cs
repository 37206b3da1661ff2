/*
 * Code-behind for a Xamarin.Forms ContentView whose layout is declared in XAML and compiled at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RewardContentView : ContentView
    {
        public RewardContentView()
        {
            // Builds the controls declared in the paired XAML; without this call the view has no
            // content.
            InitializeComponent();
        }
    }
}
