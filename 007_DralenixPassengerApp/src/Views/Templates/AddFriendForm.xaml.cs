/*
 * Code-behind for a reusable view whose layout comes from build-time compiled XAML.
 */
using Dralenix.App.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddFriendForm : ContentView
    {
        public AddFriendForm()
        {
            // Builds the child controls from the XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
