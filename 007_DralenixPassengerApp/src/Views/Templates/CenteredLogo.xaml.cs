/*
 * Code-behind for a reusable view; its XAML is compiled at build time and loaded by the
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Templates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CenteredLogo : ContentView
	{
		public CenteredLogo ()
		{
			InitializeComponent ();
		}
	}
}
