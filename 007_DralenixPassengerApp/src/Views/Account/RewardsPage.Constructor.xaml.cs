/*
 * Constructs the rewards page, whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RewardsPage : ContentPage
    {
        public RewardsPage()
        {
            // Controls named in the XAML stay null until this call builds them.
            InitializeComponent();
        }
    }
}
