/*
 * Backs a XAML resource dictionary whose markup is compiled at build time and loaded when
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RD_Icons : ResourceDictionary
	{
		public RD_Icons()
		{
			InitializeComponent();
		}
	}
}
