/*
 * Shows a help and support form prefilled from the signed-in user held in settings, and sends it
 * to the support API. Each constructor reads the user once into a field and builds a HelpViewModel
 * as the binding context, which the typed ViewModel property casts back. Send_Clicked checks the
 * bound fields and posts them. On success it shows a modal and rebuilds the model through
 * ResetForm, which reuses the user cached at construction.
 */
using Dralenix.App.Services.Models.Api.Request;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Dralenix.App;
using Dralenix.App.ViewModels.Company;
using Dralenix.App.ViewModels.Account;
using Dralenix.App.Services.Helpers;
using Dralenix.PassengerApp.Views.Company;

namespace Dralenix.PassengerApp.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpPage
    {
        private HelpViewModel ViewModel => (HelpViewModel)BindingContext;
        /// <summary>
        /// Cached once per constructor and reused by ResetForm and Send_Clicked, so a sign-in
        /// change after the page is built is not picked up. Null means logged out, which leaves the
        /// name fields empty.
        /// </summary>
        Dralenix.App.Services.Models.Api.Response.APIUser user;

        public HelpPage ()
		{
			InitializeComponent();
            user = App.Current.SettingsService.User;
            ResetForm();
		}

        private void ResetForm()
        {
            // Passing null starts with no reason chosen and no message, so a reset form fails the
            // check in Send_Clicked until both are filled in again.
            BindingContext = new HelpViewModel(null)
            {
                IsLoggedOut = user == null,
                Username = user?.UserName,
                FirstName = user?.FirstName,
                LastName = user?.LastName,
                MobileNumber = user?.PhoneNumber,
                Company = App.Current.CompanyConfiguration.Company
            };
        }

        public HelpPage(Dralenix.App.Services.Models.Api.Request.HelpIssue reason, string message = "")
        {
            InitializeComponent();
            user = App.Current.SettingsService.User;
            BindingContext = new HelpViewModel(reason)
            {
                IsLoggedOut = user == null,
                Username = user?.UserName,
                FirstName = user?.FirstName,
                LastName = user?.LastName,
                MobileNumber = user?.PhoneNumber,
                Company = App.Current.CompanyConfiguration.Company,
                Message = message
            };
            // Selects the child at index 1, so a page opened with a reason starts on that tab
            // rather than the first.
            CurrentPage.CurrentPage = Children[1];
        }


        protected override void OnCurrentPageChanged()
        {
            // Runs on every tab change to keep the menu's "info" entry highlighted.
            this.FindByName<Dralenix.PassengerApp.Views.Components.MenuComponent>("Menu").HighlightMenu("info");
            base.OnCurrentPageChanged();
        }

        async void Send_Clicked(object sender, System.EventArgs e)
        {
            // The username doubles as the email address and must pass the email check; the mobile
            // number is the only field not required.
            if (!string.IsNullOrEmpty(ViewModel.Username) &&
                StringHelper.IsEmailValid(ViewModel.Username) &&
                ViewModel.Reason != null &&
                !string.IsNullOrEmpty(ViewModel.FirstName) &&
                !string.IsNullOrEmpty(ViewModel.LastName) &&
                !string.IsNullOrEmpty(ViewModel.Message))
            {
                ViewModel.IsLoading = true;
                // Reason is a pair: Item1 goes out as the enquiry code and Item2 as its label.
                // UserId is null when logged out.
                var result = await App.Current.ApiService.Support(new Dralenix.App.Services.Models.Api.Request.SupportInputModel()
                {
                    Message = ViewModel.Message,
                    EmailAddress = ViewModel.Username,
                    EnquiryTypeCode = ViewModel.Reason.Item1,
                    EnquiryType = ViewModel.Reason.Item2,
                    FirstName = ViewModel.FirstName,
                    LastName = ViewModel.LastName,
                    MobileNumber = ViewModel.MobileNumber,
                    UserId  = user?.Id
                });
                if (result.Success)
                {
                    await Navigation.PushModalAsync(new MessageModal());
                    // Replaces the binding context, so the IsLoading reset below lands on the new
                    // model.
                    ResetForm();
                }
                else
                {
                    await App.Current.DisplayErrorMessage("Support", "We cannot send this form at this time. Please try again later", "ok");
                }
                ViewModel.IsLoading = false;
            }
            else
            {
                await App.Current.DisplayErrorMessage("Form incomplete", "Please fill out the form", "ok");
            }
        }
    }
}
