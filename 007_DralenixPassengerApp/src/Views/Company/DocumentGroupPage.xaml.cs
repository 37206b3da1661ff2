/*
 * Code-behind for a page that shows one document group, wrapping the given group in its view model
 * and opening a tapped document's URL in the browser.
 */
using Dralenix.App.Services.Models.ApiV2.Response;
using Dralenix.App.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Company
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentGroupPage
    {
        private DocumentGroupViewModel ViewModel => (DocumentGroupViewModel)BindingContext;

        public DocumentGroupPage()
        {
            InitializeComponent();
        }

        public DocumentGroupPage(DocumentGroupItem documentGroupItem)
        {
            // Binding context is set before InitializeComponent, so XAML bindings resolve against
            // this view model as they load.
            BindingContext = new DocumentGroupViewModel(documentGroupItem) { IsLoading = false };

            InitializeComponent();
        }

        void Item_Selected(object sender, SelectedItemChangedEventArgs e)
        {
            // A null selection, such as the one from clearing the row below, fails this check and
            // opens nothing.
            if (e.SelectedItem is DocumentItem item)
            {
                Browser.OpenAsync(item.Url);
            }

            ((ListView)sender).SelectedItem = null;
        }
    }
}
