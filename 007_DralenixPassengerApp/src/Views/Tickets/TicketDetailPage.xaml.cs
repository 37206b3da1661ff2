/*
 * Shows one ticket's details in a modal page, with its view model built from the ticket it is
 * given. Each time the page appears, and on a swipe down, the terms panel is toggled by sliding
 * it. Picking a fare that is not sold out closes the modal and then raises SelectedItem with that
 * fare.
 */
namespace Dralenix.PassengerApp.Views.Tickets
{
    using Dralenix.App.ViewModels.Tickets;
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketDetailPage : ContentPage
    {
        // Constructor
        public TicketDetailPage(TicketViewModel ticket)
        {
            // The context is set before InitializeComponent, so the XAML loads with it in place;
            // IsBusy starts true.
            this.BindingContext = new TicketDetailViewModel(ticket) { IsBusy = true };

            this.InitializeComponent();
        }

        // View Model
        private TicketDetailViewModel ViewModel => (TicketDetailViewModel)this.BindingContext;

        // Event Handlers
        public event EventHandler SelectedItem;

        // Overrides
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Returning false makes the timer fire once, one second after each appearance.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                this.TermsTapped(this.Terms, new EventArgs());
                return false;
            });
        }

        private async void Item_Selected(object sender, SelectedItemChangedEventArgs e)
        {
            // A null selection means it was cleared, so there is nothing to act on.
            if (e.SelectedItem == null)
            {
                return;
            }

            TicketViewModel fare = (TicketViewModel)e.SelectedItem;
            if (fare.SoldOut)
            {
                return;
            }

            // This only acts when the page is on the modal stack, and it pops first, so
            // subscribers run after the page is closed.
            if (this.Navigation.ModalStack.Count > 0)
            {
                await this.Navigation.PopModalAsync();
                this.SelectedItem?.Invoke(this, new SelectTicketDetailEventArgs { SelectedItem = fare });
            }
        }

        private async void Close_Clicked(object sender, EventArgs e)
        {
            if (this.Navigation.ModalStack.Count > 0)
            {
                await this.Navigation.PopModalAsync();
            }
        }

        private async void SwipedDown(object sender, SwipedEventArgs e)
        {
            this.TermsTapped(this.Terms, new EventArgs());
        }

        private async void TermsTapped(object sender, EventArgs e)
        {
            // The sender must be a StackLayout or this cast throws.
            StackLayout layout = (StackLayout)sender;
            if (this.ViewModel.TermsOpen)
            {
                double height = layout.Height;
                // Slides down by the height less 60, e.g. height 300 gives offset 240, leaving 60
                // units visible; the flag flips only after the animation ends.
                await layout.TranslateTo(0, height - 60, 800, Easing.BounceOut);
                this.ViewModel.TermsOpen = false;
            }
            else
            {
                await layout.TranslateTo(0, 0, 200, Easing.SpringIn);
                this.ViewModel.TermsOpen = true;
            }
        }
    }
}
