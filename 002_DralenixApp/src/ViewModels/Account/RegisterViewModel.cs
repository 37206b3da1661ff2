using System;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.ViewModels.Account
{
    /// <summary>
    /// The sign-up and your-details form: the sign-in fields (Username is the email address) plus
    /// the user's own details. Every setter notifies the view.
    /// </summary>
    public class RegisterViewModel : LoginViewModel
    {
        public RegisterViewModel()
        {
        }

        /// <summary>
        /// The form filled with a stored user's details; display shows the user's photo.
        /// </summary>
        public RegisterViewModel(APIUser user, bool display)
        {
            Username = user.UserName;
            Password = user.Password;
            Firstname = user.FirstName;
            Lastname = user.LastName;
            MobileNumber = user.PhoneNumber;
            if (display)
                Image = user.Image;
        }

        private string image;
        public string Image
        {
            get => image;
            set
            {
                image = value;
                RaisePropertyChanged(() => Image);
            }
        }

        private bool showConfirmImage;
        public bool ShowConfirmImage
        {
            get => showConfirmImage;
            set
            {
                showConfirmImage = value;
                RaisePropertyChanged(() => ShowConfirmImage);
            }
        }

        /// <summary>
        /// The details can be sent when both names are given; otherwise message says what is
        /// missing.
        /// </summary>
        public bool CanUpdate(ref string message)
        {
            if (string.IsNullOrWhiteSpace(Firstname))
            {
                message = "Please enter your first name";
                return false;
            }
            if (string.IsNullOrWhiteSpace(Lastname))
            {
                message = "Please enter your last name";
                return false;
            }
            return true;
        }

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
