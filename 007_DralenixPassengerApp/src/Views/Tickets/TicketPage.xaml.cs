using System;
using Dralenix.App.ViewModels.Tickets.v2;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Tickets
{
    /// <summary>
    /// An activated ticket to show for inspection: its barcode, code and validity. Closing it
    /// raises OnClosed.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketPage : ContentPage
    {
        public event EventHandler OnClosed;

        public TicketPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The barcode comes as base64, with or without a "data:" prefix.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var barcode = (BindingContext as MyTicketViewModel)?.Barcode;
            if (string.IsNullOrEmpty(barcode))
            {
                BarcodeImage.Source = null;
                return;
            }

            var bytes = Convert.FromBase64String(barcode.Substring(barcode.IndexOf(',') + 1));
            BarcodeImage.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(bytes));
        }

        async void Close_Clicked(object sender, EventArgs e)
        {
            if (Navigation.ModalStack.Count > 0)
            {
                await Navigation.PopModalAsync();
            }
            else
            {
                await Navigation.PopAsync();
            }

            OnClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
