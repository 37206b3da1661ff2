using System;
using System.Windows.Input;
using Dralenix.App.Services.Models.Api.Request;
using Humanizer;
using Xamarin.Forms;

namespace Dralenix.App.ViewModels.Company
{
    /// <summary>
    /// The request to delete the account: the user's details, sent as a support request with the
    /// DeleteAccount reason when the user confirms.
    /// </summary>
    public class BaseDeleteAccountViewModel : BaseViewModelExtendable
    {
        public string Username { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MobileNumber { get; set; }

        public Tuple<HelpIssue, string> Reason { get; } = Tuple.Create(HelpIssue.DeleteAccount, HelpIssue.DeleteAccount.Humanize());

        public ICommand ConfirmDeleteCommand => new Command(ConfirmDeleteCommandAsync);

        public virtual void ConfirmDeleteCommandAsync()
        {
        }
    }
}
