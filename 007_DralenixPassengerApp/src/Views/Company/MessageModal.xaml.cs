/*
 * Modal page that, when its cancel control is clicked, navigates back by asking NavigationHelper
 * to show the main page with false.
 */
using System;
using Dralenix.PassengerApp.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Company
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MessageModal : ContentPage
	{
		public MessageModal ()
		{
			// Builds the controls declared in the page's XAML.
			InitializeComponent ();
		}

		void Cancel_Clicked(object sender, EventArgs e)
		{
			NavigationHelper.ShowMainPage(false);
		}
	}
}
