/*
 * Hosts a web view bound to a LiveBusViewModel, setting the view model's IsBusy flag while the web
 * view navigates, and offers buttons that push the bus services, tickets and help pages.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Dralenix.App.ViewModels.Travel;
using Dralenix.PassengerApp.Views.Account;
using Plugin.Connectivity;
using Xamarin.Essentials;
using Dralenix.PassengerApp.Views.Tickets;
using Dralenix.App.ViewModels;
 
namespace Dralenix.PassengerApp.Views.Travel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiveBusWebViewPage : ContentPage
    {
        public bool Registered { get; internal set; }

        public LiveBusWebViewPage ()
        {
            BindingContext = new LiveBusViewModel
            {
                Url = ""
            };

            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            if (this.Registered)
            {
                // The flag is cleared before the modal is pushed, so each setting of the flag
                // shows the modal at most once even if the page appears again.
                this.Registered = false;
                await Navigation.PushModalAsync(new RegisteredModal());
            }

            await App.IsOnline();
        }

        /// <summary>
        /// The cast assumes BindingContext is still a LiveBusViewModel; Refresh keeps that true.
        /// </summary>
        private void webOnNavigating(object sender, WebNavigatingEventArgs e)
        {
            (BindingContext as LiveBusViewModel).IsBusy = true;
        }

        private void webOnEndNavigating(object sender, WebNavigatedEventArgs e)
        {
            (BindingContext as LiveBusViewModel).IsBusy = false;
        }

        void Refresh_Clicked(object sender, System.EventArgs e)
        {
            // Refresh replaces the whole view model rather than only its Url, so the bindings pick
            // up a fresh instance.
            BindingContext = new LiveBusViewModel
            {
                Url = ""
			};

		}

		async void Button1_Click(object sender, System.EventArgs e)
		{
			await Navigation.PushAsync(new BusServicesPage());
		}
		async void Button2_Click(object sender, System.EventArgs e)
		{
			await Navigation.PushAsync(new TicketsPage());
		}
		async void Button3_Click(object sender, System.EventArgs e)
		{
			await Navigation.PushAsync(new HelpPage());
		}
	}
}
