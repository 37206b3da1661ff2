/*
 * Holds the three fields of the change-password form on top of the sign-in fields it inherits from
 * LoginViewModel, and each setter stores the value and then raises a change notice so bound
 * entries refresh.
 */
namespace Dralenix.App.ViewModels.Account
{
    /// <summary>
    /// The change-password form: the current password, the new one and its confirmation.
    /// </summary>
    public class ChangePasswordViewModel : LoginViewModel
    {
        private string oldPassword;
        public string OldPassword
        {
            get => oldPassword;
            set
            {
                oldPassword = value;
                RaisePropertyChanged(() => OldPassword);
            }
        }

        private string newPassword;
        public string NewPassword
        {
            get => newPassword;
            set
            {
                newPassword = value;
                RaisePropertyChanged(() => NewPassword);
            }
        }

        private string confirmNewPassword;
        public string ConfirmNewPassword
        {
            get => confirmNewPassword;
            set
            {
                // ConfirmNewPassword is only stored and announced here, and nothing in this class
                // compares it with NewPassword.
                confirmNewPassword = value;
                RaisePropertyChanged(() => ConfirmNewPassword);
            }
        }
    }
}
