using Dralenix.App;
using Dralenix.App.Controls;
using Dralenix.App.Services;
using Dralenix.App.Strings;
using Dralenix.App.Views.Base;
using Dralenix.Companies.XML;
using Dralenix.NextStop.Services;
using Dralenix.PassengerApp.Models;
using Dralenix.PassengerApp.Services.Storage;
using RiseToolkit;
using RiseToolkit.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Tickets {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyTicketsTabbedPage : CustomTabbedPage {
    }
}
