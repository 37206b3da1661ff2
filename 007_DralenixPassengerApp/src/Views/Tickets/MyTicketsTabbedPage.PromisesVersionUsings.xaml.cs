using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Dralenix.Models.Request;
using Dralenix.Models.Response;

using Dralenix.App.Controls;
using Dralenix.App.Models;
using Dralenix.App.Services;
using Dralenix.App.Promises;
using Dralenix.App.Abstractions;

using Dralenix.PassengerApp.Static;

namespace Dralenix.PassengerApp.Views.Tickets {
	[XamlCompilation (XamlCompilationOptions.Compile)]
    /// <summary>
    ///   Classe da pÃ¡gina MyTicketsTabbedPage
    /// </summary>
	public partial class MyTicketsTabbedPage : CustomTabbedPage {
	}
}
