using System;

namespace Dralenix.App.ViewModels.Account
{
    /// <summary>
    /// The sign-up and your-details form: the sign-in fields (Username is the email address) plus
    /// the user's own details. Every setter notifies the view.
    /// </summary>
    public class RegisterViewModel : LoginViewModel
    {
        private string firstname;
        public string Firstname
        {
            get => firstname;
            set
            {
                firstname = value;
                RaisePropertyChanged(() => Firstname);
            }
        }

        private string lastname;
        public string Lastname
        {
            get => lastname;
            set
            {
                lastname = value;
                RaisePropertyChanged(() => Lastname);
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

        /// <summary>
        /// Null when the user gives no date.
        /// </summary>
        private DateTime? dateOfBirth;
        public DateTime? DateOfBirth
        {
            get => dateOfBirth;
            set
            {
                dateOfBirth = value;
                RaisePropertyChanged(() => DateOfBirth);
            }
        }
    }
}
