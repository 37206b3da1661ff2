/*
 * Holds one user returned by a friend search. It carries profile details, connection state and
 * request dates, plus company branding and app download links. Name and AlreadyConnected are
 * computed on each read from other properties, so they are never set directly.
 */
using Dralenix.App.Services.Helpers;
using System;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class FriendSearchResultViewModel
    {
        public string UserId { get;  set; }
        public string FirstName { get;  set; }
        public string LastName { get; set; }
        /// <summary>
        /// Rebuilt from FirstName and LastName by StringHelper.Name on every access, so changing
        /// either part changes Name at once.
        /// </summary>
        public string Name { get { 
                return StringHelper.Name(FirstName, LastName);
            } }
        public string Image { get;  set; }
        public string Location { get;  set; }
        public string CoverImage { get;  set; }
        public ConnectionStatus ConnectionStatus { get;  set; }
        public string AlreadyConnected
        {
            get
            {
                // Gives the enum member's name as text, for example the name of whichever
                // ConnectionStatus member is set. An undefined numeric value is printed as its
                // number instead.
                return ConnectionStatus.ToString();
            }
        }

        /// <summary>
        /// Nullable, so a user with no request has no id and no request or confirmation dates.
        /// </summary>
        public int? RequestId { get; set; }
        public DateTime? ConnectionRequestDate { get;  set; }
        public DateTime? ConnectionConfirmedDate { get;  set; }

        public MembershipLevel Level { get; set; }
        public string DralenixLogo { get;  set; }
        public string CompanyName { get;  set; }
        public string CompanyWebsite { get;  set; }
        public string AppleDownloadLink { get;  set; }
        public string AndroidDownloadLink { get;  set; }
        public string WindowsDownloadLink { get;  set; }
        public bool HasCommuterHub { get;  set; }
        public string CompanyStyleSheet { get;  set; }
        public string HubLayoutFile { get;  set; }
    }
}
