/*
 * Backs the help screen: a fixed list of help reasons, the operator's contact details, the user's
 * own details and a free-text message. The constructor builds the reason list first and can then
 * preselect one entry from it. The two commands hand an email address or phone number to the
 * device through Xamarin.Essentials Launcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Dralenix.App.Services.Models.Api.Request;
using Dralenix.Companies;
using Humanizer;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Dralenix.App.ViewModels.Account
{
    /// <summary>
    /// The help form: the operator's contacts and a support message with its reason.
    /// </summary>
    public class HelpViewModel : BaseViewModelExtendable
    {
        /// <summary>
        /// A given issue is picked in advance; null leaves the reason to the user.
        /// </summary>
        public HelpViewModel(HelpIssue? issue)
        {
            // Lists every HelpIssue value in declaration order, each paired with its Humanizer
            // text, so HelpIssue.DeleteAccount becomes "Delete account".
            Issues = Enum.GetValues(typeof(HelpIssue)).Cast<HelpIssue>().Select(x => Tuple.Create(x, x.Humanize())).ToList();
            // Reason is set to the very tuple held in Issues, so a picker bound to Issues sees it
            // as one of its own entries.
            if (issue.HasValue)
                Reason = Issues.First(x => x.Item1 == issue.Value);
        }

        /// <summary>
        /// Set only in the constructor, so the list of reasons stays the same for the life of the
        /// view model.
        /// </summary>
        public List<Tuple<HelpIssue, string>> Issues { get; }

        private Tuple<HelpIssue, string> reason;
        public Tuple<HelpIssue, string> Reason
        {
            get => reason;
            set
            {
                reason = value;
                RaisePropertyChanged(() => Reason);
            }
        }

        private CompanyInfo company;
        public CompanyInfo Company
        {
            get => company;
            set
            {
                company = value;
                RaisePropertyChanged(() => Company);
            }
        }

        private bool isLoggedOut;
        public bool IsLoggedOut
        {
            get => isLoggedOut;
            set
            {
                isLoggedOut = value;
                RaisePropertyChanged(() => IsLoggedOut);
            }
        }

        private string username;
        public string Username
        {
            get => username;
            set
            {
                username = value;
                RaisePropertyChanged(() => Username);
            }
        }

        private string firstName;
        public string FirstName
        {
            get => firstName;
            set
            {
                firstName = value;
                RaisePropertyChanged(() => FirstName);
            }
        }

        private string lastName;
        public string LastName
        {
            get => lastName;
            set
            {
                lastName = value;
                RaisePropertyChanged(() => LastName);
            }
        }

        private string mobileNumber;
        public string MobileNumber
        {
            get => mobileNumber;
            set
            {
                mobileNumber = value;
                RaisePropertyChanged(() => MobileNumber);
            }
        }

        private string message;
        public string Message
        {
            get => message;
            set
            {
                message = value;
                RaisePropertyChanged(() => Message);
            }
        }

        /// <summary>
        /// The command parameter becomes the address of a mailto: URI, so a parameter x opens the
        /// mail app on "mailto:x".
        /// </summary>
        public ICommand Email_Clicked_Command => new Command<string>(async email =>
            await Launcher.OpenAsync("mailto:" + email));

        /// <summary>
        /// In the same way, the parameter is prefixed with "tel:" and opened by the phone dialler.
        /// </summary>
        public ICommand Telephone_Tapped_Command => new Command<string>(async telephone =>
            await Launcher.OpenAsync("tel:" + telephone));
    }
}
