using System;
using Dralenix.App.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceUpdatePage : ContentPage
    {
        ServiceUpdateViewModel ViewModel => (ServiceUpdateViewModel)BindingContext;

        private string CleanString(string v)
        {
            return v.Replace("target=\"_blank\"", "");
        }

        private void UpdateContent_Navigating(object sender, WebNavigatingEventArgs args)
        {
            if (args.Url.StartsWith("file://")) return;

            Xamarin.Essentials.Browser.OpenAsync(args.Url, Xamarin.Essentials.BrowserLaunchMode.External);
            // Cancel has to be set before the handler returns, so the browser call is not awaited.
            args.Cancel = true;
        }
    }
}
