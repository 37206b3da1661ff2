using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Dralenix.PassengerApp.Views.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VehicleStatusComponent : Grid
    {
    }
}
