/*
 * Builds the notifications page from its compiled XAML and binds it to an injected notifications
 * view model.
 */
namespace Dralenix.PassengerApp.Views.Notifications
{
	using Dralenix.App.ViewModels.Offers;

	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NotificationsPage : ContentPage
	{
		public NotificationsPage(INotificationsViewModel viewModel)
		{
			this.InitializeComponent();
			// Child elements inherit this binding context unless they set their own.
			this.BindingContext = viewModel;
		}
	}
}
