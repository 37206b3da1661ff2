    using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Dralenix.App.Resources;
using Dralenix.App.ViewModels;
using Dralenix.App.ViewModels.Notifications;
using Dralenix.PassengerApp.Views.Templates;

namespace Dralenix.PassengerApp.Views
{
    /// <summary>
    /// Page to display notification data
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationDetailPage : global::Xamarin.Forms.ContentPage
    {

        /// <summary>
        /// View model for current page
        /// </summary>
        NotificationDetailViewModel ViewModel => (NotificationDetailViewModel)this.BindingContext;

        /// <summary>
        /// Creates a new instance of the NotificationDetailPage
        /// </summary>
        /// <param name="vm"></param>
        public NotificationDetailPage(NotificationDetailViewModel vm)
        {
            BindingContext = vm;
            InitializeComponent();
            UpdateContent.Source = new HtmlWebViewSource
            {
                Html = "<html><head><style>" + Application.Current.Resources["BaseHTMLStyle"] + "</style></head><body>" + (vm.Content?.Message ?? "") + "</body></html>"
            };
        }

        /// <summary>
        /// Creates a new instance of the NotificationDetailPage
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="page"></param>
        public NotificationDetailPage(NotificationDetailViewModel vm, ContentPage page) : this(vm)
        {
            // The delegated constructor must run first: it sets the BindingContext that ViewModel
            // casts, so ActionPage is stored on the view model where the button's visibility
            // binding reads it.
            ViewModel.ActionPage = page;
        }

        /// <summary>
        /// Command to navigate to action page
        /// </summary>
        public System.Windows.Input.ICommand GotoActionCommand => new Command(async () => await GotoActionCommandAsync()); 

        /// <summary>
        /// Task to navigate to action page
        /// </summary>
        /// <returns></returns>
        async Task GotoActionCommandAsync()
        {
            // Pushes the same page instance each time the button is tapped; the button is only
            // visible while ActionPage is non-null.
            await Navigation.PushAsync(ViewModel.ActionPage);
        }  
    }
}
