/*
 * Holds login form state: a username, a password and five boolean flags. Each has a backing field
 * whose setter raises a change for that property through the base class. IsPassword starts as true
 * while the other flags start false, and ToggleIsPassword flips it.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Dralenix.App.ViewModels
{
    public class LoginViewModel : BaseViewModelExtendable
    {
        public LoginViewModel()
        {
            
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

        private string password;
        public string Password
        {
            get => password;
            set
            {
                password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        private bool _HasNfcTurnedOn;
        public bool HasNfcTurnedOn
        {
            get { return _HasNfcTurnedOn; }
            set
            {
                _HasNfcTurnedOn = value;
                RaisePropertyChanged(() => HasNfcTurnedOn);
            }
        }

        private bool _HasRegister;
        public bool HasRegister
        {
            get { return _HasRegister; }
            set
            {
                _HasRegister = value;
                RaisePropertyChanged(() => HasRegister);
            }
        }

        private bool _Terms;
        public bool Terms
        {
            get { return _Terms; }
            set
            {
                _Terms = value;
                RaisePropertyChanged(() => Terms);
            }
        }

        /// <summary>
        /// The name is kept as spelled. The lambda passed to RaisePropertyChanged names this
        /// property, so bindings must use the same spelling to update.
        /// </summary>
        private bool _HasOtherlLogin;
        public bool HasOtherlLogin
        {
            get { return _HasOtherlLogin; }
            set
            {
                _HasOtherlLogin = value;
                RaisePropertyChanged(() => HasOtherlLogin);
            }
        }

        private bool _IsPassword = true;
        public bool IsPassword
        {
            get { return _IsPassword; }
            set
            {
                _IsPassword = value;
                RaisePropertyChanged(() => IsPassword);
            }
        }

        /// <summary>
        /// The getter builds a new Command on each read, so every binding gets a separate instance.
        /// Executing it negates IsPassword, whose setter then raises the change.
        /// </summary>
        public ICommand ToggleIsPassword { get { return new Command(() => { this.IsPassword = !this.IsPassword; }); } }
    }
}
