/*
 * Code-behind for a reusable view whose constructor only loads its layout from the paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Templates
{
    public partial class AffectedServiceTemplate : ContentView
    {
        public AffectedServiceTemplate()
        {
            InitializeComponent();
        }
    }
}
