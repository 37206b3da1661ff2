/*
 * Shows a page whose title, message and button text come from its constructor, and closes it from
 * the modal stack when its cancel handler runs.
 */
using System;

using Dralenix.App.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenericTextModal : ContentPage
    {
        public GenericTextModal(String Title, String Message, String Button)
        {
            // The three constructor strings are wrapped in a view model that becomes the page's
            // binding source.
            BindingContext = new GenericTextViewModel
            {
                Title = Title,
                Message = Message,
                Button = Button
            };

            InitializeComponent();
        }

        async void Cancel_Clicked(System.Object sender, System.EventArgs e)
        {
            // Pops only when at least one modal page is open, so nothing is popped otherwise.
            if (Navigation.ModalStack.Count > 0)
            {
                await Navigation.PopModalAsync();
            }
        }
    }
}
