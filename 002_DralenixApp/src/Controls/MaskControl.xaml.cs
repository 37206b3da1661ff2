/*
 * A content view whose compiled XAML markup is loaded by its constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.App.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaskControl : ContentView
	{
		public MaskControl ()
		{
			InitializeComponent ();
		}
	}
}
