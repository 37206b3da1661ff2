/*
 * Carries a support enquiry: who sends it, how to reach them, what kind of enquiry it is, and the
 * message.
 */
namespace Dralenix.App.Services.Models.Api.Request
{
    public class SupportInputModel
    {
        public string UserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string MobileNumber { get; set; }
        /// <summary>
        /// The enquiry type is held both as a HelpIssue value and as text in EnquiryType.
        /// </summary>
        public HelpIssue EnquiryTypeCode { get; set; }
        public string EnquiryType { get; set; }
        public string Message { get; set; }
    }
}
