using System.Collections.Generic;

namespace Dralenix.App.ViewModels.Account
{
    /// <summary>
    /// A friend connected to the user's account. FriendId is the connection, Id the friend's
    /// user.
    /// </summary>
    public class Friend
    {
        public int FriendId { get; set; }
        public string Id { get; set; }
        public string EmailAddress { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool HasImage { get; set; }
        public string Image { get; set; }

        /// <summary>
        /// The friend's photo, or the default avatar when there is none.
        /// </summary>
        public string DisplayImage => HasImage ? Image : "avatar";
    }

    /// <summary>
    /// A friend being entered in the add-a-friend form.
    /// </summary>
    public class ObservableFriend : ExtendedBindableObject
    {
        private string firstName;
        public string FirstName
        {
            get => firstName;
            set
            {
                firstName = value;
                RaisePropertyChanged(() => FirstName);
                RaisePropertyChanged(() => IsValid);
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
                RaisePropertyChanged(() => IsValid);
            }
        }

        private string emailAddress;
        public string EmailAddress
        {
            get => emailAddress;
            set
            {
                emailAddress = value;
                RaisePropertyChanged(() => EmailAddress);
                RaisePropertyChanged(() => IsValid);
            }
        }

        /// <summary>
        /// Both names and a well-formed email address are given.
        /// </summary>
        public bool IsValid => !string.IsNullOrWhiteSpace(FirstName) && !string.IsNullOrWhiteSpace(LastName)
            && Dralenix.App.Services.Helpers.StringHelper.IsEmailValid(EmailAddress);

        public Friend ToFriend()
        {
            return new Friend
            {
                FirstName = FirstName,
                LastName = LastName,
                EmailAddress = EmailAddress
            };
        }
    }
}
