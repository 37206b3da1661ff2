/*
 * Xamarin.Forms content view whose constructor only loads its XAML layout, compiled at build time.
 */
namespace Dralenix.PassengerApp.Views.Templates
{
	[global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class DateCanActivateStateMessage : global::Xamarin.Forms.ContentView
	{
		public DateCanActivateStateMessage()
		{
			// Builds the elements declared in the paired XAML markup.
			InitializeComponent();
		}
	}
}
