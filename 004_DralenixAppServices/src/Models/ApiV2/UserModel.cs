/*
 * Holds user profile data, with Username in a separate base class that carries only that field,
 * and decides whether a profile has enough basic details.
 */
using System;

namespace Dralenix.App.Services.Models.ApiV2
{
    public class UsernameModel
    {
        public string Username { get; set; }
    }

    public class UserModel : UsernameModel, IUserModel
    {
        public string Id { get; set; }

        public string Email { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Image { get; set; }

        public PhoneNumberModel PhoneNumber { get; set; }

        public DateTime? DateOfBirth { get; set; }

        /// <summary>
        /// A null Image and an empty Image both count as no image.
        /// </summary>
        public bool HasImage
        {
            get
            {
                return !string.IsNullOrEmpty(Image);
            }
        }

        /// <summary>
        /// Returns true only when FirstName, LastName and Email are all non-empty, and Image too
        /// when appHasProfileImage is true; a user with both names and an email but no image passes
        /// only when the flag is false.
        /// </summary>
        public bool HasBasicInfo(bool appHasProfileImage = true)
        {
            if (appHasProfileImage && !HasImage) return false;

            if(string.IsNullOrEmpty(FirstName) || string.IsNullOrEmpty(LastName))
            {
                return false;
            }

            return !string.IsNullOrEmpty(Email);
        }

       
    }

}
