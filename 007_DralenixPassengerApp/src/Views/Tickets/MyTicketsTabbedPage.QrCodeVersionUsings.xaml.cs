using Dralenix.App;
using Dralenix.App.Controls;
using Dralenix.Companies;
using Dralenix.Config;
using Dralenix.Core;
using Dralenix.PassengerApp.Services;
using RiseToolkit.Extensions;
using RiseToolkit.Connectivity;
using RiseToolkit.Connectivity.Messages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Dralenix.Companies.Logic;
using Dralenix.App.Services;
using Dralenix.PassengerApp.Services.QrCode;
using Dralenix.Extensions;

namespace Dralenix.PassengerApp.Views.Tickets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyTicketsTabbedPage : CustomTabbedPage
    {
    }
}
