/*
 * Shows one service update as styled HTML in a web view, built from a view model or from an RSS
 * item wrapped in one.
 */
using System;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceUpdatePage : ContentPage
    {
        ServiceUpdateViewModel ViewModel => (ServiceUpdateViewModel)BindingContext;

        public ServiceUpdatePage(ServiceUpdateViewModel item)
        {
            BindingContext = item;
            InitializeComponent();
            // The update's HTML is shown in the app's base style, its links opened outside.
            UpdateContent.Source = new HtmlWebViewSource
            {
                Html = "<html><head><style>" + Application.Current.Resources["BaseHTMLStyle"] + "</style></head><body>" + CleanString(item.Description ?? "") + "</body></html>"
            };
        }

        public ServiceUpdatePage(RssModelModel item) : this(new ServiceUpdateViewModel(item))
        {
        }

        private string CleanString(string v)
        {
            // Removes only the exact text target="_blank"; other spacing or quoting of that
            // attribute is left as is.
            return v.Replace("target=\"_blank\"", "");
        }

        private void UpdateContent_Navigating(object sender, WebNavigatingEventArgs args)
        {
            if (args.Url.StartsWith("file://")) return;

            Xamarin.Essentials.Browser.OpenAsync(args.Url, Xamarin.Essentials.BrowserLaunchMode.External);
            args.Cancel = true;
        }
    }
}
